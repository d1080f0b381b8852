using UnityEngine;

/// <summary>
/// A GUI object that animation events turn on and off: PM_GUI_SHARED_ACTIVATE and
/// PM_GUI_SHARED_DEACTIVATE carrying this object activate or deactivate its GameObject.
/// </summary>
public class SharedGUIObject : MonoBehaviour
{
    void Awake()
    {
        Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_GUI_SHARED_ACTIVATE);
        Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_GUI_SHARED_DEACTIVATE);
    }

    void OnDestroy()
    {
        Postmaster.GetInstance().RemoveSubscriber(ReceiveMessage, PMMessageType.PM_GUI_SHARED_ACTIVATE);
        Postmaster.GetInstance().RemoveSubscriber(ReceiveMessage, PMMessageType.PM_GUI_SHARED_DEACTIVATE);
    }

    private void ReceiveMessage(EventMessage aMessage)
    {
        if (aMessage.UserData == (object)this)
        {
            gameObject.SetActive(aMessage.PMMessageType == PMMessageType.PM_GUI_SHARED_ACTIVATE);
        }
    }
}
