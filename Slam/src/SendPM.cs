/*
 * Sends the configured PMEvent through the Postmaster when SendPMEvent is called.
 */
using UnityEngine;


public class SendPM : MonoBehaviour {
	
	public PMMessageType PMEvent = PMMessageType.NR_OF_MESSAGE_TYPES;
	
	public void SendPMEvent()
	{
    	Postmaster.GetInstance().SendMessage(PMEvent);
	}
}
