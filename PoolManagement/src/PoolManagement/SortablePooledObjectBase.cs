/*
 * Pooled item with an in-use flag, a handler for pool events and a link back to its pool. Despawn
 * acts only on an item in use: it calls Free on the handler, has the pool move its slot into the
 * free tail, then runs the subclass hook, so a second Despawn does nothing. OnReuse and Activate
 * set the flag, and FinalizeObject drops both links.
 */
using UnityEngine;

namespace PoolManagement
{
    public abstract class SortablePooledObjectBase : PooledObjectBase
    {
        public IPoolEvents PoolInterface;
        public ISortable SortInterface;
        bool InUse;

        public SortablePooledObjectBase(int index)
        {
            this.Index = index;
        }

        public override void Despawn(bool safe = false)
        {
            if (InUse)
            {
                // PoolInterface must be set before an in-use item is despawned, as it is called
                // here without a check.
                PoolInterface.Free();

                SortInterface.Sort(Index);

                OnDespawn(safe);
            }

            InUse = false;
        }

        public void FinalizeObject()
        {
            PoolInterface = null;
            SortInterface = null;

            OnFinalizeObject();
        }

        protected virtual void OnDespawn(bool safe = false)
        {
        }

        protected virtual void OnFinalizeObject()
        {
        }

        public virtual void OnReuse()
        {
            InUse = true;
        }

        public virtual void OnPrecache()
        {
        }

        public void Activate()
            {
                InUse = true;
            }
    }
}
