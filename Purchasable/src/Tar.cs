/*
 * Tower tar ability. Activate plays the sound and counts one daily-mission use. While any enemy on
 * the tower is still climbing, it keeps rescheduling a one-shot check. Once none are climbing,
 * OnTarAbility restarts the tar effect, calls OnTarDeath on each enemy and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using CallbackManagement;

public class Tar : TowerAbility, ICallbackReceiver
{
    public const int MID_CHECK_CLIMBING = 0;
    public GameObject TarEffect;

    public JobCancellationToken CheckClimbingToken;


    public override void Activate()
    {
        base.Activate();

        AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_hot_tar_wav.Play();

        DailyMissionManager.Consume(AchievementCategoryType.Use_Special_Ability_Tar, 1);

        if (AnyClimbing)
        {
            CheckClimbingToken = CallbackManager.CallOnce(this, MID_CHECK_CLIMBING, true, false, 1);
        }
        else
        {
            OnTarAbility();
        }
    }

    public bool AnyClimbing
    {
        get
        {
            List<BaseEnemy> EnemiesOnTower = BaseSingleton<GameControl>.Instance.EnemiesOnTower;
            bool anyClimbing=false;
            // The loop stops scanning at the first climbing enemy.
            for (int i = 0, len = EnemiesOnTower.Count; i < len && !anyClimbing; i++)
            {
                anyClimbing |= EnemiesOnTower[i].CurrentAction == BaseEnemy.ActionEnum.Climbing;
            }

            return anyClimbing;
        }
    }
    
    
    [CBMethod]
    public void CheckClimbing()
    {
        if (AnyClimbing)
        {
            // Rechecks later instead of applying tar while an enemy is mid-climb.
            CheckClimbingToken = CallbackManager.CallOnce(this, MID_CHECK_CLIMBING, true, false, 1);
        }
        else
        {
            OnTarAbility();
        }
    }
    public void OnTarAbility()
    {
        GameControl.OnTarStart();
        // Turning the object off and then on restarts the effect even if it was still active.
        TarEffect.SetActive(false);
        TarEffect.SetActive(true);
        for (int i = 0; i < BaseSingleton<GameControl>.Instance.EnemiesOnTower.Count; i++)
            BaseSingleton<GameControl>.Instance.EnemiesOnTower[i].OnTarDeath(i);
        
        // The list is cleared only after the loop, so every enemy is handled first.
        BaseSingleton<GameControl>.Instance.EnemiesOnTower.Clear();
    }

    public void OnCallback(int methodID, float time)
    {
        CheckClimbing();
    }

    public void FreeTokens()
    {
        CheckClimbingToken.Cancel();
    }

    public void OnDisable()
    {
        CheckClimbingToken.Cancel();
    }
}
