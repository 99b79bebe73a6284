/*
 * Relays parameterless calls from its object to gameplay code. Most handlers cast the shared
 * Target to an enemy, miner, bomber, hole, mage or trap type and call one method on it; a few call
 * the Shooter or TutorialControl singletons instead. Target must be assigned before any handler
 * runs.
 */
using UnityEngine;
using Purchasable;

public class AnimationEventForwarder : SerializedMonoField
{
    public override void EditorSetup()
    {
        base.EditorSetup();
        // Looks upward for a BaseEnemy first and falls back to a GoblinHole only when none is
        // found, so an enemy in the parent chain takes precedence.
        Target = GetComponentInParent<BaseEnemy>();

        if (Target == null)
            Target = GetComponentInParent<GoblinHole>();
    }

    /// <summary>
    /// These accessors use a plain cast, so a handler whose type does not match the stored Target
    /// throws InvalidCastException.
    /// </summary>
    private BaseEnemy Enemy
    {
        get { return (BaseEnemy)Target; }
    }

    private GoblinMiner Miner
    {
        get { return (GoblinMiner)Target;  }
    }

    private GoblinBomber Bomber
    {
        get { return (GoblinBomber)Target; }
    }

    private GoblinHole Hole
    {
        get { return (GoblinHole) Target; }
    }

    private GoblinMage Mage
    {
        get { return (GoblinMage)Target; }
    }

    private BaseTrapWithAnim BaseTrapWithAnim
    {
        get { return (BaseTrapWithAnim)Target; }
    }

    public void OnBearTrapEnded()
    {
        BaseTrapWithAnim.OnAnimFinished();
    }

    public void OnArmorHitEnded() 
    {
    }

    public void OnTurnBlack()
    {
        Enemy.OnTurnBlack();
    }

    public void DestroyEnemy()
    {
        Enemy.Despawn(false);   
    }

    public void ExplodeTower()
    {
        Enemy.ExplodeTower();
    }

    public void OnFootStep()
    {
        Enemy.OnFootStep();
    }

    public void Pause()
    {
    }

    public void OnAttack()
    {
        Enemy.OnAttack();
    }

    public void OnShooterKill()
    {
        Shooter.Instance.OnFall();
        Shooter.Instance.OnKill();
    }

    public void OnMinerAttack()
    {
        Miner.OnThrowRock();
    }

    public void OnHoleDigged()
    {
        Hole.Callback();
    }

    public void StartRun()
    {
        Miner.StartMoveAsScout();
    }

    public void HitTheGround()
    {
        Enemy.OnHitTheGround();
    }

    public void AdvanceTutorial()
    {
        TutorialControl.Instance.ConsumeSignal();
    }

    public void OnBombReachGround()
    {
        Bomber.OnBombReachedGround();
    }
}
