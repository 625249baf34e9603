/*
 * Heap elements compare with one another and record their current position in the heap.
 */
using System;

public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex
    {
        get;
        set;
    }
}
