/*
 * Runs an underground goblin that digs up at a per-path point, alternates look-outs and rock
 * throws during a countdown, then jumps out. Reset hides the goblin and starts a hole effect.
 * EnableGoblin waits a random look-out delay, after which AfterDelay shows the goblin, starts a
 * countdown bar and begins the WatchOut/Throw loop. When the countdown ends, PrepareJumpOut
 * switches to AsScout, and the next loop step calls JumpOut instead of rescheduling. While
 * watching or throwing, any non-effect hit kills at once with a matching death animation.
 */
using UnityEngine;
using PoolManagement;

using CallbackManagement;

public sealed class GoblinMiner : GoblinBase, ICallbackReceiver
{
    #region Constants

    private const string RESOURCE_NAME_GOBLIN_HOLE = "GoblinHole";
    private const string RESOURCE_NAME_GOBLIN_MINER_ROCK = "GoblinMinerRock";

    public const int MID_AFTER_DELAY = 7;
    public const int MID_ACTIVATE_H_P_BAR = 8;
    public const int MID_UPDATE_TIMER = 9;
    public const int MID_PREPARE_JUMP_OUT = 10;
    public const int MID_THROW = 11;
    public const int MID_WATCH_OUT = 12;
    #endregion
    #region Fields

    public Transform AttackTranform;
    public Transform TimerTransform;
    private HPBarGUI timerGUI;

    /// <summary>
    /// Pause added after each WatchOut or Throw animation before the next step fires.
    /// </summary>
    public float DelayBetweenAnimations = 0.2f;

    #endregion

    private enum MinerBehaviourTypeEnum
    {
        AsScout = 0,
        Watch = 1,
        Throw = 2,
    }

    /// <summary>
    /// Replaces the base start of movement: it only stores the countdown range read by AfterDelay,
    /// and StartMoveAsScout calls the base version instead.
    /// </summary>
    public override void StartMoveOnReset()
    {
        StartDelay = Properties.TimeLow;
        EndDelay = Properties.TimeHigh;
    }

    #region Logic
    private MinerBehaviourTypeEnum BehaviourType;
    private float StartDelay;
    private float EndDelay;
    /// <summary>
    /// False while the goblin is still hidden in the hole; ballista and lightning deaths use it to
    /// show the goblin and remove the hole first.
    /// </summary>
    private bool isDiggingAnimationEnded;

    private GoblinHole Hole; 
    public override void Reset(int pathIndex, int enemyID, bool activate = true)
    {
        base.Reset(pathIndex, enemyID, activate);
        AnimationController.WatchOut.Sample();
        TimeDelta = GameControl.CurrentPathways.GoblinMinerPoints[pathIndex];
        // Placed on the path at the per-path miner point, then hidden while the hole effect plays.
        cachedTransform.position = TerrainInfo.Interpolation(BaseSingleton<GameControl>.Instance.PathList[PathIndex], TimeDelta);
        cachedGameObject.SetActive(false);
        Hole = ObjectPool.Instantiate<GoblinHole>(RESOURCE_NAME_GOBLIN_HOLE, cachedTransform.position);
        Hole.StartEffect(this);
        isDiggingAnimationEnded = false;
    }

    public Vector2 LookOutDelay;
    public float ActivateHPDelay;

    private float currentDelay;

    public CallbackManagement.JobCancellationToken AfterDelayToken;
    public void EnableGoblin()
    {
        // Look-out delay drawn from LookOutDelay.x to LookOutDelay.y seconds before AfterDelay
        // runs.
        currentDelay = Random.Range(LookOutDelay.x, LookOutDelay.y);
        AfterDelayToken = CallbackManager.DelayedCallback(this, MID_AFTER_DELAY, currentDelay);
    }

    [CBMethod]
    public void AfterDelay()
    {
        // Countdown length drawn from the TimeLow to TimeHigh range stored by StartMoveOnReset.
        currentDelay = Random.Range(StartDelay, EndDelay);
        ActivateHPBarToken = CallbackManager.DelayedCallback(this, MID_ACTIVATE_H_P_BAR, ActivateHPDelay);
        // Calls UpdateTimer with progress during currentDelay seconds and PrepareJumpOut at the
        // end; the returned token is kept as PrepareJumpOutToken.
        PrepareJumpOutToken = CallbackManager.PeriodicCallback(this, MID_UPDATE_TIMER, MID_PREPARE_JUMP_OUT, currentDelay);
        cachedGameObject.SetActive(true);
        isDiggingAnimationEnded = true;
        StartEffectCheck();
        BehaviourType = MinerBehaviourTypeEnum.Watch;
        // Starts the loop; each step schedules the other after its animation length plus
        // DelayBetweenAnimations.
        WatchOut();
    }

    public override bool DieBallista(Ballista ballista)
    {
        // A goblin killed while still hidden is shown and its hole removed, so the death is
        // visible.
        if (!isDiggingAnimationEnded)
        {
            cachedGameObject.SetActive(true);
            Hole.StartDespawn();
        }
        return base.DieBallista(ballista);
    }

    public override bool KillByLightning()
    {
        if (!isDiggingAnimationEnded)
        {
            cachedGameObject.SetActive(true);
            Hole.StartDespawn();
        }
        return base.KillByLightning();
    }

    public CallbackManagement.JobCancellationToken ActivateHPBarToken;
    [CBMethod]
    public void ActivateHPBar()
    {
        // The bar's maximum is the countdown length; UpdateTimer drains it.
        timerGUI = HPBarGUI.Spawn(TimerTransform, currentDelay, Color.blue);
    }

    public CallbackManagement.JobCancellationToken UpdateTimerToken;
    [CBMethod]
    private void UpdateTimer(float f)
    {
        if (timerGUI != null)
        {
            // Remaining countdown seconds, e.g. currentDelay 6 and f 0.25 give 4.5.
            timerGUI.CurrentHP = currentDelay * (1f - f);
        }
    }

    public CallbackManagement.JobCancellationToken PrepareJumpOutToken;
    [CBMethod]
    public void PrepareJumpOut()
    {
        // AsScout makes the next pending Throw or WatchOut callback jump out instead of continuing
        // the loop.
        BehaviourType = MinerBehaviourTypeEnum.AsScout;
        HideTimer();
    }


    public CallbackManagement.JobCancellationToken ThrowToken;
    [CBMethod]
    public void Throw()
    {
        // Once the countdown has ended, the goblin jumps out and no further step is scheduled.
        if (BehaviourType == MinerBehaviourTypeEnum.AsScout)
        {
            JumpOut();
            return;
        }
        BehaviourType = MinerBehaviourTypeEnum.Throw;
        AnimationController.Throw.PlayAnimation(false, false);
        WatchOutToken.Cancel();
        // The next WatchOut is also stored in WatchOutToken, so cancelling that one token stops
        // the loop whichever step is pending.
        WatchOutToken = CallbackManager.DelayedCallback(this, MID_WATCH_OUT, AnimationController.Throw.Length + DelayBetweenAnimations);
    }

    public CallbackManagement.JobCancellationToken WatchOutToken;
    [CBMethod]
    public void WatchOut()
    {
        if (BehaviourType == MinerBehaviourTypeEnum.AsScout)
        {
            JumpOut();
            return;
        }
        BehaviourType = MinerBehaviourTypeEnum.Watch;
        AnimationController.WatchOut.PlayAnimation(false, false);

        WatchOutToken.Cancel();
        WatchOutToken = CallbackManager.DelayedCallback(this, MID_THROW, AnimationController.WatchOut.Length + DelayBetweenAnimations);
    }

    public void OnThrowRock()
    {
        // The rock's Reset sets the game's override path to this goblin's path, after the rock has
        // been shot.
        var rock = ObjectPool.Spawn<GoblinMinerRock>(RESOURCE_NAME_GOBLIN_MINER_ROCK, cachedTransform.position);
        rock.Shoot();
        rock.Reset(PathIndex);
    }

    public void JumpOut()
    {
        AnimationController.JumpOut.PlayAnimation(false, false);
        HideTimer();
    }

    public override void Die(bool setLayer = true)
    {
        base.Die(setLayer);
        HideTimer();
        // Cancels the countdown and loop callbacks so none fire on the dead goblin.
        FreeTokens();
    }

    public void HideTimer()
    {
        if (timerGUI != null)
        {
            HPBarGUI.Despawn(timerGUI);
            timerGUI = null;
        }
    }

    public void StartMoveAsScout()
    {
        base.StartMoveOnReset();
    }

    public override void Idle()
    {
        base.Idle();
        OnDisable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // A hole still present is despawned when the goblin is disabled, including through Idle.
        if(Hole != null)
        {
            Hole.StartDespawn();
        }
    }
    #endregion

    #region Overrides
    public override bool Hit(HitTypeEnum hitType, int arrowType, int damage)
    {
        // Effect hits are passed on with 100000 damage, whatever damage was given.
        if(hitType == HitTypeEnum.Effect)
        {
            return base.Hit(hitType, arrowType, 100000);
        }
        // While watching or throwing, any other hit kills at once and reports true; only an
        // AsScout goblin takes normal damage.
        if (BehaviourType == MinerBehaviourTypeEnum.Throw)
        {
            DieThrow();
            return true;
        }
        if (BehaviourType == MinerBehaviourTypeEnum.Watch)
        {
            DieWatch();
            return true;
        }
        return base.Hit(hitType, arrowType, damage);
    }

    public override void OnFireEffect()
    {
        // Fire goes through Hit as an effect hit, so it takes the 100000-damage path.
        Hit(HitTypeEnum.Effect, 2, 100000);
    }

    public void DieWatch()
    {
        // Cancelling WatchOutToken drops the pending loop step, so WatchOut or Throw cannot play
        // after the death animation.
        WatchOutToken.Cancel();
        StopCurrentEnumerator();
        AnimationController.WatchOutDeath.PlayAnimation();
        StartCoroutine(BeginDecomposition(AnimationController.WatchOutDeath));
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_death_1_wav.Play();
    }

    public void DieThrow()
    {
        WatchOutToken.Cancel();
        StopCurrentEnumerator();
        AnimationController.ThrowDeath.PlayAnimation();
        StartCoroutine(BeginDecomposition(AnimationController.ThrowDeath));
        AudioManagerGenerated.Assets_SoundSFX_Goblin_voice_goblin_death_1_wav.Play();
    }

    #endregion Overrides

    #region ICallbackReceiver implementation

    public sealed override void OnCallback(int methodID, float time)
    {
        // The base receives every id first; ids 7 to 12 are handled here.
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_AFTER_DELAY:
                {
                    AfterDelay();
                    break;
                }
            case MID_ACTIVATE_H_P_BAR:
                {
                    ActivateHPBar();
                    break;
                }
            case MID_UPDATE_TIMER:
                {
                    UpdateTimer(time);
                    break;
                }
            case MID_PREPARE_JUMP_OUT:
                {
                    PrepareJumpOut();
                    break;
                }
            case MID_THROW:
                {
                    Throw();
                    break;
                }
            case MID_WATCH_OUT:
                {
                    WatchOut();
                    break;
                }
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        AfterDelayToken.Cancel();
        ActivateHPBarToken.Cancel();
        UpdateTimerToken.Cancel();
        PrepareJumpOutToken.Cancel();
        ThrowToken.Cancel();
        WatchOutToken.Cancel();
    }
    /// <summary>
    /// Cancels only this class's tokens, without the base tokens.
    /// </summary>
    public void FreeTokensGoblinMiner()
    {
        AfterDelayToken.Cancel();
        ActivateHPBarToken.Cancel();
        UpdateTimerToken.Cancel();
        PrepareJumpOutToken.Cancel();
        ThrowToken.Cancel();
        WatchOutToken.Cancel();
    }
    #endregion
}
