// Stand-in for UnityEngine renderers, MeshFilter and MaterialPropertyBlock: they hold their state; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    public enum LineAlignment
    {
        View = 0,
        TransformZ = 1
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool isEmpty { get { return _values.Count == 0; } }

        public void Clear()
        {
            _values.Clear();
        }

        public void SetColor(string name, Color value) { _values[name] = value; }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public void SetInt(string name, int value) { _values[name] = (float)value; }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }
        public void SetTexture(string name, Texture value) { _values[name] = value; }

        public Color GetColor(string name) { return _values.TryGetValue(name, out object v) && v is Color c ? c : new Color(0f, 0f, 0f, 0f); }
        public float GetFloat(string name) { return _values.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public Vector4 GetVector(string name) { return _values.TryGetValue(name, out object v) && v is Vector4 f ? f : Vector4.zero; }
        public Texture GetTexture(string name) { return _values.TryGetValue(name, out object v) ? v as Texture : null; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _values.Clear();
            foreach (KeyValuePair<string, object> pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();
        private Material[] _sharedMaterials = new Material[0];
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { _sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value ?? new Material[0]; }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { sharedMaterial = value; _instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    for (int i = 0; i < _sharedMaterials.Length; i++)
                    {
                        _sharedMaterials[i] = _sharedMaterials[i] != null ? Instantiate(_sharedMaterials[i]) : null;
                    }
                    _instanced = true;
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set { sharedMaterials = value; _instanced = true; }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _propertyBlock.CopyFrom(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.CopyFrom(_propertyBlock);
        }

        public bool HasPropertyBlock()
        {
            return !_propertyBlock.isEmpty;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }

        public Mesh mesh
        {
            get { return _mesh ?? (_mesh = new Mesh()); }
            set { _mesh = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds { get { return Collider.WorldBounds(transform, Vector3.zero, Vector3.one); } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }

        public override Bounds bounds { get { return Collider.WorldBounds(transform, localBounds.center, localBounds.size); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineAlignment alignment { get; set; }
        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Constant(0f, 1f, 1f);

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, count);
            return count;
        }

        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0)
                {
                    return base.bounds;
                }
                Bounds b = new Bounds(ToWorld(_positions[0]), Vector3.zero);
                foreach (Vector3 p in _positions)
                {
                    b.Encapsulate(ToWorld(p));
                }
                return b;
            }
        }

        private Vector3 ToWorld(Vector3 p)
        {
            return useWorldSpace ? p : transform.TransformPoint(p);
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;

        public void Clear()
        {
        }
    }
}
