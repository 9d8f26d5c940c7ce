/*
 * Binary min-heap in a list, mirroring MaxHeap with every comparison reversed, so the root holds
 * the smallest key. Add appends and sifts up; GetAndRemoveSmallest returns the root, moves the
 * last entry into its place and sifts it down. Both cost O(log n), and ties are returned in no
 * fixed order.
 */
using System.Collections.Generic;

public class MinHeap<T>
{
    private List<(T, float)> heap;

    public MinHeap()
    {
        heap = new List<(T, float)>();
    }

    public void Add(T data, float key)
    {
        heap.Add((data, key));
        HeapifyUp(heap.Count - 1);
    }

    public T GetAndRemoveSmallest()
    {
        if (heap.Count == 0)
            throw new System.InvalidOperationException("Heap is empty");

        var smallest = heap[0];
        heap[0] = heap[heap.Count - 1];
        heap.RemoveAt(heap.Count - 1);
        HeapifyDown(0);

        return smallest.Item1;
    }
    
    /// <summary>
    /// Items come back in heap order, not sorted; only the first is known to be the smallest.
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
            // Keys 4, 2, 7 added in turn: 2 swaps above 4, 7 stays under 2, giving [2, 4, 7].
            if (heap[index].Item2 < heap[parentIndex].Item2)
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
        int smallestIndex = index;
        int leftChild = 2 * index + 1;
        int rightChild = 2 * index + 2;

        if (leftChild < heap.Count && heap[leftChild].Item2 < heap[smallestIndex].Item2)
        {
            smallestIndex = leftChild;
        }

        if (rightChild < heap.Count && heap[rightChild].Item2 < heap[smallestIndex].Item2)
        {
            smallestIndex = rightChild;
        }

        // Recursion continues down the path of the smaller child until neither child has a smaller
        // key.
        if (smallestIndex != index)
        {
            Swap(index, smallestIndex);
            HeapifyDown(smallestIndex);
        }
    }

    private void Swap(int i, int j)
    {
        var temp = heap[i];
        heap[i] = heap[j];
        heap[j] = temp;
    }
}
