// Stand-in for UnityEngine renderers, MeshFilter and MaterialPropertyBlock: they hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
}

namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) { _values[name] = value; }
        public void SetFloat(string name, float value) { _values[name] = value; }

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

        public bool enabled { get; set; } = true;
        /// <summary>
        /// This is true whenever the renderer is enabled and its object is active. Unity's
        /// isVisible is true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { _sharedMaterials = new[] { value }; }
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
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>
        /// The bounds are always the unit cube under the transform, whatever mesh the MeshFilter
        /// holds. Unity uses the mesh's own bounds.
        /// </summary>
        public override Bounds bounds { get { return Collider.WorldBounds(transform, Vector3.zero, Vector3.one); } }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int numCornerVertices { get; set; }

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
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
}
