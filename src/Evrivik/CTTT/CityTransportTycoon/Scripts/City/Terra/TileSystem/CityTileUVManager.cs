/*
 * Builds and serves the atlas tile patterns used to draw roads, rails, crossings and ground, and
 * owns the two tile materials. Awake copies the shared material into an available version and a
 * locked version. It then fills a two-level table that maps a composite infrastructure type and a
 * connection shape to a tile id plus a rotation. GetUVTilePattern reads that table, so it relies
 * on Awake having run first. City state events fade the grid on the available material by tweening
 * gridAlpha.
 */
using DG.Tweening;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects.ColorCodes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem
{
    /// <summary>
    /// Owns the UV chosen by the given tiles
    /// </summary>
    public class CityTileUVManager : MonoBehaviour, IEventObserver
    {
        /// <summary>
        /// Shader float for grid visibility: 0 is off and 1 is on, and during a fade the tween
        /// writes the values in between.
        /// </summary>
        const string TILE_SHADER_GRID_TOGGLE = "_GridToggle";

        const float GRID_FADE_DURATION = 0.3f;

        const float GRID_TOGGLE_VALUE_OFF = 0f;

        const float GRID_TOGGLE_VALUE_ON = 1f;

        [SerializeField]
        private UnityEngine.Texture2D defaultTexture;

        [SerializeField]
        int tilesPerLine = 8;

        [SerializeField]
        Material tiledMaterial;

        [SerializeField]
        private InfrastructureToUVIndex infrastructureToUVIndex;

        Material tiledAvailableMaterial;

        Material tiledLockedMaterial;

        /// <summary>
        /// The outer key is the composite type, compared through InfrastructureTypeComparer, and
        /// the inner key is the connection shape; the table is filled once in Awake and only read
        /// afterwards.
        /// </summary>
        Dictionary<InfrastructureCompositeType, Dictionary<InfrastructureConnectionType, UVTilePattern>> roadUVs;

        /// <summary>
        /// Starts at 0, matching the grid-off value that Awake sets on both materials, and is
        /// animated by HandleEvent.
        /// </summary>
        float gridAlpha;

        #region Public Accessor

        public Material AvailableMaterial => tiledAvailableMaterial;

        public Material LockedMaterial => tiledLockedMaterial;

        public InfrastructureToUVIndex InfrastructureToUVIndex => infrastructureToUVIndex;


        #endregion

        #region Event Handling

        /// <summary>
        /// Only CityStateEvent values have any effect, and the data argument is ignored.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is CityStateEvent)
            {
                switch ((CityStateEvent)gameEvent)
                {
                    case CityStateEvent.OverviewStateEntered:
                        // The tween starts from the current gridAlpha, so a state change during a
                        // fade continues from where the grid is, for example from 0.6 down to 0
                        // over 0.3 seconds.
                        DOTween.To(() => gridAlpha, x => gridAlpha = x, GRID_TOGGLE_VALUE_OFF, GRID_FADE_DURATION)
                            .OnUpdate(UpdateGridAlpha);
                        break;
                    // All three editing states fade the grid up to 1, and any other state leaves
                    // it as it is.
                    case CityStateEvent.InfrastructureStateEntered:
                    case CityStateEvent.TransportLinesStateEntered:
                    case CityStateEvent.BuildingCityStateEntered:
                        DOTween.To(() => gridAlpha, x => gridAlpha = x, GRID_TOGGLE_VALUE_ON, GRID_FADE_DURATION)
                            .OnUpdate(UpdateGridAlpha);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tries the table first. A pair that is not found falls back to a rotated six-lane rail
        /// crossing for rail transition types, and to the JOKER pattern for anything else.
        /// </summary>
        public UVTilePattern GetUVTilePattern(InfrastructureCompositeType roadType, InfrastructureConnectionType connectionType)
        {
            if (roadUVs.ContainsKey(roadType) && roadUVs[roadType].ContainsKey(connectionType))
                return roadUVs[roadType][connectionType];

            if (roadType.IsTransition() && roadType.IsRail())
            {
                // A vertical rail connection keeps the crossing unrotated, and any other
                // connection turns it 90 degrees.
                var rotation = connectionType.IsRailConnectionVertical() ? RotationAngle.Rotated_0 : RotationAngle.Rotated_90;
                return new UVTilePattern(TileInfrastructureId.Rail_Cross_6Lanes_4Way, rotation);
            }

            return UVTilePattern.JOKER;
        }

        /// <summary>
        /// Only Tarmac maps to its own tile; every other ground type draws as grass, and neither
        /// tile is rotated.
        /// </summary>
        public UVTilePattern GetUVGroundTilePattern(GroundType groundType)
        {
            UVTilePattern uv;
            switch (groundType)
            {
                case GroundType.Tarmac: 
                    uv = new UVTilePattern(TileInfrastructureId.Tarmac, RotationAngle.Rotated_0); 
                    break;
                default:
                    uv = new UVTilePattern(TileInfrastructureId.Grass, RotationAngle.Rotated_0);
                    break;
            }
            return uv;
        }

        #endregion

        #region Unity Life Cycle

        private void Awake()
        {
            // Registering here lets state events raised after Awake reach HandleEvent, and
            // OnDestroy removes the registration.
            EventRelay.Register(this, typeof(CityStateEvent));

            if (infrastructureToUVIndex != null)
                infrastructureToUVIndex = Instantiate(infrastructureToUVIndex);

            // Each material is a separate copy of tiledMaterial, so UpdateGridAlpha changing the
            // available one leaves the locked one and the source asset untouched; both start with
            // the grid off and the default texture.
            tiledAvailableMaterial = new Material(tiledMaterial);
            tiledAvailableMaterial.SetFloat(TILE_SHADER_GRID_TOGGLE, GRID_TOGGLE_VALUE_OFF);

            tiledLockedMaterial = new Material(tiledMaterial);
            tiledLockedMaterial.SetFloat(TILE_SHADER_GRID_TOGGLE, GRID_TOGGLE_VALUE_OFF);

            tiledAvailableMaterial.mainTexture = defaultTexture;
            tiledLockedMaterial.mainTexture = defaultTexture;

            // Each enum value gets its inner table just before its patterns are set, so the
            // Generate methods can index roadUVs[type] without a missing-key error.
            roadUVs = new Dictionary<InfrastructureCompositeType, Dictionary<InfrastructureConnectionType, UVTilePattern>>(new InfrastructureTypeComparer());

            var infrastructureCompositeTypes = Enum.GetValues(typeof(InfrastructureCompositeType));
            foreach(var type in infrastructureCompositeTypes)
            {
                var infrastructureType = (InfrastructureCompositeType)type;
                // If the comparer treats this value as equal to one already seen, the existing
                // inner table is kept and added to rather than replaced.
                if(roadUVs.ContainsKey(infrastructureType) == false)
                {
                    roadUVs[infrastructureType] = new Dictionary<InfrastructureConnectionType, UVTilePattern>();
                }

                SetUVPatternForInfrastructureType(infrastructureType);
            }
        }

        /// <summary>
        /// A type without a case keeps an empty inner table, so every lookup for it goes to the
        /// fallbacks in GetUVTilePattern.
        /// </summary>
        private void SetUVPatternForInfrastructureType(InfrastructureCompositeType type)
        {
            switch (type)
            {
                case InfrastructureCompositeType.Road2Lane:
                    {
                        GenerateDeadends(type, TileInfrastructureId.Road_2Lanes_Deadend);
                        GenerateStraights(type, TileInfrastructureId.Road_2Lanes_Straight);
                        GenerateCorners(type, TileInfrastructureId.Road_2Lanes_Corner);
                        GenerateTIntersections(type, TileInfrastructureId.Road_2Lanes_T);
                        GenerateFourwayIntersection(type, TileInfrastructureId.Road_2Lanes_4Way);
                        break;
                    }
                case InfrastructureCompositeType.Road2LaneTo4Lane:
                    {
                        // Transition types get only the merge shapes, with one tile id shared by
                        // all four rotations.
                        GenerateMerges(type, TileInfrastructureId.Road_2_4Lanes_Merge);
                        break;
                    }
                case InfrastructureCompositeType.Road4Lane:
                    {
                        GenerateDeadends(type, TileInfrastructureId.Road_4Lanes_Deadend);
                        GenerateStraights(type, TileInfrastructureId.Road_4Lanes_Straight);
                        GenerateCorners(type, TileInfrastructureId.Road_4Lanes_Corner);
                        GenerateTIntersections(type, TileInfrastructureId.Road_4Lanes_T);
                        GenerateFourwayIntersection(type, TileInfrastructureId.Road_4Lanes_4Way);
                        break;
                    }
                case InfrastructureCompositeType.Road4LaneTo6Lane:
                    {
                        GenerateMerges(type, TileInfrastructureId.Road_4_6Lanes_Merge);
                        break;
                    }
                case InfrastructureCompositeType.Road6Lane:
                    {
                        GenerateDeadends(type, TileInfrastructureId.Road_6Lanes_Deadend);
                        GenerateStraights(type, TileInfrastructureId.Road_6Lanes_Straight);
                        GenerateCorners(type, TileInfrastructureId.Road_6Lanes_Corner);
                        // The six-lane road gets no T-intersection entries, so a T shape on it
                        // falls through to the fallbacks.
                        GenerateFourwayIntersection(type, TileInfrastructureId.Road_6Lanes_4Way);
                        break;
                    }
                case InfrastructureCompositeType.Rail:
                    {
                        GenerateDeadends(type, TileInfrastructureId.Rail_Deadend);
                        GenerateStraights(type, TileInfrastructureId.Rail_Straight);
                        GenerateCorners(type, TileInfrastructureId.Rail_Corner);
                        GenerateTIntersections(type, TileInfrastructureId.Rail_T);
                        GenerateFourwayIntersection(type, TileInfrastructureId.Rail_4Way);
                        break;
                    }
                case InfrastructureCompositeType.RailCrossing2Lane:
                    {
                        GenerateRailRoadCrossings(type, TileInfrastructureId.Rail_Cross_2Lanes);
                        break;
                    }
                case InfrastructureCompositeType.RailCrossing4Lane:
                    {
                        GenerateRailRoadCrossings(type, TileInfrastructureId.Rail_Cross_4Lanes);
                        break;
                    }
                case InfrastructureCompositeType.RailCrossing6Lane:
                    {
                        GenerateRailRoadCrossings(type, TileInfrastructureId.Rail_Cross_6Lanes_Straight);
                        break;
                    }
                default:
                    break;
            }
        }

        #region Generation of TileInfrastructures

        /// <summary>
        /// Specifies all possible rotation of the deadend for a specific infrastructure type (2 Lanes, 4 Lanes, 6 Lanes)
        /// </summary>
        /// <param name="type">the infrastructure type for which the pattern will be available</param>
        /// <param name="id">the tileId</param>
        private void GenerateDeadends(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // The art is drawn open to the west at 0 degrees, and each 90-degree step moves the
            // open side one compass point in W, N, E, S order; for example, DeadendE is two steps
            // from W, so it uses 180.
            roadUVs[type][InfrastructureConnectionType.DeadendW] = new UVTilePattern(id, RotationAngle.Rotated_0);
            roadUVs[type][InfrastructureConnectionType.DeadendN] = new UVTilePattern(id, RotationAngle.Rotated_90);
            roadUVs[type][InfrastructureConnectionType.DeadendE] = new UVTilePattern(id, RotationAngle.Rotated_180);
            roadUVs[type][InfrastructureConnectionType.DeadendS] = new UVTilePattern(id, RotationAngle.Rotated_270);
        }

        private void GenerateStraights(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // The straight art runs west to east at 0 degrees, so north to south needs a quarter
            // turn.
            roadUVs[type][InfrastructureConnectionType.StraightNS] = new UVTilePattern(id, RotationAngle.Rotated_90);
            roadUVs[type][InfrastructureConnectionType.StraightWE] = new UVTilePattern(id, RotationAngle.Rotated_0);
        }
        private void GenerateCorners(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // Uses the same W, N, E, S stepping for both ends of the corner: SW at 0 becomes WN at
            // 90, NE at 180 and ES at 270.
            roadUVs[type][InfrastructureConnectionType.CornerSW] = new UVTilePattern(id, RotationAngle.Rotated_0);
            roadUVs[type][InfrastructureConnectionType.CornerWN] = new UVTilePattern(id, RotationAngle.Rotated_90);
            roadUVs[type][InfrastructureConnectionType.CornerNE] = new UVTilePattern(id, RotationAngle.Rotated_180);
            roadUVs[type][InfrastructureConnectionType.CornerES] = new UVTilePattern(id, RotationAngle.Rotated_270);
        }

        private void GenerateTIntersections(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // The T art at 0 degrees joins east, south and west, and each quarter turn shifts all
            // three arms one compass point, so the missing arm moves from N to E, S and then W.
            roadUVs[type][InfrastructureConnectionType.TIntersectionESW] = new UVTilePattern(id, RotationAngle.Rotated_0);
            roadUVs[type][InfrastructureConnectionType.TIntersectionSWN] = new UVTilePattern(id, RotationAngle.Rotated_90);
            roadUVs[type][InfrastructureConnectionType.TIntersectionWNE] = new UVTilePattern(id, RotationAngle.Rotated_180);
            roadUVs[type][InfrastructureConnectionType.TIntersectionNES] = new UVTilePattern(id, RotationAngle.Rotated_270);
        }

        private void GenerateFourwayIntersection(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // One unrotated entry covers the four-way shape, since it has no direction variants.
            roadUVs[type][InfrastructureConnectionType.FourwayIntersection] = new UVTilePattern(id, RotationAngle.Rotated_0);
        }

        private void GenerateMerges(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // Small-to-big at 0 and 90 degrees covers both axes, and the big-to-small cases reuse
            // the same art turned a further 180 degrees, which swaps which end is the narrow one.
            roadUVs[type][InfrastructureConnectionType.SmallToBigLaneMergeWE] = new UVTilePattern(id, RotationAngle.Rotated_0);
            roadUVs[type][InfrastructureConnectionType.SmallToBigLaneMergeNS] = new UVTilePattern(id, RotationAngle.Rotated_90);
            roadUVs[type][InfrastructureConnectionType.BigToSmallLaneMergeWE] = new UVTilePattern(id, RotationAngle.Rotated_180);
            roadUVs[type][InfrastructureConnectionType.BigToSmallLaneMergeNS] = new UVTilePattern(id, RotationAngle.Rotated_270);
        }

        private void GenerateRailRoadCrossings(InfrastructureCompositeType type, TileInfrastructureId id)
        {
            // Only the two axis orientations are registered, at 0 and 90 degrees.
            roadUVs[type][InfrastructureConnectionType.RailCrossingWE] = new UVTilePattern(id, RotationAngle.Rotated_0);
            roadUVs[type][InfrastructureConnectionType.RailCrossingNS] = new UVTilePattern(id, RotationAngle.Rotated_90);
        }

        #endregion

        #endregion

        private void OnDestroy()
        {
            // Balances the registration made in Awake.
            EventRelay.Unregister(this, typeof(CityStateEvent));
        }

        private void UpdateGridAlpha()
        {
            // Only the available material follows the fade; the locked material keeps the grid-off
            // value that Awake set.
            tiledAvailableMaterial.SetFloat(TILE_SHADER_GRID_TOGGLE, gridAlpha);
        }
    }
}
