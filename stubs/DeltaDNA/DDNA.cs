// Stand-in for the DeltaDNA Unity SDK 4.x (DDNA, Settings, GameEvent): accepts the analytics events and logs them with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class Settings
    {
        public bool OnFirstRunSendNewPlayerEvent { get; set; }

        public bool OnInitSendGameStartedEvent { get; set; }
    }

    public class GameEvent
    {
        private readonly string name;
        private readonly List<string> parameters = new List<string>();

        public GameEvent(string name)
        {
            this.name = name;
        }

        public GameEvent AddParam(string key, object value)
        {
            parameters.Add(key + "=" + value);
            return this;
        }

        public override string ToString()
        {
            return name + " {" + string.Join(", ", parameters) + "}";
        }
    }

    public class DDNA
    {
        private static readonly DDNA instance = new DDNA();

        public static DDNA Instance
        {
            get { return instance; }
        }

        public Settings Settings { get; } = new Settings();

        public string ClientVersion { get; set; }

        public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
        {
            // Ignores the environment key and both URLs and only logs. The real SDK starts sending
            // the recorded events to the collect service.
            Debug.Log("DeltaDNA: started for user " + userID + ", client version " + ClientVersion);
        }

        public void StopSDK()
        {
            Debug.Log("DeltaDNA: stopped");
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            Debug.Log("DeltaDNA event: " + gameEvent);
        }
    }
}
