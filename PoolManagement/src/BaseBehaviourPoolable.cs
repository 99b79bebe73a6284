using CallbackManagement;
using PoolManagement;

/// <summary>
/// A behaviour spawned through ObjectPool. The pool hands it its entry on every spawn (Reset), and
/// Despawn gives it back. Callback id MID_DESPAWN (0) despawns, so
/// DespawnToken = CallbackManager.DelayedCallback(this, MID_DESPAWN, t) despawns after t seconds;
/// subclasses use ids from 1 up.
/// </summary>
public class BaseBehaviourPoolable : BaseBehaviour, IPoolEvents, ICallbackReceiver, IDespawn
{
    public const int MID_DESPAWN = 0;

    public JobCancellationToken DespawnToken;

    /// <summary>
    /// The pool entry of the current spawn; null when the object was not spawned by a pool.
    /// </summary>
    protected PooledObjectBase pooledObject;

    public void Reset(PooledObjectBase po)
    {
        pooledObject = po;
        Reset();
    }

    /// <summary>
    /// Called on every spawn, after the object is placed.
    /// </summary>
    public virtual void Reset()
    {
    }

    /// <summary>
    /// Called by the pool when the object is despawned: pending callbacks are cancelled.
    /// </summary>
    public virtual void Free()
    {
        FreeTokens();
    }

    public virtual void FreeTokens()
    {
        DespawnToken.Cancel();
    }

    public virtual void OnCallback(int methodID, float time)
    {
        if (methodID == MID_DESPAWN)
        {
            Despawn();
        }
    }

    /// <summary>
    /// Returns the object to its pool (which calls Free and deactivates it). An object that no
    /// pool spawned is freed and deactivated here. With safe set, a destroyed object is skipped.
    /// </summary>
    public void Despawn(bool safe = false)
    {
        if (pooledObject != null)
        {
            pooledObject.Despawn(safe);
        }
        else
        {
            Free();
            if (!(safe && this == null))
            {
                cachedGameObject.SetActive(false);
            }
        }
        OnDespawn(safe);
    }

    public virtual void OnDespawn(bool safe = false)
    {
    }
}
