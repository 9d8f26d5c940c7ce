/*
 * Plots a series of heights as a graph into a RenderTexture shown by a UI RawImage, using a
 * compute shader. The constructor allocates one float buffer of 8192 entries, looks up the CSMain
 * and CSClear kernels and creates the texture. Plot uploads the heights and dispatches CSMain, and
 * Clear dispatches CSClear on the same texture. Plot needs the buffer, so Dispose comes last.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class Ploter
{
    private const int MAX_BUFFER_SIZE = 8*1024;
    private readonly ComputeShader computeShader;
    private ComputeBuffer buffer;
    int kernel_CSMain;
    int kernel_CSClear;
    RenderTexture texture;

    public Ploter(ComputeShader computeShader, int textureWith, int textureHeight, RawImage rawImage)
    {
        this.computeShader = computeShader;
        buffer = new ComputeBuffer(MAX_BUFFER_SIZE,Marshal.SizeOf(typeof(float)));
        
        kernel_CSMain = computeShader.FindKernel("CSMain");
        kernel_CSClear = computeShader.FindKernel("CSClear");
        texture = new RenderTexture(textureWith, textureHeight, 24);
        // Random write has to be enabled before Create for compute kernels to write into the
        // texture.
        texture.enableRandomWrite = true;
        texture.Create();
        rawImage.texture = texture;
        // Set on the shader object, these values are shared by both kernels and by anything else
        // using the same ComputeShader.
        computeShader.SetInt("TexWidth", texture.width);
        computeShader.SetInt("TexHeight", texture.height);
    }

    public void Dispose()
    {
        if (buffer != null)
        {
            buffer.Release();
            buffer = null;
        }
    }

    public void Plot(int maxPointsCount, float[] heights, Color col, float minHeight, float maxHeight)
    {
        if(MAX_BUFFER_SIZE < maxPointsCount) throw  new Exception("maxPointsCount zu gross");
        if (heights.Length > maxPointsCount) throw new Exception("zu viele punkte");
        
        buffer.SetData(heights);
        computeShader.SetBuffer(kernel_CSMain, "Heights", buffer);
        computeShader.SetTexture(kernel_CSMain, "Result", texture);
        computeShader.SetInt("MaxPointsCount", maxPointsCount);
        computeShader.SetInt("PointsCount", heights.Length);
        computeShader.SetFloat("MinHeight", minHeight);
        computeShader.SetFloat("MaxHeight", maxHeight);
        computeShader.SetVector("GraphColor", col);
        // Group counts use integer division, e.g. a 100×64 texture gives 12×8 groups.
        computeShader.Dispatch(kernel_CSMain, texture.width / 8, texture.height / 8, 1);
    }

    public void Clear()
    {
        computeShader.SetTexture(kernel_CSClear, "Result", texture);
        computeShader.Dispatch(kernel_CSClear, texture.width / 8, texture.height / 8, 1);
    }
}
