/*
 * Decides whether a configurable neighbour pattern fits a city tile and, if it does, rewrites the
 * tile's connections. InfrastructureRuleData holds the west, north, east and south types to match
 * and to become, plus one final connection type per rotation. InfrastructureRuleFactory wraps
 * every loaded data entry in an InfrastructureRule. A caller asks IsActive, which tries the match
 * pattern in successive rotations and remembers the rotation that fitted, then calls Execute,
 * which applies the become pattern and connection type for that same rotation.
 * HasAlreadyBeenApplied checks whether a tile already shows the result for a given rotation.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure.Rules
{
    public class InfrastructureRule : IRule
    {
        public InfrastructureRule(InfrastructureRuleData data)
        {
            Data = data;
        }

        /// <summary>
        /// Rotation count found by the last IsActive call, which resets it to 0 at its start.
        /// Execute reads it, so IsActive must run on the same tile first, or Execute uses the
        /// rotation found for whichever tile was checked last.
        /// </summary>
        public int NumberOfRotations { get; private set; }

        public InfrastructureRuleData Data { get; private set; }

        /// <summary>
        /// Check to see if this Rule should Activate
        /// </summary>
        public bool IsActive(CityTile tileToCheck)
        {
            NumberOfRotations = 0;
            // Every pattern list in this class is ordered west, north, east, south, and indices 0
            // to 3 are read as those directions.
            List<InfrastructureType> patternToMatch = new List<InfrastructureType>
            {
                Data.westInfrastructureToMatch,
                Data.northInfrastructureToMatch,
                Data.eastInfrastructureToMatch,
                Data.southInfrastructureToMatch
            };

            // The loop makes one attempt per entry in finalConnectionTypes. For example, with four
            // entries and a fit on the third attempt, NumberOfRotations becomes 2. An empty array
            // tries nothing and returns false. Rotation happens here whether or not shouldRotate
            // is set.
            for (int i = 0; i < Data.finalConnectionTypes.Length; i++)
            {
                if (ShouldActivate(tileToCheck, patternToMatch))
                {
                    NumberOfRotations = i;
                    return true;
                }

                // Each step rotates the already rotated pattern by one more step, so attempt i has
                // been rotated i times in total.
                patternToMatch = InfrastructureUtil.RotatePattern(
                    patternToMatch[0], 
                    patternToMatch[1], 
                    patternToMatch[2], 
                    patternToMatch[3], 
                    1);
            }
            
            return false;
        }

        /// <summary>
        /// Applies the rule to the Tile
        /// </summary>
        public void Execute(CityTile tileToApplyTo)
        {
            List<InfrastructureType> patternToBecome = new List<InfrastructureType>
            {
                Data.westInfrastructureToBecome,
                Data.northInfrastructureToBecome,
                Data.eastInfrastructureToBecome,
                Data.southInfrastructureToBecome
            };

            // Without shouldRotate the become pattern is used as authored, though the connection
            // type below is still picked by NumberOfRotations.
            if (Data.shouldRotate)
            {
                patternToBecome = InfrastructureUtil.RotatePattern(
                    Data.westInfrastructureToBecome,
                    Data.northInfrastructureToBecome,
                    Data.eastInfrastructureToBecome,
                    Data.southInfrastructureToBecome,
                    NumberOfRotations);
            }

            // The connection type is set before the four neighbour connections, using the entry
            // for the stored rotation count.
            tileToApplyTo.SetInfrastructureConnectionType(Data.finalConnectionTypes[NumberOfRotations]);
            tileToApplyTo.ConnectWithNeighbour(
                tileToApplyTo.GetNeighbour(DirectionType.West),
                patternToBecome[0]);
            tileToApplyTo.ConnectWithNeighbour(
                tileToApplyTo.GetNeighbour(DirectionType.North),
                patternToBecome[1]);
            tileToApplyTo.ConnectWithNeighbour(
                tileToApplyTo.GetNeighbour(DirectionType.East),
                patternToBecome[2]);
            tileToApplyTo.ConnectWithNeighbour(
                tileToApplyTo.GetNeighbour(DirectionType.South),
                patternToBecome[3]);
        }

        /// <summary>
        /// Rotates the become pattern by rotationsMade regardless of shouldRotate. The result is
        /// true only when both the neighbour types and the connection type at that index match.
        /// rotationsMade must be a valid index into finalConnectionTypes, or the lookup throws.
        /// </summary>
        public bool HasAlreadyBeenApplied(CityTile tileToCheck, int rotationsMade)
        {
            List<InfrastructureType> patternToBecome = new List<InfrastructureType>
            {
                Data.westInfrastructureToBecome,
                Data.northInfrastructureToBecome,
                Data.eastInfrastructureToBecome,
                Data.southInfrastructureToBecome
            };
            
            patternToBecome = InfrastructureUtil.RotatePattern(
                Data.westInfrastructureToBecome, 
                Data.northInfrastructureToBecome, 
                Data.eastInfrastructureToBecome, 
                Data.southInfrastructureToBecome, 
                rotationsMade);

            InfrastructureConnectionType connectionToCheck = Data.finalConnectionTypes[rotationsMade];
            return DoInfrastructurePatternsMatch(tileToCheck, patternToBecome) && tileToCheck.InfrastructureConnectionType == connectionToCheck;
        }

        private bool ShouldActivate(CityTile tileToCheck, List<InfrastructureType> patternToMatch)
        {
            return DoInfrastructurePatternsMatch(tileToCheck, patternToMatch);
        }

        /// <summary>
        /// Checks the four directions in list order and returns false at the first mismatch.
        /// </summary>
        private bool DoInfrastructurePatternsMatch(CityTile tileToCheck, List<InfrastructureType> patternToMatch)
        {
            if (AreSameInfrastructure(
                tileToCheck.GetInfrastructureTypeInDirection(DirectionType.West),
                patternToMatch[0]) == false)
                return false;

            if (AreSameInfrastructure(
                tileToCheck.GetInfrastructureTypeInDirection(DirectionType.North),
                patternToMatch[1]) == false)
                return false;

            if (AreSameInfrastructure(
                tileToCheck.GetInfrastructureTypeInDirection(DirectionType.East),
                patternToMatch[2]) == false)
                return false;

            if (AreSameInfrastructure(
                tileToCheck.GetInfrastructureTypeInDirection(DirectionType.South),
                patternToMatch[3]) == false)
                return false;
            return true;
        }

        private bool AreSameInfrastructure(InfrastructureType firstType, InfrastructureType secondType)
        {
            // Two types match if they are equal or if both report IsGround, so different ground
            // kinds count as the same. A ground type never matches a non-ground one.
            return firstType == secondType || firstType.IsGround() && secondType.IsGround();
        }
    }

    /// <summary>
    /// Marked serializable so rule entries can be edited in the Unity inspector. The Header and
    /// Tooltip attributes only affect how the fields are shown there.
    /// </summary>
    [System.Serializable]
    public class InfrastructureRuleData
    {
        [SerializeField] private string name;
        
        [Header("Infrastructure Pattern to Match")]
        [SerializeField, Tooltip("West Infrastructure Type To Match")]
        public InfrastructureType westInfrastructureToMatch;

        [SerializeField, Tooltip("North Infrastructure Type To Match")]
        public InfrastructureType northInfrastructureToMatch;
        
        [SerializeField, Tooltip("East Infrastructure Type To Match")]
        public InfrastructureType eastInfrastructureToMatch;
        
        [SerializeField, Tooltip("South Infrastructure Type To Match")]
        public InfrastructureType southInfrastructureToMatch;
        
        [Header("Infrastructure Pattern that will be Applied")]
        [SerializeField, Tooltip("West Infrastructure Type That Tile will have after rule is applied")]
        public InfrastructureType westInfrastructureToBecome;

        [SerializeField, Tooltip("North Infrastructure Type That Tile will have after rule is applied")]
        public InfrastructureType northInfrastructureToBecome;
        
        [SerializeField, Tooltip("East Infrastructure Type That Tile will have after rule is applied")]
        public InfrastructureType eastInfrastructureToBecome;
        
        [SerializeField, Tooltip("South Infrastructure Type That Tile will have after rule is applied")]
        public InfrastructureType southInfrastructureToBecome;

        /// <summary>
        /// The length sets how many orientations IsActive tries, and entry i is the connection type
        /// used after i rotations.
        /// </summary>
        [SerializeField, Tooltip("A List of What Tile's Connection Type will be based off each possible rotation")]
        public InfrastructureConnectionType[] finalConnectionTypes;        
        
        [SerializeField, Tooltip("If enabled then the rule will try to rotate the pattern to match against to see if there is match in a different direction")]
        public bool shouldRotate;
    }

    /// <summary>
    /// The Factory Responsible for Creating Rule Instances that will be used in the game
    /// </summary>
    public static class InfrastructureRuleFactory
    {
        public static List<IRule> InitializeRuleDatabase()
        {
            List<IRule> tempList = new List<IRule>();
            // Copies the database's rule list, then wraps each entry in its own rule in the same
            // order, so each rule keeps separate rotation state.
            List<InfrastructureRuleData> loadedRules = new List<InfrastructureRuleData>(InfrastructureRuleDatabase.LoadedDatabase.Rules);
            
            foreach (var rule in loadedRules)
            {
                tempList.Add(new InfrastructureRule(rule));
            }

            return tempList;
        }
    }
}
