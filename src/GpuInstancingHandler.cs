using UnityEngine;

/// <summary>
/// Draws all matrices with submesh 0 of the prefab's shared mesh and material in one instanced call
/// per Render, so Render has to run every frame.
/// </summary>
public class GpuInstancingHandler
{
    private Material material;
    private Mesh mesh;
    private Matrix4x4[] mats;

    public GpuInstancingHandler(GameObject prefab)
    {
        mesh = prefab.GetComponent<MeshFilter>().sharedMesh;
        material = prefab.GetComponent<MeshRenderer>().sharedMaterial;
    }

    /// <summary>
    /// The array is kept by reference, so later writes to it show up at the next Render.
    /// </summary>
    public void SetMats(Matrix4x4[] mats)
    {
        this.mats = mats;
    }

    public void Render()
    {
        if (mats == null || mats.Length == 0) return;

        Graphics.DrawMeshInstanced(mesh,0,material,mats);
    }
}
