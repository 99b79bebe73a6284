/*
 * Base pool that keeps its items in one array, with items in use at the front and free ones in a
 * tail starting at firstAvailableIndex; a value of -1 means there is no free tail. When an item is
 * despawned, it calls Sort through ISortable. Sort swaps the item next to the tail and grows the
 * tail by one. Swap keeps each item's Index equal to its slot, so later Sort calls find it.
 */
using RalroRo.DataStructures;

using UnityEngine;

namespace PoolManagement
{
    public abstract class PoolTemplate<T> : ListTemplate<T>, ISortable
        where T : PooledObjectBase
    {
        protected const int DEFAULT_INDEX = -1; 

        [SerializeField]
        protected int firstAvailableIndex = DEFAULT_INDEX;

        /// <summary>
        /// Example with size 5 and no free tail: despawning index 1 swaps slots 1 and 4 and sets
        /// firstAvailableIndex to 4; despawning the item now at 0 then swaps 0 and 3 and sets it to
        /// 3. At 0, every slot is already free and nothing changes.
        /// </summary>
        public void Sort(int index)
        {
            if (firstAvailableIndex == DEFAULT_INDEX)
            {
                int l_LastIndex = size - 1;
                if (index != l_LastIndex)
                {
                    Swap(index, l_LastIndex);
                }

                firstAvailableIndex = l_LastIndex;
            }
            else if (firstAvailableIndex > DEFAULT_INDEX
                     && firstAvailableIndex > 0)
            {
                int l_PrevIndex = firstAvailableIndex - 1;
                if (index != l_PrevIndex)
                {
                    Swap(index, l_PrevIndex);
                }

                firstAvailableIndex = l_PrevIndex;
            }
        }

        public void Swap(int first, int second)
        {
            if (first < 0 || second < 0 || first >= array.Length || second >= array.Length)
            {
                Debug.LogError("Invalid swappig index: first: " + first + " second: " + second + " length: " +
                               array.Length);
                return;
            }

            var l_Temp = array[first];

            array[first] = array[second];
            array[second] = l_Temp;

            l_Temp.Index = second;
            (array[first]).Index = first;
        }

        public void ClearCache()
        {
            firstAvailableIndex = DEFAULT_INDEX;
            this.Clear();
        }
    }
}
