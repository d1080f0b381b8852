/*
 * Moves the camera's field of view smoothly toward targets sent in PM_CAMERA_FOV messages. Each
 * message starts a tween from Go.to that drives the myCurrentFOV property over the given duration.
 * Update copies that property to the Camera every frame.
 */
using UnityEngine;

public class CameraFOV : MonoBehaviour
{
    public float myOriginalFOV;

    float myTargetFOV;

    float myDuration;

    public float myCurrentFOV{ get; set; }

    // Use this for initialization
	void Awake()
	{
        // Starts from the inspector value, so frames before any message use it.
        myCurrentFOV = myOriginalFOV;

		Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_CAMERA_FOV);
	}

	void OnDestroy()
    {
        Postmaster.GetInstance().RemoveSubscriber(this.ReceiveMessage, PMMessageType.PM_CAMERA_FOV);
    }
	
	// Update is called once per frame
	void Update ()
    {
        GetComponent<Camera>().fieldOfView = myCurrentFOV;
	}

    void ReceiveMessage(EventMessage aMessage)
    {
        if (aMessage.PMMessageType == PMMessageType.PM_CAMERA_FOV)
        {
            CameraFOVMessage message = (CameraFOVMessage)aMessage.UserData;
            myTargetFOV = message.myTargetFOV;
            myDuration = message.myDuration;

            // Passing false makes the target absolute rather than relative. The tween starts
            // paused, is then played, and is removed once it finishes.
            var tween = Go.to(this, myDuration, new GoTweenConfig().floatProp("myCurrentFOV", myTargetFOV, false).startPaused());
            tween.autoRemoveOnComplete = true;
            tween.play();
        }
    }
}
