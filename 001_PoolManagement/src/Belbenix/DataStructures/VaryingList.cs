using UnityEngine;

namespace Belbenix.DataStructures
{
    public abstract class VaryingList <T> : BufferedList<T>
    {
        public delegate void ArrayAction(T[] array);

        /// <summary>
        /// Passes the current size, not the buffer length, to AsArrayOfLength.
        /// </summary>
        public void TrimBuffer(ArrayAction action)
        {
            AsArrayOfLength(size, action);
        }

        public unsafe abstract void* GetBufferPointer();
    }
}
