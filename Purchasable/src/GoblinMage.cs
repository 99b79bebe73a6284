/*
 * Drives a shielded goblin mage enemy. It walks its path, stops at a per-path point, and casts
 * fireballs at the shooter on a randomized timer. It raises a one-time shield on its first hit of
 * any kind. Reset prepares per-life state, OnUpdate switches from walking to the attack loop, and
 * each hit handler calls ActivateShield first, then lets the shield absorb damage while
 * HasActiveShield holds. When shield health runs out, DieShield disables the shield colliders, and
 * Teleport plays an animation before Disappear despawns the mage. Delayed work runs through
 * CallbackManager tokens whose ids OnCallback dispatches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using PoolManagement;
using CallbackManagement;

public sealed class GoblinMage : GoblinBase, ICallbackReceiver
{
    #region Constants 


    private const string RESOURCE_NAME_GOBLIN_MAGE_TELEPORT = "GoblinMageTeleportEffect";
    public const int MID_START_ATTACK = 7;
    public const int MID_STOP_JUMP = 8;
    public const int MID_START_WALK = 9;
    public const int MID_DISAPPEAR = 10;
    #endregion
    #region Fields

    public Transform ShieldTransform;
    public Transform ShieldHPTransform;
    public Transform AttackTransform;

    /// <summary>
    /// Used for every arrow type other than 0 in DamageModificator, and also scales explosion
    /// damage to the shield in OnExplosion.
    /// </summary>
    public int SpecialArrowDamageMultiplicator;
    private HPBarGUI shieldHPGUI;

    /// <summary>
    /// Set by the first ActivateShield and cleared only by Reset, so the shield spawns at most once
    /// per life.
    /// </summary>
    private bool isShieldActive;
    /// <summary>
    /// Set once by DieShield; it blocks a second teleport and ends the StartAttack loop.
    /// </summary>
    private bool isShieldDead;
    private MageBehaviourStatesEnum BehaviourType;
    private float currentDelta;

    #endregion

    #region Struct
    private enum MageBehaviourStatesEnum
    {
        Walking = 0,
        Attacking = 1,
        Running = 2,
    }
    #endregion

    #region In Editor

    public float FirstAttackMinDelay = 1.0f;
    public float FirstAttackMaxDelay = 2.0f;
    public float AttackMinDelay = 3;
    public float AttackMaxDelay = 5;

    public Collider[] ShieldColliders;

    public override void EditorSetup()
    {
        base.EditorSetup();
        //Query Info
        var colliders = gameObject.GetComponentsInChildren<Collider>(true).ToList();
        var shieldColliders = new List<Collider>();

        foreach (var collider in colliders)
        {
            var hitCol = collider.GetComponent<HitEvent>();
            if (hitCol != null && hitCol.HitType == HitTypeEnum.Shield)
            {
                shieldColliders.Add(collider);
            }
        }
        ShieldColliders = shieldColliders.ToArray();
    }
    #endregion

    public float AttackDelay
    {
        get
        {
            // The delay scheduled in StartIdle uses the first-attack range (1 to 2 seconds by
            // default). StartAttack clears FirstAttack before rescheduling, so every later delay
            // uses the regular range (3 to 5 by default).
            return FirstAttack ? Random.Range(FirstAttackMinDelay, FirstAttackMaxDelay) : Random.Range(AttackMinDelay, AttackMaxDelay);
        }
    }
    #region Logic
    private bool FirstAttack;

    protected override int DamageModificator(int arrowType)
    {
        // Arrow type 0 keeps a factor of 1; every other type uses SpecialArrowDamageMultiplicator.
        return arrowType == 0 ? 1 : SpecialArrowDamageMultiplicator;
    }

    internal void OnShieldHit()
    {
        AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_shield_hit_wav.Play();
    }

    public override void Reset(int pathIndex, int enemyID, bool activate = true)
    {
        base.Reset(pathIndex, enemyID, activate);
        BehaviourType = MageBehaviourStatesEnum.Walking;
        // Progress threshold for OnUpdate; e.g. with a table value of 0.4 the mage walks until
        // timeDelta exceeds 0.4.
        currentDelta = GameControl.CurrentPathways.GoblinMagePoints[pathIndex];
        offscreenMovementHandled = true;
        isShieldActive = false;
        // DieShield disables these colliders, so a pooled mage must re-enable them before reuse.
        for (int i = 0; i < ShieldColliders.Length; i++)
        {
            ShieldColliders[i].enabled = true;
        }
        isShieldDead = false;
        FirstAttack = true;
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        // The Walking test makes this switch happen only once, because StartIdle moves the state
        // to Attacking.
        if ((timeDelta > currentDelta) && (BehaviourType == MageBehaviourStatesEnum.Walking))
        {
            // Cancelling the update token stops per-frame updates, so the mage stands in place
            // while attacking.
            OnUpdateToken.Cancel();
            StartIdle();
        }
    }

    public CallbackManagement.JobCancellationToken StartAttackToken;

    public CallbackManagement.JobCancellationToken StopJumpToken;
    public CallbackManagement.JobCancellationToken DisappearToken;

    private void StartIdle()
    {
        BehaviourType = MageBehaviourStatesEnum.Attacking;
        AnimationController.IdleEntry.PlayAnimation(true, false);
        StartAttackToken = CallbackManager.DelayedCallback(this, MID_START_ATTACK, AttackDelay);
    }

    [CBMethod]
    private void StartAttack()
    {
        // A dead mage, or one whose shield broke and is teleporting, ends the loop here without
        // scheduling another attack.
        if (!IsAlive || isShieldDead)
            return;
        FirstAttack = false;
        AnimationController.Attack.PlayAnimation();
        AnimationController.IdleEntry.PlayAnimation(true, true);
        StartAttackToken = CallbackManager.DelayedCallback(this, MID_START_ATTACK, AttackDelay);
    }
    public override void OnAttack()
    {
        // Once the shooter is dead no fireball is spawned, though the attack animation has still
        // played.
        if (BaseSingleton<Shooter>.Instance.IsAlive)
        {
            GoblinMageFireBall.Spawn(AttackTransform.position, BaseSingleton<Shooter>.Instance.Target.position, cachedTransform.rotation);
        }
    }

    public override bool Hit(HitTypeEnum hitType, int arrowType, int damage)
    {
        // Any hit first raises the shield if it is not up yet; the damage itself is then handled
        // by the base class.
        ActivateShield();
        return base.Hit(hitType, arrowType, damage);
    }

    protected override bool ValidArrowType(int arrowType)
    {
        return true;
    }

    private bool HasActiveShield
    {
        get
        {
            return m_shieldHealth > 0 && isShieldActive;
        }
    }

    public void ActivateShield()
    {
        // Requires remaining shield health, and runs at most once per life because isShieldActive
        // is cleared only in Reset.
        if (m_shieldHealth > 0 && !isShieldActive)
        {
            shieldHPGUI = HPBarGUI.Spawn(ShieldHPTransform, Properties.ShieldHP, Color.blue);
            goblinMageShield = GoblinMageShield.SpawnShield(this);
            // During the 0.5 second landing window set in OnJumpEnd, the shield comes up without
            // the defend animation and without halting movement.
            if (CurrentAction != ActionEnum.Jumping)
            {
                Defend();
            }
            isShieldActive = true;
            shieldLoop = AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_shield_loop_wav.Play(cachedTransform);
        }
    }
    private GoblinMageShield goblinMageShield;
    private AudioSourceComp shieldLoop;


    [CBMethod]
    private void StopJump()
    {
        CurrentAction = ActionEnum.None;
    }
    public override void OnJumpEnd()
    {
        base.OnJumpEnd();
        CurrentAction = ActionEnum.Jumping;
        // CurrentAction stays Jumping until StopJump clears it 0.5 seconds after landing.
        StopJumpToken = CallbackManager.DelayedCallback(this, MID_STOP_JUMP, 0.5f, true);
    }

    public override bool DieWhileJumping()
    {
        return false;
    }

    internal void Defend()
    {
        // Movement is halted for the defend animation and resumed at the end of DefendEnumerator.
        StopMovement();
        StartCurrentEnumerator(DefendEnumerator());
    }

    private IEnumerator DefendEnumerator()
    {
        CurrentAction = ActionEnum.Suffering;
        AnimationController.Defend.PlayAnimation();

        // The loop queued after the defend matches the behaviour: shield walk while walking, idle
        // while attacking.
        if (BehaviourType == MageBehaviourStatesEnum.Walking)
        {
            AnimationController.ShieldWalkEntry.PlayAnimation(true, true);
        }
        else
        {
            AnimationController.IdleEntry.PlayAnimation(true, true);
        }
        yield return new WaitForSeconds(AnimationController.Defend.Length);
        ResetMovement();
        CurrentAction = ActionEnum.None;
    }

    protected override void UpdateShieldUI()
    {
        base.UpdateShieldUI();
        if (shieldHPGUI != null)
        {
            shieldHPGUI.CurrentHP = m_shieldHealth;
        }
    }

    public override void OnExplosion(Vector3 point, float explosionRadius = 500, bool force = false)
    {
        ActivateShield();
        // The first explosion raises the shield, and since the shield is then active, that same
        // explosion is absorbed by it.
        if (HasActiveShield)
        {
            // Shield damage is ShieldDMG times the special multiplier, e.g. 20 × 3 = 60; a true
            // result from ShieldDamage leads to DieShield.
            if (ShieldDamage(Properties.ShieldDMG * SpecialArrowDamageMultiplicator))
            {
                DieShield();
            }
            else
            {
                HitShield();
            }
        }
        else
        {
            base.OnExplosion(point, explosionRadius, force);
        }
    }

    /// <summary>
    /// Electric and frozen effects only raise the shield; the base handlers are not called.
    /// </summary>
    public override void OnElectricEffectStart(bool force)
    {
        ActivateShield();
    }
    public override void OnFrozenEffectStart()
    {
        ActivateShield();
    }

    public override void DieShield(bool dontPlayAnim = false)
    {
        // Only the first call proceeds, so repeated shield breaks teleport the mage just once.
        if (isShieldDead)
            return;
        isShieldDead = true;

        if (shieldHPGUI != null)
        {
            HPBarGUI.Despawn(shieldHPGUI);
            shieldHPGUI = null;
        }
        goblinMageShield.Hide();
        if (shieldLoop != null)
            shieldLoop.Stop();
        for (int i = 0; i < ShieldColliders.Length; i++)
        {
            ShieldColliders[i].enabled = false;
        }
        Teleport();
    }

    [CBMethod(false)]
    private void StartWalk()
    {
        AnimationController.ShieldWalkEntry.PlayAnimation(false, false);
        OnUpdateToken.Cancel();
        OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE);
    }
    protected override void ForceRun()
    {
        AnimationController.ShieldWalkEntry.PlayAnimation(false, false);
    }

    public override void Idle()
    {
        base.Idle();
        OnDisable();
    }

    private void Teleport()
    {
        // Stopping coroutines ends a running DefendEnumerator so it cannot resume movement, and
        // speed 0 keeps the mage still while WatchOut plays.
        StopAllCoroutines();
        speed = 0;
        AnimationController.WatchOut.PlayAnimation(false, false);
        DisappearToken = CallbackManager.DelayedCallback(this, MID_DISAPPEAR, AnimationController.WatchOut.Length);
    }

    public override void Die(bool setLayer = true)
    {
        base.Die(setLayer);
        // A mage killed during WatchOut must not also run the pending Disappear callback.
        DisappearToken.Cancel();
    }

    [CBMethod]
    private void Disappear()
    {
        OnFinished(false);
        Despawn();
        ObjectPool.Spawn(RESOURCE_NAME_GOBLIN_MAGE_TELEPORT, cachedTransform.position);
        goblinMageShield.Hide();
    }

    private int BallistaDMG
    {
        get
        {
            // ShieldHP divided by NonTowerDMG, truncated; e.g. ShieldHP 300 and NonTowerDMG 3 give
            // 100, so three ballista or lightning hits break a full shield.
            return (int)(Properties.ShieldHP * (1.0f / NonTowerDMG));
        }
    }

    public int NonTowerDMG;

    public override bool DieBallista(Ballista ballista)
    {
        ActivateShield();
        if (HasActiveShield)
        {
            if (ShieldDamage(BallistaDMG))
            {
                DieShield();
            }
            else
            {
                HitShield();
            }

            // With the shield up, the ballista bolt is consumed and a shield hit effect is shown
            // where it was.
            ballista.Despawn();
            HitEffect.InstantiateShield(ballista.cachedTransform.position);

            // Clearing MarkAsDead and returning false tells the caller the mage survived.
            MarkAsDead = false;
            return false;
        }
        else
        {
            return base.DieBallista(ballista);
        }
    }

    public override bool KillByLightning()
    {
        ActivateShield();
        if (HasActiveShield)
        {
            if (ShieldDamage(BallistaDMG))
            {
                DieShield();
            }
            else
            {
                HitShield();
            }

            // Same shield rule and damage as DieBallista, but with no projectile to consume.
            MarkAsDead = false;
            return false;
        }
        else
        {
            return base.KillByLightning();
        }
    }

    #region New Fire

    /// <summary>
    /// Left empty, so starting a fire effect does nothing for the mage; the base handler is not
    /// called.
    /// </summary>
    public override void OnFireEffect()
    {
    }

    /// <summary>
    /// Effect damage goes to the shield while it is up, otherwise straight to health; a lethal
    /// result kills through DieHead.
    /// </summary>
    protected override void OnEffectDamage(HitTypeEnum hitType, int arrowType, int damage)
    {
        ActivateShield();
        if (HasActiveShield)
        {
            if (ShieldDamage(damage))
            {
                DieShield();
            }
            else
            {
                HitShield();
            }
        }
        else
        {
            if (Damage(damage))
            {
                DieHead();
            }
        }
    }
    #endregion

    #region ICallbackReceiver implementation

    public sealed override void OnCallback(int methodID, float time)
    {
        // The base receives every id first; only ids 7 to 10 are handled here.
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_START_ATTACK:
                {
                    StartAttack();
                    break;
                }
            case MID_STOP_JUMP:
                {
                    StopJump();
                    break;
                }
            case MID_START_WALK:
                {
                    StartWalk();
                    break;
                }
            case MID_DISAPPEAR:
                {
                    Disappear();
                    break;
                }
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        StartAttackToken.Cancel();
        StopJumpToken.Cancel();
        DisappearToken.Cancel();
    }
    /// <summary>
    /// Cancels only this class's tokens, without the base tokens that FreeTokens also cancels.
    /// </summary>
    public void FreeTokensGoblinMage()
    {
        StartAttackToken.Cancel();
        StopJumpToken.Cancel();
        DisappearToken.Cancel();
    }
    #endregion
    #endregion Logic
}
