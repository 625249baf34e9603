/*
 * A fixed-size array max-heap. Add and UpdateItem move an item up toward the root. RemoveFirst
 * moves the last item into the emptied root and sinks it. Each Swap rewrites both array slots and
 * both items' HeapIndex, so for items below count the slot and the index always agree, which lets
 * Contains answer without a scan. No more than maxHeapSize items may be held at once.
 */
namespace Pathfinding
{
    /// <summary>
    /// A binary heap whose first item is the one that compares highest. Items keep their own place in
    /// the heap, so an item whose cost fell can be moved up without a search.
    /// </summary>
    public class Heap<T> where T : IHeapItem<T>
    {
        private T[] items;
        private int count;

        public Heap(int maxHeapSize)
        {
            items = new T[maxHeapSize];
        }

        public int Count
        {
            get { return count; }
        }

        public void Add(T item)
        {
            item.HeapIndex = count;
            items[count] = item;
            count++;
            SortUp(item);
        }

        public T RemoveFirst()
        {
            T first = items[0];
            count--;
            items[0] = items[count];
            items[0].HeapIndex = 0;
            SortDown(items[0]);
            return first;
        }

        public bool Contains(T item)
        {
            // Removed items keep a stale HeapIndex, so both tests are needed: after RemoveFirst
            // the old root still says 0 while items[0] holds another item.
            return item.HeapIndex < count && Equals(items[item.HeapIndex], item);
        }

        /// <summary>
        /// Only sifts up, which suits an item that now compares higher, as a node whose gCost fell
        /// does.
        /// </summary>
        public void UpdateItem(T item)
        {
            SortUp(item);
        }

        private void SortUp(T item)
        {
            while (item.HeapIndex > 0)
            {
                T parent = items[(item.HeapIndex - 1) / 2];
                if (item.CompareTo(parent) <= 0)
                {
                    return;
                }
                Swap(item, parent);
            }
        }

        private void SortDown(T item)
        {
            while (true)
            {
                int left = item.HeapIndex * 2 + 1;
                int right = left + 1;
                if (left >= count)
                {
                    return;
                }
                int best = right < count && items[right].CompareTo(items[left]) > 0 ? right : left;
                if (item.CompareTo(items[best]) >= 0)
                {
                    return;
                }
                Swap(item, items[best]);
            }
        }

        private void Swap(T a, T b)
        {
            items[a.HeapIndex] = b;
            items[b.HeapIndex] = a;
            int index = a.HeapIndex;
            a.HeapIndex = b.HeapIndex;
            b.HeapIndex = index;
        }
    }
}
