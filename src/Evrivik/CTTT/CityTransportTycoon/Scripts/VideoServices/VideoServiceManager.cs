/*
 * A singleton built on demand. Initialize creates the save component that backs
 * TransactionMetaData and subscribes to VideoServiceEvents. When a PlayVideoFromHUD event arrives,
 * it looks up the rewarded-video placement from the loaded settings and logs when the ad network
 * has no video ready for it. Nothing else is done with the event here.
 */
using System;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.VideoServices
{
    public class VideoServiceManager : BaseSingleton<VideoServiceManager>, IEventObserver
    {
        private TransactionMetaDataSaveComponent transactionMetaDataSaveComponent;

        public Data.SaveData.TransactionMetaData.TransactionMetaData TransactionMetaData
        {
            // Casts the component's SaveData to the transaction metadata type. Reading this before
            // Initialize fails because the component is still null.
            get { return (Data.SaveData.TransactionMetaData.TransactionMetaData)transactionMetaDataSaveComponent.SaveData; }
        }

        public override void Initialize()
        {
            transactionMetaDataSaveComponent = new TransactionMetaDataSaveComponent();
            // Registers with the relay before base initialization runs, so events are received as
            // soon as the singleton is set up.
            EventRelay.Register(this, typeof(VideoServiceEvents));
            base.Initialize();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            // The type check keeps the cast below from failing if an event of another enum type
            // reaches this observer.
            if (gameEvent is VideoServiceEvents && (VideoServiceEvents)gameEvent == VideoServiceEvents.PlayVideoFromHUD)
            {
                string placement = VideoServiceSettings.LoadedData.RewardVideoPlacement;
                if (!RewardedVideoAdNetwork.IsRewardedVideoAvailable(placement))
                {
                    Debug.Log("No rewarded video ad is ready for placement " + placement);
                }
            }
        }
    }
}
