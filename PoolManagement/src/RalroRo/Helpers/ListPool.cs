using System.Collections.Generic;

namespace RalroRo.Helpers
{
    /// <summary>
    /// Reuses lists to save allocations: Get hands out an empty list, Release clears it and keeps
    /// it for the next Get. A released list must not be used any more.
    /// </summary>
    public static class ListPool<T>
    {
        static readonly Stack<List<T>> pool = new Stack<List<T>>();

        public static List<T> Get()
        {
            return pool.Count > 0 ? pool.Pop() : new List<T>();
        }

        public static void Release(List<T> list)
        {
            if (list == null || pool.Contains(list))
            {
                return;
            }
            list.Clear();
            pool.Push(list);
        }
    }
}
