/*
 * Runtime pool used by ObjectPool; each new clone becomes a PooledGameObject whose index is the
 * pool's current size.
 */
using UnityEngine;

namespace PoolManagement
{
    public class SimpleGameObjectPool : GameObjectPool<PooledGameObject>
    {
        protected override PooledGameObject OnCreateNew(GameObject go)
        {
            return new PooledGameObject(go, this, this.size);
        }
    }
}
