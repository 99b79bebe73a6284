using System;
using System.Runtime.InteropServices;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// Describes layout of array in memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct ArrayHeader
    {
        /// <summary>
        /// Unique number that represents type of elements in memory. We use that as a check for valid memory
        /// </summary>
        public UIntPtr type;
        /// <summary>
        /// Length of array (in UIntPtr units).
        /// </summary>
        public UIntPtr length;
    }
}
