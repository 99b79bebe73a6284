/*
 * Wraps one runtime GameObject for SimpleGameObjectPool, turning it on when reused and off when
 * despawned, and holds its pool as the ISortable that reorders slots.
 */
using UnityEngine;

namespace PoolManagement
{
    public class PooledGameObject : SortablePooledObjectBase
    {
        public GameObject gameObject;

        public PooledGameObject(GameObject o, ISortable sortInterface, int i)
            : base(i)
        {
            this.gameObject = o;
            // Null when no component implements IPoolEvents; ObjectPool.Spawn checks for that
            // before calling Reset.
            this.PoolInterface = o.GetComponent(typeof(IPoolEvents)) as IPoolEvents;
            this.SortInterface = sortInterface;
        }

        public override void OnReuse()
        {
            base.OnReuse();
            gameObject.SetActive(true);
        }

        protected override void OnDespawn(bool safe)
        {
            base.OnDespawn(safe);

            // In safe mode, a destroyed GameObject, which Unity's null check reports as null, is
            // skipped instead of throwing.
            if (safe && gameObject == null)
                return;

            gameObject.SetActive(false);
        }

        protected override void OnFinalizeObject()
        {
            base.OnFinalizeObject();

            this.gameObject = null;
        }
    }
}
