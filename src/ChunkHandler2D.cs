/*
 * Tracks which square chunks of a 2D grid lie within viewRange of a moving point and reports
 * changes through two callbacks. Each Update builds a fresh set of in-range chunks, fires activate
 * for chunks missing from the previous set and deactivate for chunks that dropped out, then
 * replaces the set, so callbacks fire only on transitions. DeactivateAllThatAreActive empties the
 * set, so the next Update reactivates everything in range.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkHandler2D
{
    public delegate void OnActivateChunk(Vector2Int chunkIdx);
    public delegate void OnDeactivateChunk(Vector2Int chunkIdx);
    
    private readonly float chunkSize;
    private readonly float viewRange;
    private readonly OnActivateChunk callbackOnActivateChunk;
    private readonly OnDeactivateChunk callbackOnDeactivateChunk;
    
    private System.Collections.Generic.HashSet<Vector2Int> activeChunks = new();
    
    public ChunkHandler2D(float chunkSize, float viewRange, OnActivateChunk callbackOnActivateChunk, OnDeactivateChunk callbackOnDeactivateChunk)
    {
        this.chunkSize = chunkSize;
        this.viewRange = viewRange;
        this.callbackOnActivateChunk = callbackOnActivateChunk;
        this.callbackOnDeactivateChunk = callbackOnDeactivateChunk;
    }
    
    public Vector2 GetChunkPosition_LeftDown(Vector2Int chunkIdx)
    {
        return new Vector2(chunkIdx.x, chunkIdx.y) * chunkSize;
    }
    
    public Vector2 GetChunkPosition_Center(Vector2Int chunkIdx)
    {
        return new Vector2(chunkIdx.x + 0.5f, chunkIdx.y + 0.5f) * chunkSize;
    }
    
    public Vector2Int WordPosToChunk(Vector2 wordPos)
    {
        // Flooring keeps negative coordinates in the right chunk: with chunkSize 10, x = -0.5 maps
        // to chunk -1, where truncation would give 0.
        return new Vector2Int(Mathf.FloorToInt(wordPos.x / chunkSize), Mathf.FloorToInt(wordPos.y / chunkSize));
    }
    
    public void Update(Vector2 targetPoint)
    {
        Vector2Int currentChunk = WordPosToChunk(targetPoint);
        // Scan radius in chunks; e.g. viewRange 15 and chunkSize 10 give 2, a 5×5 block. A chunk
        // one step further has its center more than viewRange away, so nothing in range is missed.
        int chunksInViewRange = Mathf.CeilToInt(viewRange / chunkSize);
        HashSet<Vector2Int> newActiveChunks = new HashSet<Vector2Int>();
        
        for (int x = currentChunk.x - chunksInViewRange; x <= currentChunk.x + chunksInViewRange; x++)
        {
            for (int y = currentChunk.y - chunksInViewRange; y <= currentChunk.y + chunksInViewRange; y++)
            {
                Vector2Int idx = new Vector2Int(x, y);
                Vector2 center = GetChunkPosition_Center(idx);
                float distance = Vector2.Distance(targetPoint, center);
                
                // Membership uses the chunk center, so a chunk whose edge is in range but whose
                // center is not stays inactive.
                if (distance <= viewRange)
                {
                    newActiveChunks.Add(idx);
                    if (!activeChunks.Contains(idx))
                        callbackOnActivateChunk?.Invoke(idx);
                }
            }
        }
        
        // Deactivations fire only after all activations of this update.
        foreach (var chunk in activeChunks)
        {
            if (!newActiveChunks.Contains(chunk))
                callbackOnDeactivateChunk?.Invoke(chunk);
        }
        
        activeChunks = newActiveChunks;
    }
    
    public void DeactivateAllThatAreActive()
    {
        foreach (var idx in activeChunks)
        {
            callbackOnDeactivateChunk?.Invoke(idx);
        }
        activeChunks.Clear();
    }
}
