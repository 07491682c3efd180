// Stand-in plumbing for Unity IAP: hands the store's answers to the listener on a later frame from a hidden behaviour's Update.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    internal class PurchasingAnswers : MonoBehaviour
    {
        private static PurchasingAnswers instance;

        private readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        internal static void Enqueue(Action answer)
        {
            if (instance == null)
            {
                GameObject host = new GameObject("UnityPurchasing");
                DontDestroyOnLoad(host);
                instance = host.AddComponent<PurchasingAnswers>();
            }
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
