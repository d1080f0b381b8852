/*
 * Relays activate and deactivate requests for a SharedGUIObject to the Postmaster, as the matching
 * shared-GUI message types with that object attached.
 */
using UnityEngine;

public class Animation_PM_SGO_Message : MonoBehaviour {

	private void OnEventActivate(SharedGUIObject aSharedGUIObject)
	{
		Postmaster.GetInstance().SendMessage(PMMessageType.PM_GUI_SHARED_ACTIVATE, aSharedGUIObject);
	}

	private void OnEventDeactivate(SharedGUIObject aSharedGUIObject)
	{
		Postmaster.GetInstance().SendMessage(PMMessageType.PM_GUI_SHARED_DEACTIVATE, aSharedGUIObject);
	}

}
