/// <summary>
/// Three camera effect values, numbered 0, 1 and 2 by default.
/// </summary>
public enum CameraEffect
{
    CE_VIGNETTE,
    CE_SPEED_PARTICLE,
    CE_CLEAR_ALL,
}
