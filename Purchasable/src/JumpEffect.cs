/*
 * Jump zone effect. IsStart marks the zone's role, and an enemy whose status is Fire gets the
 * opposite call: OnJumpEnd at a start zone and OnJumpStart at an end zone.
 */
using UnityEngine;

public class JumpEffect : MonoBehaviour, IEffect
{
    public bool IsStart;
    /// <summary>
    /// Constant -1, the same for every jump zone.
    /// </summary>
    public int ID => -1;
    public BaseEnemy.StatusEffect EffectType => BaseEnemy.StatusEffect.Jumping;

    public void StartEffect(BaseEnemy enemy)
    {
        if (IsStart)
        {
            if (enemy.Status != BaseEnemy.StatusEffect.Fire)
            {
                enemy.OnJumpStart();
                
            }
            else
            {
                enemy.OnJumpEnd();

            }
        }
        else
        {
            if(enemy.Status!=BaseEnemy.StatusEffect.Fire)
                enemy.OnJumpEnd();
            else
            {
                enemy.OnJumpStart();

            }
        }
        
    }

    public void StopEffect(BaseEnemy enemy)
    {
    }

    public void ForceEnableEffect(BaseEnemy enemy)
    {
    }
}
