/*
 * Moves a vehicle's transform along a path of segments, each a list of positions, which
 * PathBuilder builds from nodes chosen by FindPath. Each Update first advances the position and
 * segment indices once the vehicle is within CLOSE_ENOUGH_DISTANCE of its target, then steps
 * toward the current target. Finishing a segment moves CurrentAddress to that segment's
 * destination node, and finishing the last segment requests a new path. A new path shorter than 10
 * units raises OnInvalidPath.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.PauseSystem;
using Evrivik.Core.Singleton;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class CityVehicleMovementController
    {
        public const float MAX_SPEED = 7f;
        public const float CLOSE_ENOUGH_DISTANCE = 0.25f;

        /// <summary>
        /// Indices into CurrentPath.Segments and into that segment's Positions; both reset to 0
        /// whenever a path is built.
        /// </summary>
        private int currentPathSegmentIndex;
        private int currentPositionIndex;

        public CityVehicleMovementController(Transform transform)
        {
            CurrentPath = new PathResult();
            // Unity's integer Random.Range excludes its maximum, so each preference falls between
            // 0 and one below the enum's Count value.
            this.LanePreferences = new LanePreferences
            {
                ThreeLanePreference = (ThreeLanePreference)UnityEngine.Random.Range(
                    0,
                    Convert.ToInt32(ThreeLanePreference.Count)),
                TwoLanePreference = (TwoLanePreference)UnityEngine.Random.Range(
                    0,
                    Convert.ToInt32(TwoLanePreference.Count))
            };
            this.VehicleTransform = transform;
        }

        public LanePreferences LanePreferences { get; set; }

        public PathAddress CurrentAddress { get; set; }

        public Transform VehicleTransform { get; set; }

        public PathResult CurrentPath { get; private set; }

        public virtual PathNetwork PathNetwork
        {
            get { return City.Instance.PathManager.RoadNetwork; }
        }

        public Action OnInvalidPath { get; set; }

        public void InitializeMovement(Vector3 startPosition, PathAddress startAddress)
        {
            this.CurrentAddress = startAddress;

            this.VehicleTransform.position = startPosition;

            SetDestination();
        }

        public void Update(float deltaTime)
        {
            if (CurrentPath.Segments.Count <= 0)
            {
                return;
            }

            // Indices update before movement, so the vehicle heads for the next point in the same
            // frame the previous one is reached.
            UpdatePath();
            UpdateTransform(deltaTime);
        }

        /// <summary>
        /// Measures from the current position through every segment's positions, including ones
        /// already passed, and needs strictly more than 10 units.
        /// </summary>
        public bool HasValidPath()
        {
            float maxlength = 10f;
            float pathLength = CalculatePathLength(this.CurrentPath, this.VehicleTransform.position);
            return pathLength > maxlength;
        }

        private void UpdatePath()
        {
            UpdatePosition();
            UpdateSegments();
        }

        private void UpdateSegments()
        {
            // Check if at the end of all the segment positions
            if (this.currentPositionIndex < this.CurrentPath.Segments[this.currentPathSegmentIndex].Positions.Count)
            {
                return;
            }

            // Runs before the index moves on, so the address takes the destination of the segment
            // just finished.
            UpdateCurrentAddress();

            this.currentPathSegmentIndex++;
            this.currentPositionIndex = 0;

            // every time we switch to a new path segment, check to see if we're approaching a u-turn
            // if we are, immediately set the lane preference to flip on the node
            if (this.currentPathSegmentIndex > 1 &&
                this.currentPathSegmentIndex < this.CurrentPath.Segments.Count)
            {
                // Segment i-2 ends where the vehicle came from and segment i ends where it goes
                // next. For example, destinations B, C, B mean the vehicle turns back at C, so the
                // flip uses current node C and next node B.
                PathNode current = this.CurrentPath.Segments[this.currentPathSegmentIndex - 2].DestinationNode;
                PathNode next = this.CurrentPath.Segments[this.currentPathSegmentIndex].DestinationNode;

                if (current.NodePosition == next.NodePosition)
                {
                    PathBuilder.FlipOnDeadEnd(
                        this.CurrentAddress.SourceNode.NodePosition,
                        next.NodePosition,
                        this.VehicleTransform,
                        this.LanePreferences);
                }
            }

            if (this.currentPathSegmentIndex >= this.CurrentPath.Segments.Count)
            {
                SetDestination();
            }
        }

        private void UpdatePosition()
        {
            if (!HasArrivedAtPosition())
            {
                return;
            }

            this.currentPositionIndex++;
        }

        /// <summary>
        /// A segment with no positions counts as reached, so it is left in the same update.
        /// </summary>
        private bool HasArrivedAtPosition()
        {
            if (this.CurrentPath.Segments[this.currentPathSegmentIndex].Positions.Count <= 0)
            {
                return true;
            }

            return Vector3.Distance(
                this.CurrentPath.Segments[this.currentPathSegmentIndex].Positions[this.currentPositionIndex],
                    this.VehicleTransform.position) < CityVehicleMovementController.CLOSE_ENOUGH_DISTANCE;
        }

        /// <summary>
        /// From the second segment on, Link becomes the network link between the finished node and
        /// the previous segment's destination; after the first segment it keeps its old value.
        /// </summary>
        private void UpdateCurrentAddress()
        {
            this.CurrentAddress.SourceNode = this.CurrentPath.Segments[this.currentPathSegmentIndex].DestinationNode;
            if (currentPathSegmentIndex > 0)
            {
                this.CurrentAddress.Link = this.PathNetwork.GetLink(
                    this.CurrentPath.Segments[this.currentPathSegmentIndex].DestinationNode,
                    this.CurrentPath.Segments[this.currentPathSegmentIndex - 1].DestinationNode);
            }
        }

        protected virtual List<PathNode> FindPath()
        {
            return PathFinder.GenerateRandomPath(this.PathNetwork, this.CurrentAddress.SourceNode);
        }

        /// <summary>
        /// A null path leaves the reset path in place and skips the length check.
        /// </summary>
        protected void SetDestination()
        {
            this.CurrentPath.Reset();
            this.currentPathSegmentIndex = 0;
            this.currentPositionIndex = 0;

            List<PathNode> path = FindPath();

            if (path == null)
            {
                return;
            }

            PathBuilder.PathBuilderRequest builderRequest = new PathBuilder.PathBuilderRequest
            {
                CurrentPosition = this.VehicleTransform.position,
                LanePreferences = this.LanePreferences,
                Network = this.PathNetwork,
                Nodes = path,
                StartingLink = this.CurrentAddress.Link,
                VehicleTransform = this.VehicleTransform
            };

            // The start position and current link make the new path continue from where the
            // vehicle stands.
            this.CurrentPath = PathBuilder.BuildPath(builderRequest);
            //check if path is within a range
            float maxlength = 10f;
            float pathLength = CalculatePathLength(this.CurrentPath, this.VehicleTransform.position);
            if (pathLength < maxlength)
            {
                OnInvalidPath?.Invoke();
            }
        }

        /// <summary>
        /// Polyline length from startPosition through each segment's positions in order. For
        /// example, a start of (0,0,0) followed by points (3,0,0) and (3,4,0) gives 3 + 4 = 7,
        /// which is below 10.
        /// </summary>
        private float CalculatePathLength(PathResult currentPath, Vector3 startPosition)
        {
            var positions = new List<Vector3>
            {
                startPosition
            };

            foreach (var pathSegment in currentPath.Segments)
            {
                positions.AddRange(pathSegment.Positions);
            }

            float totalDistance = 0f;
            for (int i = 0; i < positions.Count - 1; i++)
            {
                float distance = Vector3.Distance(positions[i], positions[i + 1]);
                totalDistance += distance;
            }

            return totalDistance;
        }

        private void UpdateTransform(float deltaTime)
        {
            if (PauseSystem.IsPaused || this.currentPathSegmentIndex >= this.CurrentPath.Segments.Count ||
                this.currentPositionIndex >= this.CurrentPath.Segments[this.currentPathSegmentIndex].Positions.Count)
            {
                return;
            }

            Vector3 currentPositon = this.CurrentPath.Segments[this.currentPathSegmentIndex].Positions[this.currentPositionIndex];
            Vector3 direction = Vector3.Normalize(currentPositon - this.VehicleTransform.position);
            // At deltaTime 0.02 the step is 7 × 0.02 = 0.14, narrower than the 0.5-wide circle
            // that CLOSE_ENOUGH_DISTANCE draws around the target, so one step can't jump across
            // it.
            this.VehicleTransform.position += direction * CityVehicleMovementController.MAX_SPEED * deltaTime;
            this.VehicleTransform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }
}
