/*
 * Concrete serializable pool: each new clone is wrapped with the pool's current size as the new
 * item's index.
 */
using System;
using UnityEngine;

namespace PoolManagement
{
    [Serializable]
    public class SerializeableGameObjectPool : SerializableGameObjectPoolTemplate<SerializablePooledGameObject>
    {
        protected override SerializablePooledGameObject OnCreateNew(GameObject go)
        {
            return new SerializablePooledGameObject(go, this, this.size);
        }
    }
}
