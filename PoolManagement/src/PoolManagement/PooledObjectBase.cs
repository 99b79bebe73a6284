/*
 * Base of every pooled item: holds its slot Index in the pool's array, which Swap keeps current,
 * and requires a Despawn.
 */
namespace PoolManagement
{
    public abstract class PooledObjectBase : IDespawn
    {
        public int Index;

        public abstract void Despawn(bool safe = false);
    }
}
