/*
 * Shows one city tile as a pooled mesh. It picks a material from CityTileUVManager, turns the mesh
 * to the pattern's orientation and writes the pattern's UV index and heatmap tint into a
 * MaterialPropertyBlock. SetCityTiler must run before ApplyPathUV or ApplyGroundPathUV, because
 * both read the manager. Awake must run before any of them, because it creates the property block
 * and finds the renderer. The pool calls Init, OnAllocate and OnDeallocate, and Recycle hands the
 * object back to the pool that Init stored.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem {
    public class TileRenderer : MonoBehaviour, UPool.IPoolable {
        private const string TILE_SHADER_MAINTEX = "_MainTex_ST";
        private const string TILE_SHADER_HEATMAP_COLOR = "_HeatmapColor";
        private const string TILE_SHADER_HEATMAP_TOGGLE = "_HeatmapToggle";
        private CityTileUVManager cityTileUVManager;
        private MaterialPropertyBlock matPropertyBlock;
        [SerializeField] private MeshFilter meshFilter;
        private RotationAngle orientation;
        private TileTypeForPathProp tileTypeForPathProp;
        private MeshRenderer meshRenderer;
        private UPool.AbstractPool owner;
        /// <summary>
        /// Last pattern passed to SetupUV, which compares its infrastructureId so the property
        /// block is only rewritten when the tile kind changes; it starts as the type's default
        /// value.
        /// </summary>
        private UVTilePattern prevPattern;
        /// <summary>
        /// Kept so OnDeallocate can skip the property block write when the tile was never tinted or
        /// is already white.
        /// </summary>
        private Color tintedColor;

        /// <summary>
        /// When generating city on start, tiles are almost constantly changing
        /// and infrastructure data for tiling is generated outside of the map bounds aswell,
        /// the "isLocked" handles if the tile should be updated or not
        /// </summary>
        public bool IsLocked { get; set; }

        private bool isValid;
        private bool touchHasMoved;

        public TileTypeForPathProp TileTypeForPathProp => tileTypeForPathProp;
        public RotationAngle Orientation => orientation;

        /// <summary>
        /// The manager can be set only once: a later call leaves the first manager in place and
        /// returns false, so a reused pooled renderer keeps its original manager even though
        /// AddTile calls this on every acquire.
        /// </summary>
        public bool SetCityTiler(CityTileUVManager cityTileUVManager) {
            if (this.cityTileUVManager != null) {
                return false;
            }

            this.cityTileUVManager = cityTileUVManager;
            return true;
        }

        /// <summary>
        /// A None composite hides the tile and returns before any UV or material work; every other
        /// composite shows it with the available material and the pattern for that composite and
        /// connection.
        /// </summary>
        public void ApplyPathUV(InfrastructureCompositeType compositeType, InfrastructureConnectionType connection) {
            if (compositeType == InfrastructureCompositeType.None) {
                isValid = false;
                meshRenderer.enabled = false;
                return;
            }

            isValid = true;
            meshRenderer.enabled = true;
            meshRenderer.sharedMaterial = cityTileUVManager.AvailableMaterial;
            SetupUV(cityTileUVManager.GetUVTilePattern(compositeType, connection));
        }

        /// <summary>
        /// Unlike ApplyPathUV, the renderer is always shown here: Invalid ground gets the locked
        /// material and everything else the available one, and a pattern is still looked up for
        /// every type, Invalid included.
        /// </summary>
        public void ApplyGroundPathUV(GroundType type) {
            isValid = type != GroundType.Invalid;
            meshRenderer.enabled = true;
          
            meshRenderer.sharedMaterial = isValid ? cityTileUVManager.AvailableMaterial : cityTileUVManager.LockedMaterial;
                
            SetupUV(cityTileUVManager.GetUVGroundTilePattern(type));
        }

        /// <summary>
        /// The existing block is read first so that the UV index float set by SetupUV survives;
        /// white with strength 0 is the reset value OnDeallocate uses.
        /// </summary>
        public void Tint(Color color, float strength) {
            tintedColor = color;
            meshRenderer.GetPropertyBlock(matPropertyBlock);
            matPropertyBlock.SetColor(TILE_SHADER_HEATMAP_COLOR, color);
            matPropertyBlock.SetFloat(TILE_SHADER_HEATMAP_TOGGLE, strength);
            meshRenderer.SetPropertyBlock(matPropertyBlock);
        }

        private void Awake() {
            matPropertyBlock = new MaterialPropertyBlock();

            // The renderer is taken from the meshFilter's GameObject, which is the object SetupUV
            // rotates.
            meshRenderer = meshFilter.GetComponent<MeshRenderer>();
            orientation = RotationAngle.Rotated_0;
            tileTypeForPathProp = TileTypeForPathProp.None;
            tintedColor = Color.white;
        }

        public void Init(UPool.AbstractPool owner) {
            this.owner = owner;
        }

        public void OnAllocate() {
            // Enable when allocated or generated
            meshRenderer.enabled = true;
        }

        /// <summary>
        /// Resets the tint only when one is set, so a recycled renderer does not carry a heatmap
        /// colour onto the next tile it shows.
        /// </summary>
        public void OnDeallocate() {
            if (tintedColor != Color.white) {
                Tint(Color.white, 0.0f);
            }

            // Disable when out of use, reset any necessary components
            meshRenderer.enabled = false;
        }

        public void Destroy() {
            Destroy(gameObject);
        }

        /// <summary>
        /// Needs Init to have stored the owning pool first.
        /// </summary>
        public void Recycle() {
            owner.Recycle(this);
        }

        /// <summary>
        /// The rotation is reset to identity before turning about the Y axis, so angles do not pile
        /// up when a pooled renderer is reused with another orientation.
        /// </summary>
        private void SetupUV(UVTilePattern pattern) {
            orientation = pattern.orientation;
            meshFilter.transform.rotation = Quaternion.identity;
            var euler = GameUtils.GetEulerAngle(orientation);
            if (euler != 0) {
                meshFilter.transform.Rotate(Vector3.up, GameUtils.GetEulerAngle(orientation));
            }

            // Same infrastructureId as the last pattern means the shader index is already correct,
            // so the block is left alone.
            if (prevPattern.infrastructureId != pattern.infrastructureId) {
                meshRenderer.GetPropertyBlock(matPropertyBlock);
                matPropertyBlock.SetFloat(cityTileUVManager.InfrastructureToUVIndex.IndexName, cityTileUVManager.InfrastructureToUVIndex.GetIndexForInfrastructureTileId(pattern.infrastructureId));
                meshRenderer.SetPropertyBlock(matPropertyBlock);   
            }

            prevPattern = pattern;
        }
    }
}
