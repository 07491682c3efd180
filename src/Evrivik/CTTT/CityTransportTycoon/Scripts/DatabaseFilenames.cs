/*
 * Holds the string keys of the data files the game loads, with each constant's value spelled the
 * same as its name so code and stored keys line up. The first block names the data sets, including
 * one localization file per language code; RCITVehicles, for example, is the key
 * TransportVehicleDatabaseComponent returns as its Filename. The second block names version keys.
 * Names gathers the keys into one list, in declaration order, for code that handles them together.
 */
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts {
    public static class DatabaseFilenames {
        public const string BuildingLimit = "BuildingLimit";
        public const string CameraConstraint = "CameraConstraint";
        public const string CameraSettingsData = "CameraSettingsData";
        public const string CardPackData = "CardPackData";
        public const string CardParameter = "CardParameter";
        public const string CardPerRarity = "CardPerRarity";
        public const string CardRarityUnlockLevel = "CardRarityUnlockLevel";
        public const string ChallengeMaxLevelRewards = "ChallengeMaxLevelRewards";
        public const string CitySettingsData = "CitySettingsData";
        public const string DepotCardSets = "DepotCardSets";
        public const string Depots = "Depots";
        public const string Donation = "Donation";
        public const string DonationLimitation = "DonationLimitation";
        public const string DonationReward = "DonationReward";
        public const string Goods = "Goods";
        public const string Infrastructure = "Infrastructure";
        /// <summary>
        /// Localization keys take the form L10N_ plus a language code, with ptBR keeping its
        /// region.
        /// </summary>
        public const string L10N_de = "L10N_de";
        public const string L10N_en = "L10N_en";
        public const string L10N_es = "L10N_es";
        public const string L10N_fr = "L10N_fr";
        public const string L10N_it = "L10N_it";
        public const string L10N_nl = "L10N_nl";
        public const string L10N_ptBR = "L10N_ptBR";
        public const string L10N_ru = "L10N_ru";
        public const string L10N_sv = "L10N_sv";
        public const string Landmarks = "Landmarks";
        public const string MapSections = "MapSections";
        public const string MissionLimits = "MissionLimits";
        public const string MissionTable = "MissionTable";
        public const string Parks = "Parks";
        public const string PlayerLevel = "PlayerLevel";
        public const string PlayerLevelMultiplier = "PlayerLevelMultiplier";
        public const string RCITBuildings = "RCITBuildings";
        public const string RCITVehicles = "RCITVehicles";
        public const string RewardBundles = "RewardBundles";
        public const string Rewards = "Rewards";
        public const string ShopBanner = "ShopBanner";
        public const string ShopPackArticleByLevel = "ShopPackArticleByLevel";
        public const string TimedPack = "TimedPack";
        public const string VehicleDecor = "VehicleDecor";
        public const string VersionInfo = "VersionInfo";
        public const string Seasonal = "Seasonal";
        public const string UnityAdsOn = "UnityAdsOn";

        /// <summary>
        /// Version keys are kept apart from the data-set block; of these, Names includes
        /// DatabaseVersion and iosMinVersion.
        /// </summary>
        public const string DatabaseVersion = "DatabaseVersion";
        public const string androidMinVersion = "androidMinVersion";
        public const string iosMinVersion = "iosMinVersion";

        /// <summary>
        /// Contains every constant from the first block in the same order, followed by
        /// DatabaseVersion and iosMinVersion; a key added above must also be added here to be part
        /// of this list.
        /// </summary>
        public static readonly List<string> Names = new List<string> {
            BuildingLimit, CameraConstraint, CameraSettingsData, CardPackData, CardParameter,
            CardPerRarity, CardRarityUnlockLevel, ChallengeMaxLevelRewards, CitySettingsData,
            DepotCardSets, Depots, Donation, DonationLimitation, DonationReward, Goods,
            Infrastructure, L10N_de, L10N_en, L10N_es, L10N_fr, L10N_it, L10N_nl, L10N_ptBR,
            L10N_ru, L10N_sv, Landmarks, MapSections, MissionLimits, MissionTable, Parks,
            PlayerLevel, PlayerLevelMultiplier, RCITBuildings, RCITVehicles, RewardBundles,
            Rewards, ShopBanner, ShopPackArticleByLevel, TimedPack, VehicleDecor, VersionInfo,
            Seasonal, UnityAdsOn, DatabaseVersion, iosMinVersion
        };
    }
}
