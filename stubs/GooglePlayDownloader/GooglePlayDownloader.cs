// Stand-in for the Google Play OBB Downloader plugin's Android check.
public static class GooglePlayDownloader
{
    /// <summary>The game is built for Android (UNITY_ANDROID), so the stand-in always runs "on Android".</summary>
    public static bool RunningOnAndroid()
    {
        return true;
    }
}
