/*
 * Switches the vignette and speed-particle camera effects on and off in response to Postmaster
 * messages, either at once or after a delay. ReceiveMessage queues messages with a positive wait
 * time. Each frame, Update counts every queued wait down by the frame time and dispatches the
 * expired ones to HandleCameraEffectMessage. The subscription exists only while the component is
 * enabled. A clear-all message empties the queue and turns both effects off.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraEffects : MonoBehaviour 
{
	public List<CameraEffectMsg> myQueuedEffects = new List<CameraEffectMsg>();

	public GameObject myVignette;
	public GameObject mySpeedParticle;
	
	// Use this for initialization
    void Awake()
    {
        if( myVignette )
        {
            // Scales the vignette to the screen size in pixels, for example 1920 by 1080.
            myVignette.transform.localScale = new Vector3(Screen.width, Screen.height, 1);
        }
    }

	// Update is called once per frame
	void Update () 
	{
        // Iterates backwards so RemoveAt never shifts entries that are still unvisited. The
        // upper-bound check stops the loop when a dispatched CE_CLEAR_ALL empties the list partway
        // through.
        for( int i = myQueuedEffects.Count - 1; i >= 0 && i < myQueuedEffects.Count; --i )
        {
            float delta = myQueuedEffects[i].myWaittime;
            delta -= Time.deltaTime;

            myQueuedEffects[i].SetWaittime(delta);
            if ( myQueuedEffects[i].myWaittime <= 0 )
            {
                CameraEffectMsg message = myQueuedEffects[i];
                myQueuedEffects.RemoveAt(i);
                HandleCameraEffectMessage(message);
            }
        }
	}

	void OnEnable()
	{
        Postmaster.GetInstance().AddSubsriber(this.ReceiveMessage, PMMessageType.PM_CAMERA_EFFECTS);
	}

    private void ActivateVignette(bool aBool)
    {
        if (!myVignette)
            return;
        if (aBool)
        {
            myVignette.SetActive(true);
            myVignette.GetComponent<Animation>().Play("Ingame_Vignette_Start");
        }
        else
        {
            // Turning the vignette off only plays the end animation and leaves the object active.
            myVignette.GetComponent<Animation>().Play("Ingame_Vignette_End");
        }
    }

    private void ActivateSpeedParticle(bool aBool)
    {
        if (!mySpeedParticle)
            return;

        mySpeedParticle.SetActive(aBool);
    }

	void OnDisable()
	{
        Postmaster.GetInstance().RemoveSubscriber(this.ReceiveMessage, PMMessageType.PM_CAMERA_EFFECTS);
	}

	private void HandleCameraEffectMessage(CameraEffectMsg aMsg)
	{
		switch (aMsg.myCameraEffect)
		{
			case CameraEffect.CE_VIGNETTE:
			{
				ActivateVignette(aMsg.myActivate);
			} break;
				
			case CameraEffect.CE_SPEED_PARTICLE:
			{
				ActivateSpeedParticle(aMsg.myActivate);
			} break;

			case CameraEffect.CE_CLEAR_ALL:
			{
                myQueuedEffects.Clear();

				ActivateVignette(false);
				ActivateSpeedParticle(false);
			} break;
		}
	}

    private void ReceiveMessage(EventMessage aMsg)
    {
        if ( aMsg.PMMessageType == PMMessageType.PM_CAMERA_EFFECTS )
        {
            CameraEffectMsg message = (CameraEffectMsg)aMsg.UserData;
            // A wait of zero or less runs the effect immediately.
            if ( message.myWaittime > 0 )
            {
                myQueuedEffects.Add(message);
                return;
            }
            HandleCameraEffectMessage(message);
        }
    }
}
