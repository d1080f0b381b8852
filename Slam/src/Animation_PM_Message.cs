/*
 * Relays a given message type to the shared Postmaster instance.
 */
using UnityEngine;

public class Animation_PM_Message : MonoBehaviour {

	private void OnEvent(PMMessageType aMessageType)
	{
		Postmaster.GetInstance().SendMessage(aMessageType);
	}

}
