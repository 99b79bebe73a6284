/*
 * Serializable pool set up in the inspector with a ReferenceObject and a PrecacheSize; it clones
 * the reference into inactive free slots up front and hands them out in slot order, cloning more
 * once they run out. Subclasses must override OnCreateNew to wrap each clone. Interface fields
 * don't survive Unity serialization, so Get first runs InitalizeElements once to relink each item
 * to this pool and to its IPoolEvents component. Spawn places an instance and calls Reset, and the
 * despawn methods walk the slots from last to first.
 */
using System;
using UnityEngine;

namespace PoolManagement
{
    [Serializable]
    public abstract class
        SerializableGameObjectPoolTemplate<T> : PoolTemplate<T>
        where T : SerializablePooledGameObject
    {
        public int PrecacheSize;

        public GameObject ReferenceObject;

        bool isInitialized = false;
        /// <summary>
        /// Rebuilds the pool from scratch: existing instances are destroyed immediately, then
        /// PrecacheSize new clones are made, each optionally parented and passed to onPreache.
        /// </summary>
        public void Precache(Transform parent = null, Action<T> onPreache = null)
        {
            foreach (T l_Item in this.array)
            {
                if (l_Item.gameObject != null)
                {
                    GameObject.DestroyImmediate(l_Item.gameObject);
                }
            }

            this.Clear();
            this.firstAvailableIndex = DEFAULT_INDEX;
            if (this.PrecacheSize > 0)
            {
                for (int i = 0; i < this.PrecacheSize; i++)
                {
                    T go = OnCreateNew(GameObject.Instantiate(this.ReferenceObject));
                    this.Add(go);

                    // The item is not yet marked in use, so Despawn would do nothing; the instance
                    // is turned off directly and waits as a free slot.
                    go.gameObject.SetActive(false);
                    if (parent != null)
                        go.gameObject.transform.parent = parent;

                    onPreache?.Invoke(go);
                }

                // 0 marks every slot as free, so Get hands out slot 0 first.
                this.firstAvailableIndex = 0;
            }

            this.Trim();
        }

        public T Spawn(Vector3 position)
        {
            T l_Go = Get;
            l_Go.gameObject.transform.position = position;

            // Unlike ObjectPool.Spawn, there is no null check here, so the reference object needs
            // an IPoolEvents component.
            l_Go.PoolInterface.Reset(l_Go);

            return l_Go;
        }
        public T Spawn(Vector3 position, Quaternion rotation)
        {
            T l_Go = Get;
            var l_Transform = l_Go.gameObject.transform;
            l_Transform.position = position;
            l_Transform.localRotation = rotation;

            l_Go.PoolInterface.Reset(l_Go);

            return l_Go;
        }

        /// <summary>
        /// With PrecacheSize 3, calls return slots 0, 1 and 2 and move firstAvailableIndex to 3.
        /// The fourth call finds no free slot, so it appends a new clone and sets the marker to -1;
        /// Sort then treats the last slot as the start of the free tail.
        /// </summary>
        public T Get
        {
            get
            {
                if (!isInitialized)
                    InitalizeElements();

                T l_Go;
                if (firstAvailableIndex > DEFAULT_INDEX && firstAvailableIndex < this.size)
                {
                    l_Go = this.array[firstAvailableIndex];
                    l_Go.OnReuse();
                    firstAvailableIndex++;
                }
                else
                {
                    l_Go = OnCreateNew(GameObject.Instantiate(this.ReferenceObject));
                    // A new clone is only flagged as in use; OnReuse, which also calls
                    // SetActive(true), is for recycled items.
                    l_Go.Activate();
                    this.Add(l_Go);
                    firstAvailableIndex = DEFAULT_INDEX;
                }

                return l_Go;
            }
        }

        void InitalizeElements()
        {
            for (int i = 0; i < size; i++)
            {
                array[i].SortInterface = this;
                // Casts the stored component back to the interface; a stored object that is not an
                // IPoolEvents makes this cast throw.
                array[i].PoolInterface = (IPoolEvents)array[i].PoolInterfaceObject;
            }
            isInitialized = true;
        }

        protected virtual T OnCreateNew(GameObject go)
        {
            return null;
        }

        public void DespawnAll(bool safe = false)
        {
            for (var i = this.size - 1; i >= 0; i--)
            {
                // With safe set, destroyed instances are still despawned so their slots are freed;
                // otherwise only instances active in the hierarchy are.
                if ((safe && array[i].gameObject == null) || array[i].gameObject.activeInHierarchy)
                {
                    array[i].Despawn(safe);
                }
            }
        }

        /// <summary>
        /// Despawns every slot regardless of active state; items not in use are only marked as not
        /// in use.
        /// </summary>
        public void ForceDespawnAll(bool safe = false)
        {
            for (int i = this.size - 1; i >= 0; i--)
            {
                array[i].Despawn(safe);
            }
        }
    }
}
