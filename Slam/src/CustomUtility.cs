using UnityEngine;

public static class CustomUtility
{
    public static void Log(string aMessage)
    {
        Debug.Log(aMessage);
    }

    /// <summary>
    /// The per-device field-of-view offset from the game's settings; 0 until they are loaded.
    /// </summary>
    public static float CurrentFOV
    {
        get
        {
            if (SlamGame.Instance != null && SlamGame.Instance.Settings != null && SlamGame.Instance.Settings.Data != null)
            {
                return SlamGame.Instance.Settings.Data.FOVOffset;
            }
            return 0f;
        }
    }
}
