/*
 * Shakes the camera when a PM_CAMERA_SHAKE message arrives. DoShake saves the pose and sets the
 * intensity. Update then jitters position and rotation around that pose, lowering the intensity by
 * a fixed step each frame, and restores the pose once the intensity reaches zero. myShaking marks
 * that a shake is in progress.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	private Vector3 myOriginalPos;
	private Quaternion myOriginalRot;

    public bool myShaking;
    private float myShakeDecay;
    private float myShakeIntensity;

	void Awake()
	{
		myShaking = false;
		Postmaster.GetInstance ().AddSubsriber (this.ReceiveMessage, PMMessageType.PM_CAMERA_SHAKE);
	}

	void OnDestroy()
	{
		Postmaster.GetInstance().RemoveSubscriber(this.ReceiveMessage, PMMessageType.PM_CAMERA_SHAKE);
	}

	// Update is called once per frame
	void Update ()
    {
        if( myShakeIntensity > 0f)
		{
            transform.position = myOriginalPos + Random.insideUnitSphere * myShakeIntensity;
            transform.rotation = new Quaternion(myOriginalRot.x + Random.Range(-myShakeIntensity, myShakeIntensity)*.2f,
            myOriginalRot.y + Random.Range(-myShakeIntensity, myShakeIntensity)*.2f,
            myOriginalRot.z + Random.Range(-myShakeIntensity, myShakeIntensity)*.2f,
            myOriginalRot.w + Random.Range(-myShakeIntensity, myShakeIntensity)*.2f);
            // The decay is applied per frame, not per second, so 0.1 divided by 0.0025 gives about
            // 40 frames of shaking.
            myShakeIntensity -= myShakeDecay;
        }
		else if (myShaking)
		{
			// The restore happens on the first frame after the intensity drops to zero or below.
			myShaking = false;
			transform.position = myOriginalPos;
			transform.rotation = myOriginalRot;
		}
	}

	private void DoShake()
	{
		// A new shake during a running one keeps the pose saved when the first began.
		if (!myShaking)
		{
			myOriginalPos = transform.position;
			myOriginalRot = transform.rotation;
		}

		myShakeIntensity = .1f;
		myShakeDecay = 0.0025f;
		myShaking = true;
	}

	private void ReceiveMessage(EventMessage aMessage)
	{
        if(aMessage.PMMessageType == PMMessageType.PM_CAMERA_SHAKE)
		{
			DoShake();
		}
	}
}
