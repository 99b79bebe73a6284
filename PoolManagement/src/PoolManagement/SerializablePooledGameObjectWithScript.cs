/*
 * Pooled item that also looks up one component of type T at construction, so users get it without
 * a GetComponent call per spawn; finalizing clears it.
 */
using UnityEngine;

namespace PoolManagement
{
    public class SerializablePooledGameObjectWithScript<T> : SerializablePooledGameObject where T : Component
    {
        public T Script;

        public SerializablePooledGameObjectWithScript(GameObject o, ISortable sortInterface, int i) : base(o, sortInterface, i)
        {
            Script = o.GetComponent<T>();
        }

        protected override void OnFinalizeObject()
        {
            base.OnFinalizeObject();

            Script = null;
        }
    }
}
