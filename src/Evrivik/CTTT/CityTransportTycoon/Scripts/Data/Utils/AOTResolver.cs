/*
 * Names, inside one method that must never run, the enum, struct and dictionary types that
 * TinyJSON is asked to support ahead of time. Each call names a concrete generic instantiation so
 * that an AOT build such as iOS has code generated for it. Nothing here executes at run time; the
 * calls only need to exist.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.TinyJsonClasses;
using static Evrivik.Core.ContentAvailabilityManager.ContentAvailabilitySaveData;
using Evrivik.Core.Types;
using System;
using System.Collections.Generic;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.Utils
{
    /// <summary>
    /// Utility class used for AOT Code resolving. Should never be called or executed.
    /// </summary>
    public static class AOTResolver
    {
        /// <summary>
        /// Passing true to Obsolete makes any call site a compile error, so the method is only ever
        /// referenced, never invoked.
        /// </summary>
        [Obsolete("This method should never be called and is only used to resolve AOT issues on iOS", true)]
        public static void DontCall()
        {
            //Enums
            JSON.SupportTypeForAOT<AssetFamilyEnum>();
            // One call per enum type; to cover a further enum the same way, add a matching call in
            // this block.
            JSON.SupportTypeForAOT<BuildingGroupEnum>();
            JSON.SupportTypeForAOT<BuildingTypeEnum>();
            JSON.SupportTypeForAOT<CardFamilyEnum>();
            JSON.SupportTypeForAOT<CardRarityEnum>();
            JSON.SupportTypeForAOT<CardTypeEnum>();
            JSON.SupportTypeForAOT<CounterTypeEnum>();
            JSON.SupportTypeForAOT<CurrencyTypeEnum>();
            JSON.SupportTypeForAOT<DifficultyEnum>();
            JSON.SupportTypeForAOT<IdentifierIconEnum>();
            JSON.SupportTypeForAOT<InfrastructureGroupEnum>();
            JSON.SupportTypeForAOT<InfrastructureCompositeType>();
            JSON.SupportTypeForAOT<InfrastructureType>();
            JSON.SupportTypeForAOT<MapSectionsEnum>();
            JSON.SupportTypeForAOT<MissionActionEnum>();
            JSON.SupportTypeForAOT<MissionCounterEnum>();
            JSON.SupportTypeForAOT<MissionGoalEnum>();
            JSON.SupportTypeForAOT<MissionGoalFilterEnum>();
            JSON.SupportTypeForAOT<MissionTypeEnum>();
            JSON.SupportTypeForAOT<MissionState>();
            JSON.SupportTypeForAOT<PackTypeEnum>();
            JSON.SupportTypeForAOT<ResourceTypeEnum>();
            JSON.SupportTypeForAOT<RotationAngle>();
            JSON.SupportTypeForAOT<RewardTypeEnum>();
            JSON.SupportTypeForAOT<ShopCategoryEnum>();
            JSON.SupportTypeForAOT<TransportFamilyEnum>();
            JSON.SupportTypeForAOT<TransportLineTypeEnum>();
            JSON.SupportTypeForAOT<WalletType>();

            // These two enums are named by their namespace path rather than left bare like the
            // ones above.
            JSON.SupportTypeForAOT<Scripts.GeneratedEnums.CardCategoryEnum>();
            JSON.SupportTypeForAOT<Scripts.GeneratedEnums.CardFilterEnum>();
            //Struct

            JSON.SupportTypeForAOT<byte>();

            // Custom structs from the camera, save, type and path code go through the same call as
            // the enums.
            JSON.SupportTypeForAOT<CameraConstraints>();
            JSON.SupportTypeForAOT<SaveDataStruct>();
            JSON.SupportTypeForAOT<Point>();
            JSON.SupportTypeForAOT<TileIndex>();
            JSON.SupportTypeForAOT<PathLink>();

            JSON.SupportTypeForAOT<TinyJsonDateTime>();

            // Dictionaries need SupportDictionaryForAOT with the exact key and value types. Each
            // generic pairing is a distinct type, so a new pairing needs its own line even when
            // both types are already listed above.
            JSON.SupportDictionaryForAOT<int, CardData>();
            JSON.SupportDictionaryForAOT<int, RewardBundle>();
            JSON.SupportDictionaryForAOT<string, List<PathLink>>();
            JSON.SupportDictionaryForAOT<string, PathNode>();
            // WalletType also appears above as an enum; here it is a dictionary key mapped to long
            // values.
            JSON.SupportDictionaryForAOT<WalletType, long>();
        }
    }
}
