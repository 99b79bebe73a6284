using UnityEngine;

namespace PoolManagement
{
    /// <summary>
    /// Pool of copies of one prefab. Get reuses a despawned entry, or makes a new copy when none is
    /// free; subclasses wrap each copy in their entry type.
    /// </summary>
    public abstract class GameObjectPool<T> : PoolTemplate<T> where T : SortablePooledObjectBase
    {
        public T Get(GameObject prefab)
        {
            T item;
            if (firstAvailableIndex > DEFAULT_INDEX && firstAvailableIndex < size)
            {
                item = array[firstAvailableIndex];
                item.OnReuse();
                firstAvailableIndex++;
            }
            else
            {
                item = OnCreateNew(ObjectPool.Instantiate(prefab));
                item.Activate();
                Add(item);
                // A new copy means nothing was free.
                firstAvailableIndex = DEFAULT_INDEX;
            }
            return item;
        }

        protected abstract T OnCreateNew(GameObject go);
    }
}
