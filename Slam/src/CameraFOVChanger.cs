using UnityEngine;

public class CameraFOVChanger : MonoBehaviour {

    public bool forceFov = false;

    private float myFov;

	// Use this for initialization
	void Awake () {
		// Adds the per-device offset once at startup, and the result is kept as the value to
		// force.
		GetComponent<Camera>().fieldOfView += CustomUtility.CurrentFOV;
        myFov = GetComponent<Camera>().fieldOfView;
	}
	
	// Update is called once per frame
	void Update () {
        // When set, this overrides every other field-of-view change each frame.
        if (forceFov)
            GetComponent<Camera>().fieldOfView = myFov;
	}
}
