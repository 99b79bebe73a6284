/*
 * Drives a goblin enemy by turning body-part hits, deaths and status effects (fire, electric,
 * frozen, tar, explosion) into animations, speed changes and sounds. Multi-step reactions run as
 * coroutines through StartCurrentEnumerator. These set CurrentAction while they play, then put it
 * back to None and call ResetMovement. Smooth changes over time (the turn-around while burning,
 * freezing and thawing) are driven by CallbackManager periodic callbacks that come back through
 * OnCallback by method id, and FreeTokens cancels them. For aiming, the class predicts where the
 * goblin will be by combining interpolation along its path with per-animation position offsets
 * sampled from the enemy database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Purchasable;

/// <summary>
/// Implements ICallbackReceiver so that the periodic callbacks started below are delivered to
/// OnCallback.
/// </summary>
public class GoblinBase : BaseEnemy, CallbackManagement.ICallbackReceiver
{
    protected const float FireDelay = 0.5f;

    public const float FrostTime = 1f;

    private const float Modifier = 0.02f;

    /// <summary>
    /// Method ids passed to PeriodicCallback and switched on in OnCallback, so the three must stay
    /// distinct from each other.
    /// </summary>
    public const int MID_ON_TURN = 4;

    public const int MID_FROZEN_EFFECT_START = 5;

    public const int MID_FROZEN_EFFECT_END = 6;

    /// <summary>
    /// Speed at the moment freezing begins; FrozenEffectStart lerps from it down to zero.
    /// </summary>
    private float frozenEffectStartSpeed;

    /// <summary>
    /// Normal speed measured after ResetMovement when thawing; FrozenEffectEnd ramps from zero up
    /// to it.
    /// </summary>
    private float frozenEffectEndSpeed;

    public Explosion ExplosionScript;

    public GoblinBaseAnimation AnimationController;

    /// <summary>
    /// Makes the off-screen check in OnUpdate run once per Reset.
    /// </summary>
    protected bool offscreenMovementHandled;

    /// <summary>
    /// Path progress value read from the current pathways' off-screen points for this path index;
    /// OnUpdate compares timeDelta against it.
    /// </summary>
    private float OffscreenPositionCheckPoint;

    /// <summary>
    /// Start and end rotations for OnTurn, filled by FireEnumerator before the turn callback
    /// starts.
    /// </summary>
    protected Quaternion currentRot;

    protected Quaternion endRot;

    /// <summary>
    /// Time.frameCount of the last FillCurrentAnim refresh, so the animation scan runs at most once
    /// per frame.
    /// </summary>
    private int frameTime;

    /// <summary>
    /// The kill-cam state found by FillCurrentAnim: currentName is the playing state's name,
    /// validAnim is the kill-cam key it contains, and the rest cache that key's database info,
    /// state, length and time.
    /// </summary>
    private string currentName;

    private string validAnim;

    private AnimationState cached;

    private AnimationStateInfo info;

    private float animLength;

    private float animOldTime;

    /// <summary>
    /// Tokens returned by PeriodicCallback; FreeTokens cancels them.
    /// </summary>
    public CallbackManagement.JobCancellationToken OnTurnToken;

    public CallbackManagement.JobCancellationToken FrozenEffectStartToken;

    public CallbackManagement.JobCancellationToken FrozenEffectEndToken;

    public override void EditorSetup()
    {
        base.EditorSetup();
        // Both lookups include inactive children. The goblin body is the first skinned mesh whose
        // name does not contain "phalanx". Later code null-checks PhalanxRenderer, so a goblin
        // without that mesh is expected.
        GoblinRenderer = this.AnimationController.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true).Find((SkinnedMeshRenderer p) => !p.name.Contains("phalanx"), 0);
        PhalanxRenderer = this.AnimationController.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true).Find((SkinnedMeshRenderer p) => p.name.Contains("phalanx"), 0);
    }

    [CallbackManagement.CBMethodAttribute]
    protected void OnTurn(float f)
    {
        // f is the 0..1 progress of the 0.5 s turn callback. From f = 0.35 onward, every tick sets
        // a negative run speed so the goblin runs back along its path; for example f = 0.5 gives a
        // half-finished rotation and speed = -RunSpeed.
        base.cachedTransform.rotation = Quaternion.Lerp(this.currentRot, this.endRot, f);
        if (f >= 0.35f)
        {
            this.speed = this.Properties.RunSpeed * -1f;
            this.ResetMovement();
        }
    }

    [CallbackManagement.CBMethodAttribute]
    private void FrozenEffectStart(float f)
    {
        // The 1.2 factor brings speed to zero at f ≈ 0.83, before the shader and animation finish;
        // for example f = 0.5 gives 0.6, so speed is 40% of the start speed while the shader level
        // is 0 and the animation speed is 0.5.
        this.speed = Mathf.Lerp(this.frozenEffectStartSpeed, 0f, Mathf.Clamp01(f * 1.2f));
        this.GoblinRenderer.material.SetFloat(ShaderCommon.LEVEL_ID, Mathf.Lerp(1f, -1f, f));
        if (this.PhalanxRenderer != null)
        {
            this.PhalanxRenderer.material.SetFloat(ShaderCommon.LEVEL_ID, Mathf.Lerp(1f, -1f, f));
        }
        this.AnimationController.SetSpeed(Mathf.Lerp(1f, 0f, f));
    }

    [CallbackManagement.CBMethodAttribute]
    private void FrozenEffectEnd(float f)
    {
        // Mirror of FrozenEffectStart over the same 1 s: speed, shader level (-1 to 1) and
        // animation speed all rise linearly together.
        this.speed = Mathf.Lerp(0f, this.frozenEffectEndSpeed, f);
        this.GoblinRenderer.material.SetFloat(ShaderCommon.LEVEL_ID, Mathf.Lerp(-1f, 1f, f));
        if (this.PhalanxRenderer != null)
        {
            this.PhalanxRenderer.material.SetFloat(ShaderCommon.LEVEL_ID, Mathf.Lerp(-1f, 1f, f));
        }
        this.AnimationController.SetSpeed(Mathf.Lerp(0f, 1f, f));
    }

    public override BaseAnimation BaseAnimationController
    {
        get
        {
            return this.AnimationController;
        }
    }

    public override void Reset(int pathIndex, int enemyID, bool activate = true)
    {
        // Clearing the flag lets the one-time off-screen switch fire again after each Reset. Test
        // mode skips the forced run.
        base.Reset(pathIndex, enemyID, activate);
        this.offscreenMovementHandled = false;
        if (!base.testMode)
        {
            this.ForceRun();
        }
        this.OffscreenPositionCheckPoint = GameControl.CurrentPathways.OffScreenPoints[this.m_pathIndex];
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        // Once past the check point, the goblin only switches to its move animation and movement
        // if it is Normal and idle. The flag is set either way, so a goblin that was busy at that
        // moment is not retried.
        if (!this.offscreenMovementHandled && this.timeDelta > this.OffscreenPositionCheckPoint)
        {
            if (this.Status == BaseEnemy.StatusEffect.Normal && this.CurrentAction == BaseEnemy.ActionEnum.None)
            {
                this.StartMoveAnim(true, false);
                this.ResetMovement();
            }
            this.offscreenMovementHandled = true;
        }
    }

    protected virtual void ForceRun()
    {
        // The run animation starts at once without crossfade. Movement is at walk speed while any
        // shield health remains, otherwise at run speed.
        this.AnimationController.RunEntry.PlayAnimation(false, false, true);
        this.m_speed = this.Properties.RunSpeed;
        this.MoveSpeed = ((this.ShieldHealth <= 0) ? this.Properties.RunSpeed : this.Properties.WalkSpeed);
    }

    protected override bool ValidArrowType(int arrowType)
    {
        // Arrow types 1 and 3 are not accepted by this enemy; every other type is.
        return arrowType != 3 && arrowType != 1;
    }

    public override void DieShield(bool dontPlayAnim = false)
    {
        // Does nothing without a shield. Otherwise it first drains the shield with int.MaxValue
        // damage, which the chest and head variants below do not do.
        if (this.Shield == null)
        {
            return;
        }
        this.ShieldDamage(2147483647);
        if (!dontPlayAnim)
        {
            this.ArmorHit();
        }
        this.Shield.Release();
    }

    public override void HitShield()
    {
        this.ArmorHit();
    }

    public override void DieChestShield(bool dontPlayAnim = false)
    {
        if (this.ChestShield == null)
        {
            return;
        }
        if (!dontPlayAnim)
        {
            this.ArmorHit();
        }
        this.ChestShield.Release();
    }

    public override void HitChestShield()
    {
        this.ArmorHit();
    }

    public override void DieHeadShield(bool dontPlayAnim = false)
    {
        if (this.HeadShield == null)
        {
            return;
        }
        if (!dontPlayAnim)
        {
            this.ArmorHit();
        }
        this.HeadShield.Release();
    }

    public override void HitHeadShield()
    {
        this.ArmorHit();
    }

    public override void DieLeg()
    {
        // Each body-part death first stops the current hit or stun coroutine so it cannot restart
        // movement, then plays that part's death animation and hands it to BeginDecomposition.
        base.StopCurrentEnumerator();
        this.AnimationController.LegEntry.PlayAnimation(true, false, true);
        base.StartCoroutine(this.BeginDecomposition(this.AnimationController.LegEntry));
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_death_1_wav.Play();
    }

    public override void HitLeg()
    {
        // A leg hit stuns. Chest and head hits instead stop movement and play a short suffering
        // animation through RundependentEnumerator.
        this.Stun();
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_pain_1_wav.Play();
    }

    public override void DieChest()
    {
        base.StopCurrentEnumerator();
        this.AnimationController.ChestEntry.PlayAnimation(true, false, true);
        base.StartCoroutine(this.BeginDecomposition(this.AnimationController.ChestEntry));
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_death_1_wav.Play();
    }

    public override void HitChest()
    {
        this.StopMovement();
        base.StartCurrentEnumerator(this.ChestHitEnumerator());
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_pain_1_wav.Play();
    }

    public override void DieHead()
    {
        base.StopCurrentEnumerator();
        this.AnimationController.HeadEntry.PlayAnimation(true, false, true);
        base.StartCoroutine(this.BeginDecomposition(this.AnimationController.HeadEntry));
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_death_1_wav.Play();
    }

    public override void HitHead()
    {
        this.StopMovement();
        base.StartCurrentEnumerator(this.HeadHitEnumerator());
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_pain_1_wav.Play();
    }

    public override bool DieWhileJumping()
    {
        // Kills the goblin mid-air and makes its Rigidbody non-kinematic so physics carries the
        // body; it always reports true.
        this.StopMovement();
        base.StopCurrentEnumerator();
        this.Die(true);
        this.AnimationController.FlyDeathEntry.PlayAnimation(true, false, true);
        base.cachedGameObject.GetComponent<Rigidbody>().isKinematic = false;
        return true;
    }

    protected System.Collections.IEnumerator HitEnumerator()
    {
        return this.RundependentEnumerator(this.AnimationController.HitEntry, BaseEnemy.ActionEnum.Suffering);
    }

    protected System.Collections.IEnumerator ChestHitEnumerator()
    {
        return this.RundependentEnumerator(this.AnimationController.ChestHitEntry, BaseEnemy.ActionEnum.Suffering);
    }

    protected System.Collections.IEnumerator HeadHitEnumerator()
    {
        return this.RundependentEnumerator(this.AnimationController.HeadHitEntry, BaseEnemy.ActionEnum.Suffering);
    }

    public override bool DieBallista(Ballista ballista)
    {
        // Electric and frozen goblins do not play the ballista death and return false. Electric
        // lets the base handle the ballista and then applies effect damage. Frozen despawns the
        // bolt, if there is one, and applies an effect hit. Only the remaining statuses play the
        // ballista death and return true.
        if (base.Status == BaseEnemy.StatusEffect.Electric)
        {
            base.DieBallista(ballista);
            this.OnEffectDamage(HitTypeEnum.Effect, 2, 1000);
            return false;
        }
        if (base.Status == BaseEnemy.StatusEffect.Frozen)
        {
            if (ballista != null)
            {
                ballista.Despawn(false);
            }
            this.Hit(HitTypeEnum.Effect, 5, 1000);
            return false;
        }
        base.DieBallista(ballista);
        base.StopCurrentEnumerator();
        this.AnimationController.BallistaEntry.PlayAnimation(true, false, true);
        base.StartCoroutine(this.BeginDecomposition(this.AnimationController.BallistaEntry));
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_death_1_wav.Play();
        return true;
    }

    public override void Stun()
    {
        // Replaces whatever coroutine is current with the stun sequence.
        base.StartCurrentEnumerator(this.StunEnumerator());
    }

    protected virtual System.Collections.IEnumerator StunEnumerator()
    {
        // Suffering lasts for StunDuration plus the stun-exit animation's length. The move
        // animation is queued behind the exit animation so it follows without a gap, and movement
        // resumes only after the exit finishes.
        this.CurrentAction = BaseEnemy.ActionEnum.Suffering;
        this.StopMovement();
        this.AnimationController.StunEntry.PlayAnimation(true, false, true);
        yield return new WaitForSeconds(this.Properties.StunDuration);
        this.AnimationController.StunExitEntry.PlayAnimation(true, false, true);
        this.StartMoveAnim(true, true);
        yield return new WaitForSeconds(this.AnimationController.StunExitEntry.Length);
        this.ResetMovement();
        this.CurrentAction = BaseEnemy.ActionEnum.None;
        yield break;
    }

    public override void Idle()
    {
        base.StopCurrentEnumerator();
        // Stops any running sequence and marks the goblin Idleing; movement is not restarted here.
        this.AnimationController.IdleEntry.PlayAnimation(true, false, true);
        this.CurrentAction = BaseEnemy.ActionEnum.Idleing;
    }

    protected System.Collections.IEnumerator RundependentEnumerator(AnimationEntry playMe, BaseEnemy.ActionEnum actionBefore = BaseEnemy.ActionEnum.Suffering)
    {
        // playMe starts at once and a follow-up loop is queued by status: move animation when
        // Normal, electric loop when Electric, fire run when on Fire. Frozen, Tar and Explosion
        // queue nothing. After playMe's length the action returns to None and movement resets.
        this.CurrentAction = actionBefore;
        playMe.PlayAnimation(true, false, true);
        switch (this.Status)
        {
            case BaseEnemy.StatusEffect.Normal:
                this.StartMoveAnim(true, true);
                break;
            case BaseEnemy.StatusEffect.Electric:
                this.AnimationController.ElectricEffect.PlayAnimation(true, true, true);
                break;
            case BaseEnemy.StatusEffect.Fire:
                this.AnimationController.FireRun.PlayAnimation(true, true, true);
                break;
        }
        yield return new WaitForSeconds(playMe.Length);
        this.CurrentAction = BaseEnemy.ActionEnum.None;
        this.ResetMovement();
        yield break;
    }

    public virtual void ArmorHit()
    {
        // Without an armor-hit animation the goblin keeps moving and the hit has no visible
        // reaction.
        if (this.AnimationController.ArmorHitEntry.AnimationExist())
        {
            this.StopMovement();
            base.StartCurrentEnumerator(this.ArmorHitEnumerator());
        }
    }

    private System.Collections.IEnumerator ArmorHitEnumerator()
    {
        this.CurrentAction = BaseEnemy.ActionEnum.Suffering;
        // Played without crossfade, so the armor reaction starts at once; the move animation is
        // queued behind it.
        this.AnimationController.ArmorHitEntry.PlayAnimation(false, false, true);
        this.StartMoveAnim(true, true);
        yield return new WaitForSeconds(this.AnimationController.ArmorHitEntry.Length);
        this.ResetMovement();
        this.CurrentAction = BaseEnemy.ActionEnum.None;
    }

    public override void StartMoveAnim(bool crossFade = true, bool queued = true)
    {
        // Priority is shield walk, then healthy run, then injured run. The health test is strict;
        // for example 50 of 100 HP gives 0.5, which is not above 0.5, so the injured run is
        // chosen.
        if (this.ShieldHealth > 0)
        {
            this.AnimationController.ShieldWalkEntry.PlayAnimation(crossFade, queued, true);
        }
        else if (this.m_health / (float)this.Properties.HP > 0.5f)
        {
            this.AnimationController.RunEntry.PlayAnimation(crossFade, queued, true);
        }
        else
        {
            this.AnimationController.RunInjuredEntry.PlayAnimation(crossFade, queued, true);
        }
    }

    public override void OnReachedTower(bool playAnim = true)
    {
        // A goblin with a tower-destroy type registers with the flag set to true and plays no
        // climb.
        if (this.TowerDestroyType != TowerDestroyTypeEnum.None)
        {
            BaseSingleton<GameControl>.Instance.AddTowerEnemy(this, true);
        }
        else
        {
            if (playAnim)
            {
                // The count is read before AddTowerEnemy adds this goblin, so the first arrival
                // gets slot 1, the second slot 2 and the third the slot-3 game-over animation; a
                // fourth or later plays nothing.
                switch (BaseSingleton<GameControl>.Instance.EnemiesOnTower.Count)
                {
                    case 0:
                        this.OnTowerEntry1();
                        break;
                    case 1:
                        this.OnTowerEntry2();
                        break;
                    case 2:
                        this.OnTowerEntry3();
                        break;
                }
            }
            BaseSingleton<GameControl>.Instance.AddTowerEnemy(this, false);
        }
    }

    public override void OnExplosion(Vector3 point, float explosionRadius = 500f, bool force = false)
    {
        // Without force, explosions on a dead goblin or on one already exploding are ignored. With
        // force, both checks and the status change are skipped.
        if (!force && (!this.IsAlive || this.Status == BaseEnemy.StatusEffect.Explosion))
        {
            return;
        }
        if (!force)
        {
            this.Status = BaseEnemy.StatusEffect.Explosion;
        }
        // The goblin dies before its shields are released, and the shields are released without
        // armor-hit animations, which would otherwise start a suffering coroutine.
        this.Die(false);
        this.DieChestShield(true);
        this.DieHeadShield(true);
        this.DieShield(true);
        this.ExplosionScript.StartExplosion(point, explosionRadius, 30f);
    }

    protected override void OnFireDeath()
    {
        // The base handling runs first, then any hit coroutine is stopped before the fire death
        // animation and decomposition start.
        base.OnFireDeath();
        base.StopCurrentEnumerator();
        this.AnimationController.FireDeath.PlayAnimation(true, false, true);
        base.StartCoroutine(this.BeginDecomposition(this.AnimationController.FireDeath));
    }

    public override void OnFireEffect()
    {
        // Dead or already burning goblins are ignored. A goblin hit while jumping dies in the air
        // instead of burning.
        if (!this.IsAlive || this.Status == BaseEnemy.StatusEffect.Fire)
        {
            return;
        }
        if (this.CurrentAction == BaseEnemy.ActionEnum.Jumping)
        {
            this.DieWhileJumping();
        }
        else
        {
            this.Status = BaseEnemy.StatusEffect.Fire;
            base.StartCurrentEnumerator(this.FireEnumerator());
        }
    }

    private System.Collections.IEnumerator FireEnumerator()
    {
        this.StopMovement();
        this.AnimationController.FireStop.PlayAnimation(true, false, true);
        this.AnimationController.FireRun.PlayAnimation(true, true, true);
        // Waits until the fire-run crossfade is due to begin, so the turn starts as the run
        // animation blends in.
        yield return new WaitForSeconds(this.AnimationController.FireStop.Length - this.AnimationController.FireRun.CrossfadeDuration);
        this.speed = 0f;
        this.currentRot = base.cachedTransform.rotation;
        // endRot is the current Euler angles with SubY(180f) applied. OnTurn lerps towards it over
        // the 0.5 s callback below.
        this.endRot = Quaternion.Euler(base.cachedTransform.rotation.eulerAngles.SubY(180f));
        this.DieShield(true);
        this.OnTurnToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_ON_TURN, 0.5f, true, false, 0);
        yield break;
    }

    public System.Collections.IEnumerator BeginDecomposition(AnimationEntry entry)
    {
        // Only Normal or burning goblins decompose; for any other status this coroutine just
        // yields one frame and ends.
        if (this.Status == BaseEnemy.StatusEffect.Normal || this.Status == BaseEnemy.StatusEffect.Fire)
        {
            this.Die(false);
            yield return null;
            // The frame wait lets Die take effect before the body starts tilting to match the
            // slope.
            base.StartCoroutine(this.DeathRotationEnumerator());
            yield return base.StartCoroutine(entry.WaitForFinish());
            // This also stops the tilt coroutine and any other coroutine on this behaviour.
            // Because a coroutine that stops itself keeps running until its next yield,
            // StartDecomposition is still reached.
            base.StopAllCoroutines();
            if (this.DecompositionScript != null)
            {
                this.DecompositionScript.StartDecomposition(entry.CurrentAnimName);
            }
        }
        yield return null;
        yield break;
    }

    public System.Collections.IEnumerator DeathRotationEnumerator()
    {
        // Samples the path just ahead of and just behind the current progress, both clamped to
        // 0..1, so DifferenceVector points from the point ahead back to the point behind.
        Vector3 StartPosition = TerrainInfo.Interpolation(BaseSingleton<GameControl>.Instance.PathList[this.PathIndex], Mathf.Clamp01(this.TimeDelta + 0.02f));
        Vector3 EndPosition = TerrainInfo.Interpolation(BaseSingleton<GameControl>.Instance.PathList[this.PathIndex], Mathf.Clamp01(this.TimeDelta - 0.02f));
        Vector3 ForwardPosition = (EndPosition - StartPosition).SetY(0f);
        Vector3 DifferenceVector = EndPosition - StartPosition;
        float DifferenceAngle = Vector3.Angle(ForwardPosition, DifferenceVector);
        Quaternion startRotation = base.cachedTransform.rotation;
        // Rolls the body around Z by the slope angle; for example a rise of 0.1 over a horizontal
        // run of 1 gives about 5.7°. The sign is flipped when the vector rises and by the
        // direction of speed; with speed 0, Mathf.Sign gives 1.
        Quaternion endRotation = Quaternion.Euler(new Vector3(0f, startRotation.eulerAngles.y, DifferenceAngle * (((DifferenceVector.y > 0f) ? -1 : 1) * Mathf.Sign(this.speed))));
        float currentTime = 0f;
        float maxTime = 0.5f;
        // Lerps over 0.5 s using frame time, so the last frame may stop slightly short of
        // endRotation.
        while (currentTime < maxTime)
        {
            base.cachedTransform.rotation = Quaternion.Lerp(startRotation, endRotation, currentTime / maxTime);
            currentTime += Time.deltaTime;
            yield return null;
        }
        yield return null;
        yield break;
    }

    public override void OnElectricEffectStart(bool force)
    {
        // A dead goblin ignores electric even when forced. Otherwise force lets electric replace
        // any status, while without force only a Normal goblin is affected.
        if (!this.IsAlive)
        {
            return;
        }
        if (force || this.Status == BaseEnemy.StatusEffect.Normal)
        {
            this.Status = BaseEnemy.StatusEffect.Electric;
            // Shields are stripped without armor-hit animations, so no suffering coroutine
            // competes with the electric animation.
            this.DieChestShield(true);
            this.DieHeadShield(true);
            this.DieShield(true);
            this.AnimationController.ElectricEffect.PlayAnimation(true, false, true);
            this.speed = this.Properties.ElectricSpeed;
        }
    }

    public override void OnElectricEffectEnd()
    {
        // Ends only a live electric state; other statuses are left as they are.
        if (!this.IsAlive || this.Status != BaseEnemy.StatusEffect.Electric)
        {
            return;
        }
        this.Status = BaseEnemy.StatusEffect.Normal;
        this.StartMoveAnim(true, false);
        this.ResetMovement();
    }

    public override void OnFrozenEffectStart()
    {
        // Only Normal or Electric goblins can freeze.
        if (!this.IsAlive || (this.Status != BaseEnemy.StatusEffect.Normal && this.Status != BaseEnemy.StatusEffect.Electric))
        {
            return;
        }
        // The running coroutine is stopped so it cannot call ResetMovement and overwrite the speed
        // that FrozenEffectStart is ramping down.
        base.StopCurrentEnumerator();
        this.Status = BaseEnemy.StatusEffect.Frozen;
        this.EnsureFrozenMaterial();
        // Must be captured before the callback starts, because each tick lerps from this value.
        this.frozenEffectStartSpeed = this.speed;
        this.FrozenEffectStartToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FROZEN_EFFECT_START, 1f, true, false, 0);
    }

    public override void OnFrozenEffectEnd()
    {
        if (!this.IsAlive || this.Status != BaseEnemy.StatusEffect.Frozen)
        {
            return;
        }
        // Status goes back to Normal first, so ResetMovement computes the normal speed. That speed
        // is stored as the thaw target, and the first callback tick brings speed back to zero
        // before ramping up.
        this.Status = BaseEnemy.StatusEffect.Normal;
        this.EnsureFrozenMaterial();
        this.ResetMovement();
        this.frozenEffectEndSpeed = this.speed;
        this.FrozenEffectEndToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FROZEN_EFFECT_END, 1f, true, false, 0);
        this.StartMoveAnim(true, false);
    }

    public virtual void OnTowerEntry1()
    {
        base.StartCurrentEnumerator(this.TowerEntryEnumerator(this.AnimationController.Tower1Entry, this.AnimationController.Tower1IdleEntry));
    }

    public virtual void OnTowerEntry2()
    {
        base.StartCurrentEnumerator(this.TowerEntryEnumerator(this.AnimationController.Tower2Entry, this.AnimationController.Tower2IdleEntry));
    }

    protected System.Collections.IEnumerator TowerEntryEnumerator(TinyAnimationEntry climbEntry, TinyAnimationEntry idleEntry)
    {
        // The idle loop is queued behind the climb. CurrentAction stays Climbing until the climb
        // finishes and 0.3 s more have passed.
        this.CurrentAction = BaseEnemy.ActionEnum.Climbing;
        climbEntry.PlayAnimation(false, false, true);
        idleEntry.PlayAnimation(true, true, true);
        yield return climbEntry.WaitForFinish();
        yield return new WaitForSeconds(0.3f);
        this.CurrentAction = BaseEnemy.ActionEnum.None;
        yield break;
    }

    public virtual void OnTowerEntry3()
    {
        // The third slot starts no coroutine and leaves CurrentAction unchanged; the game-over
        // loop is queued after the climb.
        this.AnimationController.Tower3Entry.PlayAnimation(false, false, true);
        this.AnimationController.GameOverEntry.PlayAnimation(true, true, true);
    }

    public override void OnTarDeath(int i)
    {
        // Only tower slots 0 and 1 have burn animations; any other index does nothing.
        switch (i)
        {
            case 0:
                this.AnimationController.Tower1BurnEntry.PlayAnimation(true, false, true);
                return;
            case 1:
                this.AnimationController.Tower2BurnEntry.PlayAnimation(true, false, true);
                return;
            default:
                return;
        }
    }

    public override void OnTurnBlack()
    {
        // Assigning through .material gives each renderer its own material instance before the
        // black texture is set.
        this.GoblinRenderer.material.mainTexture = ScriptableObjectBase<Enemies>.Instance.BlackTexture;
        if (this.PhalanxRenderer != null)
        {
            this.PhalanxRenderer.material.mainTexture = ScriptableObjectBase<Enemies>.Instance.BlackTexture;
        }
    }

    /// <summary>
    /// Refreshes the kill-cam cache at most once per frame while an Animation component exists.
    /// currentName is cleared on each refresh; info, cached and validAnim keep their old values
    /// when nothing matches, so callers check currentName.
    /// </summary>
    public void FillCurrentAnim()
    {
        if (this.frameTime != Time.frameCount)
        {
            if (this.AnimationController == null)
            {
                return;
            }
            if (this.AnimationController.cachedAnimation != null)
            {
                this.currentName = null;
                foreach (object obj in this.AnimationController.cachedAnimation)
                {
                    AnimationState animationState = (AnimationState)obj;
                    // A state counts when it is playing, has positive weight and contains a
                    // kill-cam key. If several states qualify, the last one in the iteration wins;
                    // validAnim is the first key contained in that state's name.
                    if (!(animationState == null) && animationState.name != null && this.AnimationController.cachedAnimation.IsPlaying(animationState.name) && this.AnimationController.KillCamAnimations != null && this.AnimationController.KillCamAnimations.Any((string p) => animationState.name.Contains(p)) && animationState.weight > 0f)
                    {
                        this.currentName = animationState.name;
                        this.validAnim = this.AnimationController.KillCamAnimations.Find((string p) => animationState.name.Contains(p));
                    }
                }
                if (!string.IsNullOrEmpty(this.currentName))
                {
                    this.info = Loader<EnemyDatabase>.Instance.AnimationInfos.Find((AnimationStateInfo p) => p.Name == this.validAnim);
                    // The state is looked up by the kill-cam key, not by currentName. When no
                    // state has exactly that name, cached is null and the previous length and time
                    // stay.
                    this.cached = this.AnimationController.cachedAnimation[this.validAnim];
                    if (this.cached != null)
                    {
                        this.animLength = this.cached.length;
                        this.animOldTime = this.cached.time;
                    }
                }
                this.frameTime = Time.frameCount;
            }
        }
    }

    public override bool PositionsSampledAtTimeDelta(float[] times, HitTypeEnum where)
    {
        // Fills one ArrowPhysic target per entry of times. It returns false and writes nothing
        // when no kill-cam animation or database info is present.
        this.FillCurrentAnim();
        if (string.IsNullOrEmpty(this.currentName) || this.info == null)
        {
            return false;
        }
        float num = 0f;
        float num2 = 0f;
        if (!string.IsNullOrEmpty(this.currentName))
        {
            num = this.animLength;
            // Wraps the current animation time into the clip length by repeated subtraction; for
            // example 2.3 with a length of 1 gives 0.3.
            for (num2 = this.animOldTime; num2 > num; num2 -= num)
            {
            }
        }
        Vector3 zero = Vector3.zero;
        float timeDelta = this.TimeDelta;
        float num3 = this.speed;
        Vector3[] path = BaseSingleton<GameControl>.Instance.PathList[this.PathIndex];
        for (int i = 0; i < times.Length; i++)
        {
            zero.x = 0f;
            zero.y = 0f;
            zero.z = 0f;
            if (!string.IsNullOrEmpty(this.currentName))
            {
                float num4 = num2 + times[i];
                while (num4 > num)
                {
                    num4 -= num;
                }
                float num5 = 1f / this.info.Delay;
                List<AnimationStateEntry> entries = this.info.GetEntries(where);
                // Entries are sampled every info.Delay seconds. For example, with Delay 0.05,
                // current time 0.12 and offset 0.2, the indices are 2 and 6, so the offset is
                // entries[6] - entries[2]. An index past the list end leaves the offset at zero.
                int index = Mathf.FloorToInt(num2 * num5);
                int index2 = Mathf.FloorToInt(num4 * num5);
                if (index2 < entries.Count && index < entries.Count)
                {
                    zero = entries[index2].Position - entries[index].Position;
                }
            }
            // The path position advances by times[i] × SpeedModifier × speed from the current
            // progress, and the animation offset of the chosen body part is added to it.
            ArrowPhysic.TargetPositions[i] = TerrainInfo.Interpolation(path, timeDelta + times[i] * SpeedModifier * num3) + zero;
        }
        return true;
    }

    public override bool PositionSampledAtTimeDelta(float time, HitTypeEnum where)
    {
        this.FillCurrentAnim();
        Vector3 zero = Vector3.zero;
        if (!string.IsNullOrEmpty(this.currentName) && this.info != null)
        {
            float num = this.animLength;
            float num2 = this.animOldTime;
            while (num2 > num)
            {
                num2 -= num;
            }
            float num3 = num2 + time;
            while (num3 > num)
            {
                num3 -= num;
            }
            float num4 = 1f / this.info.Delay;
            List<AnimationStateEntry> entries = this.info.GetEntries(where);
            int index = Mathf.FloorToInt(num2 * num4);
            int index2 = Mathf.FloorToInt(num3 * num4);
            if (index2 < entries.Count && index < entries.Count)
            {
                zero = entries[index2].Position - entries[index].Position;
            }
            // The single-sample variant scales path advance by time / 100 × speed; for example
            // time 0.5 and speed 2 add 0.01 to TimeDelta.
            ArrowPhysic.TargetPositions[0] = TerrainInfo.Interpolation(BaseSingleton<GameControl>.Instance.PathList[this.PathIndex], this.TimeDelta + time / 100f * this.speed) + zero;
            return true;
        }
        // Slot 0 is written with a zero vector on failure as well, so it never keeps an earlier
        // prediction.
        ArrowPhysic.TargetPositions[0] = Vector3.zero;
        return false;
    }

    protected override void OnBeforeDestroy()
    {
        base.OnBeforeDestroy();
        // Spawns a Dandelion at the head collider's position after the base teardown.
        Dandelion.Spawn(this.HeadCollider.transform.position);
    }

    public override void OnJumpStart()
    {
        // Ignores repeated jump starts. Speed switches to the status-based fly speed, and the fly
        // loop is queued behind the jump animation.
        if (this.CurrentAction == BaseEnemy.ActionEnum.Jumping)
        {
            return;
        }
        base.OnJumpStart();
        this.CurrentAction = BaseEnemy.ActionEnum.Jumping;
        this.speed = this.StatusBasedFlySpeed;
        this.AnimationController.JumpEntry.PlayAnimation(true, false, true);
        this.AnimationController.FlyEntry.PlayAnimation(true, true, true);
    }

    public override void OnJumpEnd()
    {
        // Only a jumping goblin lands. The landing sequence keeps CurrentAction at PrepareToLand
        // until the land animation ends.
        if (this.CurrentAction != BaseEnemy.ActionEnum.Jumping)
        {
            return;
        }
        base.OnJumpEnd();
        this.speed = this.StatusBasedRunSpeed;
        base.StartCurrentEnumerator(this.OnJumpEndEnumerator(BaseEnemy.ActionEnum.PrepareToLand));
    }

    protected System.Collections.IEnumerator OnJumpEndEnumerator(BaseEnemy.ActionEnum actionBefore)
    {
        // Runs the landing sequence as a nested coroutine, so this enumerator ends when it does.
        yield return base.StartCoroutine(this.RundependentEnumerator(this.AnimationController.LandEntry, actionBefore));
        yield break;
    }

    public override void OnSlide()
    {
        base.OnSlide();
        // Tar status is set after the base slide handling, and the slide animation starts with a
        // crossfade.
        this.Status = BaseEnemy.StatusEffect.Tar;
        this.AnimationController.TarSlideEntry.PlayAnimation(true, false, true);
    }

    public override void SampleTowerEntry1()
    {
        // Queues the tower idle without crossfade.
        this.AnimationController.Tower1IdleEntry.PlayAnimation(false, true, true);
    }

    public override void SampleTowerEntry2()
    {
        this.AnimationController.Tower2IdleEntry.PlayAnimation(false, true, true);
    }

    public override void OnDifferentEnding()
    {
        base.OnDifferentEnding();
        // Only goblins with a tower-destroy type trigger a tower explosion.
        if (this.TowerDestroyType != TowerDestroyTypeEnum.None)
        {
            BaseSingleton<GameControl>.Instance.Explode(this.TowerDestroyType);
        }
    }

    public override void DwarfTowerAbilityDeath()
    {
        base.DwarfTowerAbilityDeath();
        // Spawns the lightning effect at the left leg collider, then kills and despawns the goblin
        // at once.
        BaseSingleton<GlobalPool>.Instance.LightningKill.Spawn(this.LegLeftCollider.transform.position);
        this.Die(true);
        this.Despawn(false);
    }

    public override void OnCallback(int methodID, float time)
    {
        // The base gets every callback first; only this class's three ids are handled here.
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_ON_TURN:
                this.OnTurn(time);
                break;
            case MID_FROZEN_EFFECT_START:
                this.FrozenEffectStart(time);
                break;
            case MID_FROZEN_EFFECT_END:
                this.FrozenEffectEnd(time);
                break;
        }
    }

    public override void FreeTokens()
    {
        // Cancels this class's tokens after the base tokens.
        base.FreeTokens();
        this.OnTurnToken.Cancel();
        this.FrozenEffectStartToken.Cancel();
        this.FrozenEffectEndToken.Cancel();
    }

    /// <summary>
    /// Cancels only this class's three tokens and leaves base tokens running.
    /// </summary>
    public void FreeTokensGoblinBase()
    {
        this.OnTurnToken.Cancel();
        this.FrozenEffectStartToken.Cancel();
        this.FrozenEffectEndToken.Cancel();
    }
}
