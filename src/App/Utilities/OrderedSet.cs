/*
 * A collection that keeps each item once, in the order it was first added, by pairing a hash set
 * for membership tests with a linked list for ordering. Both stores are created lazily on the
 * first Add, so every member must handle them being null until then.
 */
using System;
using System.Collections.Generic;

namespace App.Utilities
{
    class OrderedSet<T> : ICollection<T>
    {
        HashSet<T> hashSet;
        LinkedList<T> list;

        public int Count
        {
            get
            {
                if (list == null)
                {
                    return 0;
                }
                return list.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(T item)
        {
            if (hashSet == null)
            {
                hashSet = new HashSet<T>();
                list = new LinkedList<T>();
            }
            // HashSet.Add returns false for a duplicate, so re-adding an item keeps its original
            // position; adding A, B, A yields A, B.
            if (hashSet.Add(item))
            {
                list.AddLast(item);
            }
        }

        public void Clear()
        {
            try
            {
                hashSet.Clear();
                list.Clear();
            }
            catch
            {
            }
        }

        public bool Contains(T item)
        {
            try
            {
                return hashSet.Contains(item);
            }
            catch
            {
                return false;
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            if (list == null)
            {
                return;
            }
            list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (list == null)
            {
                yield break;
            }
            foreach (T item in list)
            {
                yield return item;
            }
        }

        public bool Remove(T item)
        {
            if (list == null)
            {
                return false;
            }
            // The linear list removal runs first, and the hash set is touched only when the item
            // was found there.
            if (!list.Remove(item))
            {
                return false;
            }
            return hashSet.Remove(item);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
