/// <summary>
/// User data of PM_CAMERA_FOV: the field of view to reach and the seconds it takes.
/// </summary>
public class CameraFOVMessage
{
    public float myTargetFOV;
    public float myDuration;
}
