using System;
using UnityEngine;

namespace RalroRo.DataStructures
{
    /// <summary>
    /// Growable array list whose backing array and size are open to subclasses (job workers and
    /// pools walk and reorder the array in place). Slots from size to the array's end are unused.
    /// </summary>
    [Serializable]
    public class ListTemplate<T>
    {
        [SerializeField]
        protected T[] array = new T[0];

        [SerializeField]
        protected int size;

        public void Add(T item)
        {
            if (size == array.Length)
            {
                Array.Resize(ref array, Math.Max(4, array.Length * 2));
            }
            array[size] = item;
            size++;
        }

        /// <summary>
        /// Empties the list and drops its references; the array keeps its length.
        /// </summary>
        public void Clear()
        {
            Array.Clear(array, 0, array.Length);
            size = 0;
        }

        /// <summary>
        /// Shrinks the array to exactly size items.
        /// </summary>
        public void Trim()
        {
            if (array.Length != size)
            {
                Array.Resize(ref array, size);
            }
        }
    }
}
