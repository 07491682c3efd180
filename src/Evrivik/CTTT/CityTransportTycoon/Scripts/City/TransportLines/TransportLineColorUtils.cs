/*
 * Tracks, for each resource type, which line color codes are taken, using a bool array sized by
 * ColorCodes.LoadedData.GetLineColorsCount() that is created the first time that type is queried.
 * On load, LoadAllUsedColors marks the colors saved on depots. New lines take the lowest free code
 * through GetAndUseFirstAvailableLineColor, and StopUsingColor frees a code again. When no code is
 * free or a request is out of range, a rotating fallback code is returned without being marked, so
 * two lines can then share a color. All state is static and shared by every caller.
 */
using System.Collections.Generic;

using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public static class TransportLineColorUtils
    {
        private static Dictionary<ResourceTypeEnum, bool[]> usedLineColors;

        private static Dictionary<ResourceTypeEnum, bool[]> UsedLineColors
        {
            get
            {
                if (TransportLineColorUtils.usedLineColors == null)
                {
                    TransportLineColorUtils.usedLineColors = new Dictionary<ResourceTypeEnum, bool[]>();
                }
                return TransportLineColorUtils.usedLineColors;
            }
        }

        private static byte failSafeIndex;

        /// <summary>
        /// Each read returns the current value and then advances it, so even a read that is thrown
        /// away changes the sequence.
        /// </summary>
        private static byte FailSafeIndex
        {
            get
            {
                byte toReturn = TransportLineColorUtils.failSafeIndex;
                TransportLineColorUtils.failSafeIndex++;
                // The wrap uses count minus one. With 8 colors, 6 becomes 7 and Repeat(7, 7) gives
                // 0, so the fallback cycles through 0–6 and never hands out code 7.
                TransportLineColorUtils.failSafeIndex =
                    (byte)Mathf.Repeat(
                        TransportLineColorUtils.failSafeIndex,
                        (ColorCodes.LoadedData.GetLineColorsCount() - 1));
                return toReturn;
            }
        }

        public static void LoadAllUsedColors(IEnumerable<Depot> depots)
        {
            foreach (var depot in depots)
            {
                // Only the first resource the depot carries is used, and the list is indexed
                // without checking that it is non-empty. The return value is ignored. If the saved
                // code is taken or out of range, a fallback is consumed but the depot keeps its
                // saved code.
                TransportLineColorUtils.StartUsingColor(depot.StaticData.ResourcesItCanCarry[0], depot.SaveData.ColorCode);
            }
        }

        public static byte GetAndUseFirstAvailableLineColor(ResourceTypeEnum resourceType)
        {
            // Finding and marking are separate steps, because GetFirstAvailableLineColorCode does
            // not mark anything.
            var colorCode = TransportLineColorUtils.GetFirstAvailableLineColorCode(resourceType);
            return TransportLineColorUtils.StartUsingColor(resourceType, colorCode);
        }

        /// <summary>
        /// Gets an index for an RGB color value that is not currently in use.
        /// This method merely tracks the state.
        /// </summary>
        /// <param name='resourceType'>
        /// Resource type.
        /// </param>
        public static byte GetFirstAvailableLineColorCode(ResourceTypeEnum resourceType)
        {
            if (UsedLineColors.ContainsKey(resourceType))
            {
                bool[] used = UsedLineColors[resourceType];
                // The scan runs from index 0, so the lowest free code wins.
                for (byte i = 0, length = (byte)used.Length; i < length; i++)
                {
                    if (!used[i])
                    {
                        return i;
                    }
                }
                // When every code is taken, the fallback is returned and left unmarked.
                return TransportLineColorUtils.FailSafeIndex;
            }
            else
            {
                // The first query for a type creates an all-false array and reports 0 without
                // marking it.
                TrackColorUsed(resourceType);
                return 0;
            }
        }

        public static byte StartUsingColor(ResourceTypeEnum resourceType, byte colorCode)
        {
            // An out-of-range code marks nothing and returns a fallback instead.
            if (colorCode < 0 || colorCode >= ColorCodes.LoadedData.GetLineColorsCount())
            {
                return TransportLineColorUtils.FailSafeIndex;
            }

            // IsColorUsed creates the array for an unseen type, which is why the next line can
            // index it directly.
            if (TransportLineColorUtils.IsColorUsed(resourceType, colorCode))
            {
                return TransportLineColorUtils.FailSafeIndex;
            }
            TransportLineColorUtils.UsedLineColors[resourceType][colorCode] = true;
            return colorCode;
        }

        public static void StopUsingColor(ResourceTypeEnum resourceType, byte colorCode)
        {
            if (colorCode < 0 || colorCode >= ColorCodes.LoadedData.GetLineColorsCount())
            {
                return;
            }

            // Freeing a code that is not in use does nothing.
            if (TransportLineColorUtils.IsColorUsed(resourceType, colorCode))
            {
                TransportLineColorUtils.UsedLineColors[resourceType][colorCode] = false;
            }
        }

        public static bool IsColorUsed(ResourceTypeEnum resourceType, byte colorCode)
        {
            if (UsedLineColors.ContainsKey(resourceType))
            {
                return UsedLineColors[resourceType][colorCode];
            }

            TrackColorUsed(resourceType);
            return false;
        }

        private static void TrackColorUsed(ResourceTypeEnum resourceType)
        {
            if (UsedLineColors.ContainsKey(resourceType))
            {
                return;
            }

            var used = new bool[ColorCodes.LoadedData.GetLineColorsCount()];
            for (int i = 0, length = used.Length; i < length; i++)
            {
                used[i] = false;
            }

            UsedLineColors.Add(resourceType, used);
        }
    }
}
