/*
 * Serializable wrapper for one pooled GameObject that caches its Transform and stores its
 * IPoolEvents component twice. One copy is a UnityEngine.Object, which Unity can serialize; the
 * other is the interface, which the owning pool rebuilds from that object after loading. Reuse
 * turns the object on and despawn turns it off.
 */
using UnityEngine;

namespace PoolManagement
{
    public class SerializablePooledGameObject : SerializablePooledObjectBase
    {
        public GameObject gameObject;
        public Transform transform;

        public SerializablePooledGameObject(GameObject o, ISortable sortInterface, int i) : base(i)
        {
            this.gameObject = o;
            this.transform = o.transform;
            this.PoolInterfaceObject = o.GetComponent(typeof(IPoolEvents));
            this.PoolInterface = PoolInterfaceObject as IPoolEvents;
            this.SortInterface = sortInterface;
        }

        public override void OnReuse()
        {
            base.OnReuse();
            gameObject.SetActive(true);
        }

        protected override void OnDespawn(bool safe = false)
        {
            base.OnDespawn(safe);

            // Safe mode tolerates an instance that has already been destroyed.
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
