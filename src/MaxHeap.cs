/*
 * Binary max-heap of items keyed by a float, stored in a list where node i has children 2i+1 and
 * 2i+2 and parent (i-1)/2. Add sifts the new entry up, and GetAndRemoveLargest moves the last
 * entry to the root and sifts it down, each in O(log n). Equal keys keep no insertion order.
 */
using System.Collections.Generic;

public class MaxHeap<T>
{
    private List<(T, float)> heap;

    public MaxHeap()
    {
        heap = new List<(T, float)>();
    }

    public void Add(T data, float key)
    {
        heap.Add((data, key));
        HeapifyUp(heap.Count - 1);
    }

    public T GetAndRemoveLargest()
    {
        if (heap.Count == 0)
            throw new System.InvalidOperationException("Heap is empty");

        var largest = heap[0];
        // With a single entry it is moved onto itself and then removed, leaving an empty heap.
        heap[0] = heap[heap.Count - 1];
        heap.RemoveAt(heap.Count - 1);
        HeapifyDown(0);

        return largest.Item1;
    }
    /// <summary>
    /// Items come back in list order, which is heap order, not sorted; only the first is known to
    /// be the largest.
    /// </summary>
    public List<T> GetAll()
    {
        List<T> result = new List<T>();
        foreach (var item in heap)
        {
            result.Add(item.Item1);
        }
        return result;
    }

    private void HeapifyUp(int index)
    {
        while (index > 0)
        {
            int parentIndex = (index - 1) / 2;
            // The strict comparison stops at equal keys; e.g. keys 3, 5, 1 added in turn leave the
            // list as [5, 3, 1].
            if (heap[index].Item2 > heap[parentIndex].Item2)
            {
                Swap(index, parentIndex);
                index = parentIndex;
            }
            else
            {
                break;
            }
        }
    }

    private void HeapifyDown(int index)
    {
        int largestIndex = index;
        int leftChild = 2 * index + 1;
        int rightChild = 2 * index + 2;

        if (leftChild < heap.Count && heap[leftChild].Item2 > heap[largestIndex].Item2)
        {
            largestIndex = leftChild;
        }

        if (rightChild < heap.Count && heap[rightChild].Item2 > heap[largestIndex].Item2)
        {
            largestIndex = rightChild;
        }

        if (largestIndex != index)
        {
            Swap(index, largestIndex);
            HeapifyDown(largestIndex);
        }
    }

    private void Swap(int i, int j)
    {
        var temp = heap[i];
        heap[i] = heap[j];
        heap[j] = temp;
    }
}
