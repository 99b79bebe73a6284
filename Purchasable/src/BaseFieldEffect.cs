/*
 * Base for pooled ground effects that damage every enemy in EnemiesUnderEffect on a repeating
 * timer. Reset gives the instance a fresh ID, schedules its despawn after the arrow data's
 * EffectDuration, and starts the damage tick. Subclasses add and remove enemies and supply Effect
 * and Type.
 */
using System.Collections.Generic;
using CallbackManagement;
using UnityEngine;

public abstract class BaseFieldEffect : BaseBehaviourPoolable, ICallbackReceiver
{
    public const int MID_PERIODIC_EFFECT               = 1;

    protected bool isActive;
    protected int currentID;

    protected List<BaseEnemy> EnemiesUnderEffect = new List<BaseEnemy>();

    protected abstract ArrowData Effect { get; }
    protected abstract int Type { get; }

    public int ID => currentID;

    public JobCancellationToken PeriodicEffectToken;

    public override void Reset()
    {
        EnemiesUnderEffect.Clear();
        isActive                 = true;
        currentID                = Common.GetNextEffectID;
        DespawnToken             = CallbackManager.DelayedCallback(this, BaseBehaviourPoolable.MID_DESPAWN, Effect.EffectDuration);
        // The tick interval shrinks as BalanceModifier rises. At 100 the factor is 0.7, so a 1 s
        // tick fires every 0.7 s.
        PeriodicEffectToken      = CallbackManager.RepeatCallback(this, MID_PERIODIC_EFFECT, Effect.ParticleDamageTick*PlayBalancer.ParticleDamageModifier);
    }

    [CBMethod]
    public void PeriodicEffect()
    {
        // FrozenField.Stop clears this flag, so a tick that was already queued deals no damage.
        if (!isActive)
            return;

        for (int i = 0, cnt = EnemiesUnderEffect.Count; i < cnt; i++)
        {
            if (EnemiesUnderEffect[i] == null || !EnemiesUnderEffect[i].IsAlive)
                continue;

            EnemiesUnderEffect[i].Hit(HitTypeEnum.Effect, Type, Effect.ParticleDamage);
        }
    }

    public override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);

        if (methodID == MID_PERIODIC_EFFECT)
            PeriodicEffect();
    }

    public override void FreeTokens()
    {
        base.FreeTokens();
        PeriodicEffectToken.Cancel();
    }

    /// <summary>
    /// Cancels only the periodic token and leaves the base class's tokens alone.
    /// </summary>
    public void FreeTokensBaseFieldEffect()
    {
        PeriodicEffectToken.Cancel();
    }
}
