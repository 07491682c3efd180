namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    using Curve;
    using Enums;

    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Control points are in tile-local units on a 0 to 10 square, each Middle point being the
    /// midpoint of an edge or the centre.
    /// </summary>
    public static class PathCurveRepository
    {
        #region PathNetwork Control Point Constants
        // src Point defaults to P0
        // move to Control point pulling towards it
        // move to OTHER Control point pulling towards the dest
        // move to dest defaults to P1
        // Yes of course this can also be inverted or done in reverse, it's still a line from A to B
        // Actual line goes Left -> Middle -> Right, D0 is the control point, which is the middle point, makes sense?

        private static readonly Vector2 LeftMiddle = new Vector2(0.0f, 5.0f);
        private static readonly Vector2 TopMiddle = new Vector2(5.0f, 10.0f);
        private static readonly Vector2 RightMiddle = new Vector2(10.0f, 5.0f);
        private static readonly Vector2 BottomMiddle = new Vector2(5.0f, 0.0f);
        /// <summary>
        /// Declared as Vector3; the Vector2 converts implicitly with z set to 0.
        /// </summary>
        private static readonly Vector3 MiddleMiddle = new Vector2(5.0f, 5.0f);
        #endregion

        // Dictionary of the InfDirType to PathCurveRepository, we fetch the resulting curve based on what we are doing to it
        public static Dictionary<InfrastructureConnectionType, List<DirectionalPathCurve>> infDirTypeToPathCurves = new Dictionary<InfrastructureConnectionType, List<DirectionalPathCurve>>();

        /// <summary>
        /// If this causes problems, we will need to speed up the directional onload, it's just loading into cache collections for later use
        /// And it really doesn't have to load all on startup, but just in time, at least we are grabbing reference to singleton collections
        /// </summary>
        public static void Initialize()
        {
            #region Base Pattern Path Definitions
            // Initialize may run only once between Destroy calls, because the Add calls below
            // throw on a key that is already present. Incoming and outgoing are travel headings,
            // so this curve runs left edge to right edge heading East.
            var ewPathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: LeftMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: RightMiddle), 
                incoming: DirectionType.East, outgoing: DirectionType.East
            );

            // Top edge to bottom edge, heading South throughout.
            var snPathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: TopMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: BottomMiddle),
                incoming: DirectionType.South, outgoing: DirectionType.South
                );

            // Enters at the bottom edge heading North, leaves at the right edge heading East.
            var esPathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: BottomMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: RightMiddle),
                incoming: DirectionType.North, outgoing: DirectionType.East
            );

            // Enters at the bottom edge heading North, leaves at the left edge heading West.
            var wsPathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: BottomMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: LeftMiddle),
                incoming: DirectionType.North, outgoing: DirectionType.West
            );

            // Enters at the left edge heading East, leaves at the top edge heading North.
            var nwPathCurve = new DirectionalPathCurve(
               controlPoints: new ControlPoints(
                    whereTheLineIsSrc:LeftMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: TopMiddle),
               incoming: DirectionType.East, outgoing: DirectionType.North
            );

            // Enters at the right edge heading West, leaves at the top edge heading North.
            var nePathCurve = new DirectionalPathCurve(
               controlPoints: new ControlPoints(
                    whereTheLineIsSrc: RightMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: TopMiddle),
               incoming: DirectionType.West, outgoing: DirectionType.North
           );


            // Same points and headings as ewPathCurve, but a separate instance used only by the
            // dead-end entries.
            var ew2PathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                        whereTheLineIsSrc: LeftMiddle,
                        whereTheCurveShouldStartPull: MiddleMiddle,
                        whereTheLineIsDest: RightMiddle),
                incoming: DirectionType.East, outgoing: DirectionType.East
            );

            // The dead-end curves cover each straight heading explicitly, including West and
            // North, which the base curves only reach through inversion.
            var we2PathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: RightMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: LeftMiddle),
                incoming: DirectionType.West, outgoing: DirectionType.West
            );

            var ns2PathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: BottomMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: TopMiddle),
                incoming: DirectionType.North, outgoing: DirectionType.North
            );

            var sn2PathCurve = new DirectionalPathCurve(
                controlPoints: new ControlPoints(
                    whereTheLineIsSrc: TopMiddle,
                    whereTheCurveShouldStartPull: MiddleMiddle,
                    whereTheLineIsDest: BottomMiddle),
                incoming: DirectionType.South, outgoing: DirectionType.South
            );
            #endregion

            #region InfDirType to Path Curves Setup
            // This dictionary's key relates to the direction type of incoming and outgoing, while the List<> are the class wrappings for
            // How to actually draw the path based on the cityTIle at that mapPosition and it's incoming/outgoing direction
            // If this causes issues with the speed of loading, we can cache in memory the results if we know we're going to use a item multiple times,
            // otherwise just queue for getting it from collection, instead of computing the lines with control points etc all over again

            // East Straight
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.StraightWE, new List<DirectionalPathCurve> { ewPathCurve }); 
            // South Straight
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.StraightNS, new List<DirectionalPathCurve> { snPathCurve });
            // CornerES
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.CornerES, new List<DirectionalPathCurve> { esPathCurve }); 
            // CornerNE
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.CornerNE, new List<DirectionalPathCurve> { nePathCurve });
            // CornerSW
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.CornerSW, new List<DirectionalPathCurve> { wsPathCurve });
            // CornerWN
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.CornerWN, new List<DirectionalPathCurve> { nwPathCurve });

            // TIntersectionESW
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.TIntersectionESW, new List<DirectionalPathCurve> { 
                esPathCurve, wsPathCurve,
                ewPathCurve // Straight line
            });

            // TIntersectionNES
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.TIntersectionNES, new List<DirectionalPathCurve>
            {
                nePathCurve, esPathCurve,
                snPathCurve // Straight line
            });
            // TIntersectionSWN
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.TIntersectionSWN, new List<DirectionalPathCurve>
            {
                wsPathCurve, nwPathCurve,
                snPathCurve // straight line 
            }); 
            // TIntersectionWNE
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.TIntersectionWNE, new List<DirectionalPathCurve>
            {
                nePathCurve, nwPathCurve,
                ewPathCurve // straight line
            });

            // Four way intersection
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.FourwayIntersection, new List<DirectionalPathCurve>
            {
                ewPathCurve, snPathCurve,
                wsPathCurve, esPathCurve,
                nwPathCurve, nePathCurve
            });

            // Size Scale Merges
            // Road
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.SmallToBigLaneMergeWE, new List<DirectionalPathCurve> { ewPathCurve });
            // Only the eastward straight is stored; westward travel is served by the backwards
            // match in GetPositions.
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.BigToSmallLaneMergeWE, new List<DirectionalPathCurve> { ewPathCurve });
            // Rail Crossing
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.RailCrossingWE, new List<DirectionalPathCurve>
            {
                ewPathCurve, snPathCurve,
                wsPathCurve, esPathCurve,
                nwPathCurve, nePathCurve
            });
            // Both rail crossings reuse the same six curves as the four-way intersection.
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.RailCrossingNS, new List<DirectionalPathCurve>
            {
                ewPathCurve, snPathCurve,
                wsPathCurve, esPathCurve,
                nwPathCurve, nePathCurve
            });

            // Road
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.SmallToBigLaneMergeNS, new List<DirectionalPathCurve> { snPathCurve });
            // Only the southward straight is stored; northward travel comes from inversion.
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.BigToSmallLaneMergeNS, new List<DirectionalPathCurve> { snPathCurve });

            // DeadEnd Tiles
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.DeadendE, new List<DirectionalPathCurve>{ ew2PathCurve });
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.DeadendW, new List<DirectionalPathCurve> { we2PathCurve });
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.DeadendN, new List<DirectionalPathCurve> { ns2PathCurve });
            infDirTypeToPathCurves.Add(InfrastructureConnectionType.DeadendS, new List<DirectionalPathCurve> { sn2PathCurve });
            #endregion
        }

        /// <summary>
        /// Clearing the dictionary allows Initialize to be called again without duplicate-key
        /// failures.
        /// </summary>
        public static void Destroy()
        {
            infDirTypeToPathCurves.Clear();
        }

        /// <summary>
        /// Given the InfType and the incoming/outgoing directions (used for identifying who is table and type), we get back PathCurve
        /// This path curve is used to get the points for road/rail rendering to show how the lines are connected
        /// </summary>
        public static List<Vector3> GetPositions(InfrastructureConnectionType type, DirectionType incoming, DirectionType outgoing, Vector3 worldOffset, Vector3 sideOffset)
        {
            // Curves are checked in list order and the first forward or backwards match wins.
            if (infDirTypeToPathCurves.TryGetValue(type, out var curves))
            {
                foreach (var curve in curves)
                {
                    // Example: on CornerES, incoming North and outgoing East matches esPathCurve
                    // directly.
                    if (curve.Incoming == incoming && curve.Outgoing == outgoing)
                    {
                        return PathCurve.Translate(curve.Samples, worldOffset, sideOffset);
                    }

                    // Also Handle Backwards
                    if (curve.Incoming.IsOpposite(outgoing) && curve.Outgoing.IsOpposite(incoming))
                    {
                        return PathCurve.Invert(curve.Samples, worldOffset, sideOffset);
                    }
                }
            }

            // Also reached when the type is present but no curve matches the directions, and in
            // both cases null is returned.
            Evrivik.Core.Debugging.DebugTools.LogError($"{type} is not in Repository");
            
            return null;
        }

        /// <summary>
        /// Similar to get positions, with an identical way of finding resulting curve, this function just returns the start location of the curve
        /// 
        /// Generally, this function is used for square dead-end connections, and/or outward facing (not Inward bending curve) road/rail connections
        /// </summary>
        public static Vector3 GetStartPosition(InfrastructureConnectionType type, DirectionType incoming, Vector3 worldOffset, Vector3 sideOffset)
        {
            // Only the incoming heading is compared, so on multi-curve tiles list order decides.
            // For example, FourwayIntersection with incoming East returns ewPathCurve's start,
            // because it is listed before nwPathCurve.
            if (infDirTypeToPathCurves.TryGetValue(type, out var curves))
            {
                foreach (var curve in curves)
                {
                    if (curve.Incoming == incoming)
                    {
                        return PathCurve.Translate(curve.Samples, worldOffset, sideOffset)[0];
                    }

                    // Also Handle Backwards
                    if (curve.Outgoing.IsOpposite(incoming))
                    {
                        return PathCurve.Invert(curve.Samples, worldOffset, sideOffset)[0];
                    }
                }
            }

            Evrivik.Core.Debugging.DebugTools.LogError($"{type} is not in Repository");

            // Return a Default Start
            return Vector3.zero;
        }
    }
}
