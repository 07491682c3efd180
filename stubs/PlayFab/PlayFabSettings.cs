// Stand-in for the PlayFab SDK's PlayFabSettings, with the studio's CurrentEnvironment on the shared settings.
namespace PlayFab
{
    public static class PlayFabSettings
    {
        private static readonly PlayFabSharedSettings sharedSettings = new PlayFabSharedSettings();

        /// <summary>
        /// Fixed here; the SDK lets code or its settings asset set TitleId.
        /// </summary>
        public static string TitleId
        {
            get { return sharedSettings.TitleId; }
        }

        public static PlayFabSharedSettings GetSharedSettingsObject()
        {
            return sharedSettings;
        }
    }

    public class PlayFabSharedSettings
    {
        public string TitleId = "CTT";
        public PlayFabEnvironment CurrentEnvironment = new PlayFabEnvironment { EnvironmentName = "Local", EnvironmentId = "local" };
    }

    public class PlayFabEnvironment
    {
        public string EnvironmentName;
        public string EnvironmentId;
    }
}
