// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer and Cloth: materials and bounds, nothing drawn.

namespace UnityEngine
{
    /// <summary>
    /// Renderers only keep materials and work out bounds from the MeshFilter's mesh; nothing is
    /// drawn, SkinnedMeshRenderer does no skinning, and Cloth's accelerations move nothing.
    /// </summary>
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        [System.NonSerialized] Material _instance;

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set { _materials = (Material[])value.Clone(); _instance = null; }
        }

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                _materials[0] = value;
                _instance = null;
            }
        }

        // The first read makes a copy that belongs to this renderer alone, as Unity does.
        public Material material
        {
            get
            {
                var shared = sharedMaterial;
                if (shared == null || ReferenceEquals(shared, _instance)) return shared;
                sharedMaterial = new Material(shared) { name = shared.name + " (Instance)" };
                return _instance = sharedMaterial;
            }
            set { sharedMaterial = value; _instance = value; }
        }

        // World-space box around the MeshFilter's mesh, or an empty box at the position.
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds, world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
    }
}
