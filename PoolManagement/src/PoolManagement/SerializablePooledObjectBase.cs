/*
 * Adds PoolInterfaceObject, the IPoolEvents component kept as a serializable UnityEngine.Object;
 * finalizing adds nothing beyond the base.
 */
using UnityEngine;

namespace PoolManagement
{
    public abstract class SerializablePooledObjectBase : SortablePooledObjectBase
    {
        public Object PoolInterfaceObject;

        public SerializablePooledObjectBase(int index) : base(index)
        {
        }

        protected override void OnFinalizeObject()
        {
            base.OnFinalizeObject();
        }
    }
}
