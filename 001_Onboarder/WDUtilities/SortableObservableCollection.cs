using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WDUtilities
{
    /// <summary>
    /// An observable collection kept in the order of a comparer.
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Index of the item in the sorted collection, or the bitwise complement of the index
        /// where it would be inserted.
        /// </summary>
        public int BinarySearch(T item, IComparer<T> comparer)
        {
            int low = 0, high = Count - 1;
            while (low <= high)
            {
                int middle = low + (high - low) / 2;
                int order = comparer.Compare(this[middle], item);
                if (order == 0)
                    return middle;
                if (order < 0)
                    low = middle + 1;
                else
                    high = middle - 1;
            }
            return ~low;
        }

        public int InsertSorted(T item, IComparer<T> comparer)
        {
            int i = BinarySearch(item, comparer);
            if (i < 0)
                i = ~i;
            Insert(i, item);
            return i;
        }
    }
}
