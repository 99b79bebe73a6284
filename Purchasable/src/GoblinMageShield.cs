/*
 * Keeps a hit-receiving shield on a goblin mage. SpawnShield takes one from the pool at the mage's
 * shield point, links it to the mage, and starts a per-frame update that keeps it on that point.
 * Hide shrinks it to zero scale and despawns it; a guard makes repeated calls do nothing.
 */
using UnityEngine;
using CallbackManagement;


using PoolManagement;

public class GoblinMageShield : BaseBehaviourPoolable, ICallbackReceiver
{
    #region Fileds
    public HitEvent HitEvent;

    private GoblinMage Mage;
    private bool IsActive;
    #endregion

    #region Core
    public const int MID_ON_UPDATE = 1;

    public static GoblinMageShield SpawnShield(GoblinMage mage)
    {
        var go = PoolManagement.ObjectPool.Spawn("GoblinMageShield", mage.ShieldTransform.position);
        GoblinMageShield toReturn = go.GetComponent<GoblinMageShield>();
        toReturn.Mage = mage;
        toReturn.Activate();
        return toReturn;
    }

    private void Activate()
    {
        // Restores the scale that Hide set to zero on an earlier use.
        cachedTransform.localScale = Vector3.one;
        OnUpdateToken = CallbackManagement.CallbackManager.OnUpdate(this, MID_ON_UPDATE, true);
        // Hits on the shield's HitEvent are reported to the mage.
        HitEvent.HitInterface = Mage;
    }

    public override void Reset()
    {
        base.Reset();
        IsActive = true;
    }
    [CBMethod]
    private void OnUpdate()
    {
        cachedTransform.position = Mage.ShieldTransform.position;
    }

    internal void Hide()
    {
        // GoblinMage calls Hide from both DieShield and Disappear, so this flag prevents a second
        // despawn; Reset sets it again for the next use.
        if (!IsActive)
            return;

        IsActive = false;
        cachedTransform.localScale = Vector3.zero;
        Despawn();
    }
    #endregion

    #region In Editor
    public override void EditorSetup()
    {
        base.EditorSetup();

        HitEvent = GetComponentInChildren<HitEvent>(true);
    }
    #endregion
    #region ICallbackReceiver implementation
    public JobCancellationToken OnUpdateToken;
    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        switch (methodID)
        {

            case MID_ON_UPDATE:
                {
                    OnUpdate();
                    break;
                }
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        OnUpdateToken.Cancel();
    }
    public void FreeTokensGoblinMageShield()
    {
        OnUpdateToken.Cancel();
    }
    #endregion
}
