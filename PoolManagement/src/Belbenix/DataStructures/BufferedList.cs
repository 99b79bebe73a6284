using System;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// A list kept in a reusable buffer that may be longer than its content.
    /// </summary>
    public abstract class BufferedList<T>
    {
        protected T[] buffer = new T[0];
        protected int size;

        /// <summary>
        /// Hands the action an array of exactly length items: the buffer itself when it already
        /// has that length, otherwise a copy of its first length items (padded with defaults).
        /// </summary>
        public void AsArrayOfLength(int length, VaryingList<T>.ArrayAction action)
        {
            if (buffer.Length == length)
            {
                action(buffer);
                return;
            }
            T[] view = new T[length];
            Array.Copy(buffer, view, Math.Min(length, buffer.Length));
            action(view);
        }
    }
}
