/*
 * Turns a card filter value into the localized label text for its tab. Most transport filters and
 * the building filters build their localization key with one of the private helpers below, each of
 * which joins a fixed prefix and a short id with double underscores. The residential, commercial,
 * industrial and touristic filters use fixed keys instead. The key is then passed to the shared
 * Localization instance. Filters with no matching case get a plain text fallback, not a localized
 * one.
 */
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

public static class TabsTranslationHelper
{
    /// <summary>
    /// First part of the keys built by both GetBuildingHudString and GetLandmarHudString, so
    /// building and landmark keys share one namespace.
    /// </summary>
    private const string BUILDING_HUD_PREFIX = "buildinghud";
    private const string TRANSPORT_HUD_PREFIX = "transporthud";
    /// <summary>
    /// Middle part of the keys for transport and building filters; landmark keys leave it out.
    /// </summary>
    private const string FILTER = "filter";
	
    public static string GetLocalizedStringForCardFilter(CardFilterEnum cardFilter) 
    {
        // Fetched once so that every case below uses the same Localization instance.
        Localization localization = Localization.Instance;
        switch (cardFilter)
        {
            // Transport Filters
            case CardFilterEnum.Bus:
                // Each transport case passes its own id through GetTransportHudString, so Bus
                // looks up "transporthud__filter__bus".
                return localization.GetLocalizedString(GetTransportHudString("bus"));
            case CardFilterEnum.Tram:
                return localization.GetLocalizedString(GetTransportHudString("tram"));
            case CardFilterEnum.CommTrain:
                return localization.GetLocalizedString(GetTransportHudString("commuter_train"));
            case CardFilterEnum.DistanceTrain:
                return localization.GetLocalizedString(GetTransportHudString("intercity_train"));
            case CardFilterEnum.BoxTruck:
                return localization.GetLocalizedString(GetTransportHudString("box_truck"));
            case CardFilterEnum.SuspensionTruck:
                return localization.GetLocalizedString(GetTransportHudString("suspension_truck"));
            case CardFilterEnum.RefrigeratedTruck:
                return localization.GetLocalizedString(GetTransportHudString("refrigerated_truck"));
            case CardFilterEnum.FlatbedTruck:
                return localization.GetLocalizedString(GetTransportHudString("flatbed_truck"));
            case CardFilterEnum.TwoDecker:
                return localization.GetLocalizedString(GetTransportHudString("two_decker_bus"));
            case CardFilterEnum.Amphi:
                // The id is written exactly as the localization table needs it; changing its
                // spelling here changes the key that is looked up.
                return localization.GetLocalizedString(GetTransportHudString("amphibean_bus"));
            case CardFilterEnum.Limo:
                return localization.GetLocalizedString(GetTransportHudString("limousine"));
            case CardFilterEnum.SteamTrain:
                return localization.GetLocalizedString(GetTransportHudString("steam_train"));
            case CardFilterEnum.BoxCargoTrain:
                return localization.GetLocalizedString(GetTransportHudString("boxcar_train"));
            case CardFilterEnum.ContainerTrain:
                return localization.GetLocalizedString(GetTransportHudString("container_train"));
                
            // Service Filters
            case CardFilterEnum.Waste:
                // Service and landmark building filters pass through GetBuildingHudString, so
                // Waste looks up "buildinghud__filter__waste".
                return localization.GetLocalizedString(GetBuildingHudString("waste"));

            //Landmarks
            case CardFilterEnum.Airport:
                return localization.GetLocalizedString(GetBuildingHudString("airport"));
            case CardFilterEnum.Seaport:
                return localization.GetLocalizedString(GetBuildingHudString("seaport"));
            case CardFilterEnum.TrainStation:
                return localization.GetLocalizedString(GetBuildingHudString("trainstation"));
            case CardFilterEnum.LaunchPad:
                return localization.GetLocalizedString(GetBuildingHudString("launchpad"));
                
            // Landmarks
            case CardFilterEnum.Park:
                // Park goes through GetLandmarHudString, which builds the key "buildinghud_park"
                // with no filter part and a single underscore.
                return localization.GetLocalizedString(GetLandmarHudString("park"));
                
            //Buildings
            case CardFilterEnum.Touristic:
                // The four building-type filters skip the helpers and use fixed keys with an
                // "enum__" prefix.
                return localization.GetLocalizedString("enum__tourists");
                
            case CardFilterEnum.Residential:
                return localization.GetLocalizedString("enum__residential");
                
            case CardFilterEnum.Industrial:
                return localization.GetLocalizedString("enum__industrial");
                
            case CardFilterEnum.Commercial:
                return localization.GetLocalizedString("enum__commercial");
            default:
                // Any filter without a case returns the literal text "None", which is not passed
                // to localization.
                return "None";
        }
    }
    
    private static string GetTransportHudString(string transportLocId)
    {
        // Builds "transporthud__filter__<id>", with double underscores between the parts.
        return $"{TRANSPORT_HUD_PREFIX}__{FILTER}__{transportLocId}";
    }

    private static string GetBuildingHudString(string buildingLocId)
    {
        return $"{BUILDING_HUD_PREFIX}__{FILTER}__{buildingLocId}";
    }

    private static string GetLandmarHudString(string landmarkLocId)
    {
        // Joins the prefix and id with one underscore and adds no filter part, unlike the other
        // two helpers.
        return $"{BUILDING_HUD_PREFIX}_{landmarkLocId}";
    }
}
