// Stand-in for Unity's Mesh, MeshFilter, Renderer, MeshRenderer and TrailRenderer, written for this project: not Unity's code.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        // A blank mesh until a scene or prefab sets one.
        public Mesh sharedMesh { get; set; } = new Mesh();
    }

    // One shared material by default. material/materials give this renderer its own copies on
    // first access and keep using them, as Unity does (a clone of the renderer makes its own again).
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = { new Material() };
        private Renderer materialsOwner;

        public Material[] sharedMaterials
        {
            get => (Material[])m_SharedMaterials.Clone();
            set { m_SharedMaterials = (Material[])value.Clone(); materialsOwner = null; }
        }

        public Material sharedMaterial
        {
            get => m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null;
            set
            {
                Material[] all = m_SharedMaterials.Length > 0 ? sharedMaterials : new Material[1];
                all[0] = value;
                sharedMaterials = all;
            }
        }

        public Material material => materials.Length > 0 ? m_SharedMaterials[0] : null;

        public Material[] materials
        {
            get
            {
                if (!ReferenceEquals(materialsOwner, this))
                {
                    var copies = new Material[m_SharedMaterials.Length];
                    for (int i = 0; i < copies.Length; i++)
                        if (m_SharedMaterials[i] != null) copies[i] = new Material(m_SharedMaterials[i]);
                    m_SharedMaterials = copies;
                    materialsOwner = this;
                }
                return (Material[])m_SharedMaterials.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public void Clear() { }
    }
}
