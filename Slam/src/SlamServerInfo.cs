public static class SlamServerInfo
{
    /// <summary>
    /// Width, and height, in pixels of the profile pictures asked of Facebook.
    /// </summary>
    public static int profilePicWidth = 128;
}
