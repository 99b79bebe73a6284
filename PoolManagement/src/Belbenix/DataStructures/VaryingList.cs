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

        System.Runtime.InteropServices.GCHandle pinnedBuffer;

        /// <summary>
        /// Pins the buffer (again when it was replaced) and returns the address of its first item.
        /// The pin lasts until the buffer is replaced, so the address stays valid until then.
        /// </summary>
        protected unsafe void* PinBuffer()
        {
            if (!pinnedBuffer.IsAllocated || pinnedBuffer.Target != buffer)
            {
                if (pinnedBuffer.IsAllocated)
                    pinnedBuffer.Free();
                pinnedBuffer = System.Runtime.InteropServices.GCHandle.Alloc(buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
            }
            return (void*)pinnedBuffer.AddrOfPinnedObject();
        }
    }
}
