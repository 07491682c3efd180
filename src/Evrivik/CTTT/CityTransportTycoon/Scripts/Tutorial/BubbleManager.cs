/*
 * Maps each tutorial bubble position to the TutorialBubble placed there, and remembers the bubble
 * shown last so later text updates and hiding go to it. The map is filled on the first ShowBubble
 * call. UpdateBubble and HideCurrentBubble do nothing until some bubble has been shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class BubbleManager : MonoBehaviour
    {
        /// <summary>
        /// Inspector list of position-to-bubble pairs. It is copied into bubbleMap only once, so
        /// changes made after the first successful ShowBubble are not picked up.
        /// </summary>
        [SerializeField]
        private List<BubbleToPositionKeyValuePair> bubbles = null;

        private Dictionary<BubblePositionEnum, TutorialBubble> bubbleMap = new Dictionary<BubblePositionEnum, TutorialBubble>();
        private TutorialBubble currentBubble = null;
        private BubblePositionEnum currentPosition = BubblePositionEnum.BigCenter;

        public void ShowBubble(BubblePositionEnum position, string textLocId, string titleLocId = "", string buttonLocId = "")
        {
            // If the list is null or empty, the map stays empty, so this check runs again on every
            // call and no bubble is shown.
            if (bubbleMap.Count == 0)
            {
                InitializeBubbleMap();
            }
            // An unknown position shows nothing and leaves currentBubble pointing at the previous
            // bubble.
            if (bubbleMap.ContainsKey(position))
            {
                currentBubble = bubbleMap[position];                
                currentBubble.Show(textLocId, titleLocId, buttonLocId);
            }
        }

        public void UpdateBubble(string textLocId, string titleLocId = "", string buttonLocId = "")
        {
            if (currentBubble != null)
            {
                currentBubble.UpdateText(textLocId, titleLocId, buttonLocId);
            }
        }

        public void HideCurrentBubble()
        {
            if (currentBubble != null)
            {
                currentBubble.Hide(); 
            }
        }

        private void InitializeBubbleMap()
        {
            if (bubbles != null && bubbles.Count > 0)
            {
                foreach (var bubbleToPosition in bubbles)
                {
                    // Indexer assignment means that when a position appears twice, the later entry
                    // in the list wins.
                    bubbleMap[bubbleToPosition.position] = bubbleToPosition.bubble;
                }
            }
        }

        [System.Serializable]
        private struct BubbleToPositionKeyValuePair
        {
            public BubblePositionEnum position;
            public TutorialBubble bubble;
        }
    }
}
