// Stand-in for the PlayFab SDK's hidden PlayFabHttp behaviour: hands each answer to its callbacks on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab
{
    internal class PlayFabHttp : MonoBehaviour
    {
        private static PlayFabHttp instance;

        private readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        internal static void Enqueue(Action answer)
        {
            if (instance == null)
            {
                GameObject host = new GameObject("PlayFabHttp");
                DontDestroyOnLoad(host);
                instance = host.AddComponent<PlayFabHttp>();
            }
            // Answers run in Update on a later frame, with no network; the SDK's answer comes when
            // its web request finishes.
            instance.pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        private void Update()
        {
            int frame = Time.frameCount;
            List<KeyValuePair<int, Action>> due = pending.FindAll(answer => answer.Key < frame);
            pending.RemoveAll(answer => answer.Key < frame);
            foreach (KeyValuePair<int, Action> answer in due)
            {
                try
                {
                    answer.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
