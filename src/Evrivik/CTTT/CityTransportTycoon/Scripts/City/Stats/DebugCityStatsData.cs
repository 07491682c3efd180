/*
 * Holds debug figures for the city. Frame rate and memory use are set from outside, and the mesh
 * counts are filled in by CalculateRenderingStats. That method adds up the triangles and vertices
 * of every MeshFilter that has a shared mesh. It adds to the camera counts and the draw-call count
 * only when the object's Renderer is visible.
 */
using System;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats
{
    [Serializable]
    public class DebugCityStatsData
    {
        public float FPS { get; set; }
        public long MemoryUsage { get; set; }
        public long MemoryUsageReserved { get; set; }
        public long MonoMemoryUsage { get; set; }
        public long MonoMemoryUsageReserved { get; set; }
        public int WorldTris { get; private set; }
        public int WorldVerts { get; private set; }
        public int CameraTris { get; private set; }
        public int CameraVerts { get; private set; }
        public int DrawCalls { get; private set; }

        public void CalculateRenderingStats()
        {
            // The counts are zeroed first because each call sums them again from scratch instead
            // of adding to the last result.
            WorldTris = WorldVerts = CameraTris = CameraVerts = DrawCalls = 0;
            foreach (MeshFilter meshFilter in UnityEngine.Object.FindObjectsOfType<MeshFilter>())
            {
                Mesh mesh = meshFilter.sharedMesh;
                if (mesh == null)
                {
                    continue;
                }
                // The triangles array holds three indices per triangle, so a mesh with 36 indices
                // counts as 12 triangles.
                int tris = mesh.triangles.Length / 3;
                WorldTris += tris;
                WorldVerts += mesh.vertexCount;
                Renderer renderer = meshFilter.GetComponent<Renderer>();
                if (renderer != null && renderer.isVisible)
                {
                    CameraTris += tris;
                    CameraVerts += mesh.vertexCount;
                    // Counts one per visible mesh renderer.
                    DrawCalls++;
                }
            }
        }
    }
}
