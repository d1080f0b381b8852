/*
 * Clicks TargetButton in code whenever the Postmaster delivers the configured message type. It
 * subscribes in Start and invokes the button's onClick listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Slam
{
    public class ReceivePMMessageButtonClick : MonoBehaviour
    {

        public PMMessageType Message;
        public Button TargetButton;

        public void Start()
        {
            Postmaster.GetInstance().AddSubsriber(ReceiveMessage, Message);
        }

        void ReceiveMessage(EventMessage aMessage)
        {
            if (aMessage.PMMessageType == Message)
            {
                TargetButton.onClick.Invoke();
            }
        }
    }
}
