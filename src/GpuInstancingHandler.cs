using UnityEngine;

/// <summary>
/// Draws all matrices with submesh 0 of the prefab's shared mesh and material in instanced calls of
/// at most 1023 each per Render, so Render has to run every frame.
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

        for (int i = 0; i < mats.Length; i += 1023)
            Graphics.DrawMeshInstanced(mesh,0,material,mats[i..Mathf.Min(i + 1023, mats.Length)]);
    }
}
