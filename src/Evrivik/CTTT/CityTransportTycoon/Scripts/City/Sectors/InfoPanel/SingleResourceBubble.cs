/*
 * Shows one resource need of a sector as a tappable bubble, styled for consuming or producing.
 * SetValue must run before pointer input, since it stores the resource type that a press reports
 * through onPress; a release fires onRelease with no arguments.
 */
using System;
using Evrivik.Core.Debugging;
using Evrivik.Core.InputSystem;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
    public class SingleResourceBubble : BaseResourceBubble, IPointerUpHandler, IPointerDownHandler
    {
        [SerializeField] private BubbleImageSet bubbleImageComponents;
        [SerializeField] private DetailedResourceItem resourceItem;
        [SerializeField] private Image arrow;

        public Action<ResourceTypeEnum> onPress;
        public Action onRelease;

        private ResourceTypeEnum resourceType;

        /// <summary>
        /// Logs the current touch count 0.05 seconds after the bubble is enabled, through a delayed
        /// callback rather than at once.
        /// </summary>
        private void OnEnable()
        {
            CoroutineRunner.DelayedInvokation(() =>
            {
                Debug.Log("Touch count: " + InputSystem.TouchCount);
            }, 0.05f);
        }

        /// <summary>
        /// With Auto, the sprites and arrow keep their previous values and an error is logged, but
        /// the item info and stored type are still updated.
        /// </summary>
        public void SetValue(Sector.TransferWay transferWay, ResourceTypeEnum resourceType, int count)
        {
            if (transferWay == Sector.TransferWay.Consume)
            {
                bubbleImageComponents.SetSpriteSet(consumeSprites);
                arrow.sprite = CityResourceIconReference.ConsumeArrowIcon;
            }
            else if (transferWay == Sector.TransferWay.Produce)
            {
                bubbleImageComponents.SetSpriteSet(produceSprites);
                arrow.sprite = CityResourceIconReference.ProduceArrowIcon;
            }
            else
            {
                DebugTools.LogError("[CompactResourceBubble] - cannot set sprites for a TransferWay of Auto");
            }

            resourceItem.SetInfo(resourceType, count);
            this.resourceType = resourceType;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Reports the type stored by the last SetValue call, or the enum's default if SetValue
            // has not run yet.
            ActionExtensions.SafeInvoke(onPress, resourceType);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ActionExtensions.SafeInvoke(onRelease);
        }
    }
}
