/*
 * Deactivates the GameObject this component is attached to when Disable is invoked.
 */
using UnityEngine;

public class Animation_Disable : MonoBehaviour
{
	private void Disable()  
	{
		this.gameObject.SetActive(false);
	}
}
