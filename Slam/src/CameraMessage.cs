/*
 * Holds camera-follow settings as a value type. The constructor sets every field, with no target,
 * zero offset, a damp time of 0.25 and a rotation speed of 8.
 */
using UnityEngine;

public struct CameraMessage
{
	public CameraMessage(bool aLockedZ, bool aLockedRotation)
	{
        myTarget = null;
        myLockedRotation = aLockedRotation;
		myLockedZ = aLockedZ;
		myOffset = Vector3.zero;
        myDampTime = 0.25f;
        myRotationSpeed = 8.0f;
        myDefaultPos = false;
        myCamCut = false;
    }

    public bool myLockedZ;
    public GameObject myTarget;
    public bool myLockedRotation;
	public Vector3 myOffset;

    public float myRotationSpeed;
    public float myDampTime;

    public bool myDefaultPos;
    public bool myCamCut;
}
