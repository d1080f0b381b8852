/*
 * Carries one camera-effect toggle request with an optional delay.
 */
using UnityEngine;

public class CameraEffectMsg
{
    public float myWaittime;

    public bool myActivate;
    public CameraEffect myCameraEffect;

    public void SetWaittime(float aTime)
    {
        myWaittime = aTime;
    }
}
