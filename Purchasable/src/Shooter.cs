/*
 * Singleton for the player's archer: it keeps hit points and a lazily spawned HP bar, and picks
 * animations and sounds from its status and character type. It also poses the aim and bow pull
 * while shooting. Status goes from Normal to Shooting through StartShooting and back to Normal
 * after PlayArrow or StopAll. A hit sets Pain, and death, an explosion or a kill sets Dead.
 * Refills and the return from pain to Shooting run as callbacks dispatched by OnCallback, and
 * FreeTokens and OnDisable cancel them.
 */
using System.Runtime.CompilerServices;
using CallbackManagement;
using RalroRo.Helpers;
using UnityEngine;

public class Shooter : BaseSingleton<Shooter>, ICallbackReceiver
{
	public enum CharacterStatusEnum
	{
		Normal,
		Pain,
		Dead,
		Shooting
	}

	public const int MID_ON_REFILL = 0;

	public const int MID_ON_REFILL_END = 1;

	public const int MID_RESTORE_SHOOTING_STATE = 2;

	private int startHP;

	public Transform HPTransform;

	private HPBarGUI hpGUI;

	public LevelSettingTypeEnum Type;

	public Transform Target;

	public Animation Anim;

	public string ShootingAnimName = "shooting";

	public string IdleAnimName = "idle";

	public string ExplosionAnimName = "fall";

	public string DeathAnimName = "death";

	public string PainAnimName = "pain";

	public CharacterStatusEnum status;

	private int hp;

	public JobCancellationToken OnRefillToken;

	public JobCancellationToken RestoreShootingStateToken;

	public bool IsDamaged
	{
		get
		{
			return HP < BaseHP;
		}
	}

	public bool IsHeavilyDamaged
	{
		get
		{
			// With a BaseHP of 100, this is true below 35.
			return HP < BaseHP * 0.35f;
		}
	}

	private int BaseHP
	{
		get
		{
			// Base HP comes from the Shooters table at this character type's index.
			return ScriptableObjectBase<Shooters>.Instance.HPs[TypeInt];
		}
	}

	protected HPBarGUI HPGUI
	{
		get
		{
			// Spawns the bar on first use, so any positive HP write brings it back after
			// FreeHPGUI.
			return hpGUI ?? (hpGUI = HPBarGUI.Spawn(HPTransform, BaseHP));
		}
	}

	public int TypeInt
	{
		get
		{
			return (int)Type;
		}
	}

	public bool IsAlive { get; private set; }

	protected int HP
	{
		get
		{
			return hp;
		}
		set
		{
			hp = value;
			// At zero or below, the bar is removed instead of updated.
			if (hp > 0)
			{
				HPGUI.CurrentHP = hp;
			}
			else
			{
				FreeHPGUI();
			}
		}
	}

	public void ShowRewardAnimation()
	{
		Refill();
	}

	[CBMethod]
	private void OnRefill(float percentage)
	{
		// Moving from 40 toward 100, a percentage of 0.5 gives 70.
		HP = MathfHelper.LerpUnClamped(startHP, BaseHP, percentage);
	}

	[CBMethod(false)]
	private void OnRefillEnd()
	{
		RalroRoSingleton<RewardGUI>.Instance.OnRewardAnimationFinished();
		FreeHPGUI();
	}

	private void Refill()
	{
		// Captures the starting HP before the 1-second run, which ends with OnRefillEnd.
		startHP = HP;
		OnRefillToken = CallbackManager.PeriodicCallback(this, MID_ON_REFILL, MID_ON_REFILL_END, 1f);
	}

	[CBMethod]
	public void RestoreShootingState()
	{
		status = CharacterStatusEnum.Shooting;
	}

	public void FreeHPGUI()
	{
		if (hpGUI != null)
		{
			HPBarGUI.Despawn(hpGUI);
			hpGUI = null;
		}
	}

	public override void RalroRoAwake()
	{
		base.RalroRoAwake();
		IsAlive = true;
		// Writes the field directly rather than through HP, so no HP bar is spawned at wake.
		hp = BaseHP;
		status = CharacterStatusEnum.Normal;
	}

	public void HitSound()
	{
		switch (Type)
		{
		case LevelSettingTypeEnum.Man:
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_adam_pain01_wav.Play();
			break;
		case LevelSettingTypeEnum.Dwarf:
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_dwarf_pain_wav.Play();
			break;
		case LevelSettingTypeEnum.Elf:
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_lili_pain01_wav.Play();
			break;
		}
	}

	public void DeathSound()
	{
		switch (Type)
		{
		case LevelSettingTypeEnum.Man:
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_adam_death_wav.Play();
			break;
		case LevelSettingTypeEnum.Dwarf:
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_dwarf_death_wav.Play();
			break;
		case LevelSettingTypeEnum.Elf:
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_lili_death_wav.Play();
			break;
		}
	}

	public void PlayArrow()
	{
		// Both clips follow the game speed-up factor. Idle is queued after the shot, and status
		// returns to Normal so StartShooting can run again.
		Anim[ShootingAnimName].speed = BaseSingleton<GameControl>.Instance.SpeedUpFactor;
		Anim[IdleAnimName].speed = BaseSingleton<GameControl>.Instance.SpeedUpFactor;
		Anim.Stop();
		Anim.Play(ShootingAnimName);
		Anim.CrossFadeQueued(IdleAnimName);
		AudioManagerGenerated.Assets_Resources_SoundSFX_BOW_Release_Arrow_mono_wav.Play();
		status = CharacterStatusEnum.Normal;
	}

	public void StopAll()
	{
		Anim[ShootingAnimName].speed = BaseSingleton<GameControl>.Instance.SpeedUpFactor;
		Anim[IdleAnimName].speed = BaseSingleton<GameControl>.Instance.SpeedUpFactor;
		Anim.Stop();
		Anim.Play(IdleAnimName);
		status = CharacterStatusEnum.Normal;
	}

	public void OnExplosion()
	{
		// An aim in progress is stopped and the spawner's indicator cleared before the fall plays.
		if (status == CharacterStatusEnum.Shooting)
		{
			Anim.Stop();
			BaseSingleton<ArrowSpawner>.Instance.ForceClearIndicator();
		}
		Anim[Instance.ExplosionAnimName].speed = BaseSingleton<GameControl>.Instance.SpeedUpFactor;
		Anim.CrossFade(Instance.ExplosionAnimName);
		status = CharacterStatusEnum.Dead;
		IsAlive = false;
		DeathSound();
		FreeHPGUI();
	}

	public void OnHit(int damage, string killerName)
	{
		// Damage and blood still apply after the game has ended or the shooter has died; only the
		// reactions below are skipped.
		HP -= damage;
		BloodPool.Spawn(Target.position);
		if (BaseSingleton<GameControl>.Instance.IsEndGameHandled || !IsAlive)
		{
			return;
		}
		if (HP <= 0)
		{
			IsAlive = false;
			DeathSound();
			status = CharacterStatusEnum.Dead;
			GameControl.Defeat(killerName);
			Anim.Stop();
			Anim.CrossFade(DeathAnimName);
			return;
		}
		HitSound();
		Anim.Stop();
		Anim.CrossFade(PainAnimName);
		if (status != CharacterStatusEnum.Shooting)
		{
			Anim.CrossFadeQueued(IdleAnimName);
		}
		else
		{
			// Replaces any pending restore, so repeated hits push the return to Shooting to the
			// end of the latest pain clip.
			RestoreShootingStateToken.Cancel();
			RestoreShootingStateToken = CallbackManager.DelayedCallback(this, MID_RESTORE_SHOOTING_STATE, Anim[PainAnimName].length);
		}
		// Status becomes Pain in both branches, so SetShooterState ignores input until the restore
		// runs.
		status = CharacterStatusEnum.Pain;
	}

	public void StartShooting()
	{
		// Only a Normal shooter can start aiming; any other status is ignored.
		if (status != CharacterStatusEnum.Normal)
		{
			return;
		}
		Anim.Stop();
		status = CharacterStatusEnum.Shooting;
	}

	internal void SetShooterState(Vector3 force, float animAngle, bool skipCheck = false)
	{
		// skipCheck forces the pose regardless of status, game over or death.
		if (!skipCheck && (status != CharacterStatusEnum.Shooting || GameControl.IsGameOver || !IsAlive))
		{
			return;
		}
		ArrowSpawner arrowSpawner = BaseSingleton<ArrowSpawner>.Instance;
		AnimationState animationState = Anim["aim"];
		animationState.layer = 1;
		// Aim and pull are frozen clips (speed 0) on layers 1 and 2. Their normalized times come
		// from the angle within angleClamp and force.x within xClamp, rounded to 3 decimals, and
		// Sample applies the pose at once.
		animationState.normalizedTime = MathfHelper.RoundToPrecision(MathfHelper.Percentage(animAngle, arrowSpawner.angleClamp.x, arrowSpawner.angleClamp.y), 3);
		animationState.weight = 1f;
		animationState.speed = 0f;
		Anim.Play("aim");
		AnimationState animationState2 = Anim["pulling"];
		animationState2.layer = 2;
		animationState2.normalizedTime = MathfHelper.RoundToPrecision(MathfHelper.Percentage(force.x, arrowSpawner.xClamp.x, arrowSpawner.xClamp.y), 3);
		animationState2.weight = 1f;
		animationState2.speed = 0f;
		Anim.Play("pulling");
		Anim.Sample();
	}

	public void OnFall()
	{
		BloodPool.Spawn(Target.position);
		FreeHPGUI();
	}

	public void OnKill()
	{
		status = CharacterStatusEnum.Dead;
		Anim.CrossFade(DeathAnimName);
		FreeHPGUI();
	}

	public void OnCallback(int methodID, float time)
	{
		switch (methodID)
		{
		case MID_ON_REFILL:
			OnRefill(time);
			break;
		case MID_ON_REFILL_END:
			OnRefillEnd();
			break;
		case MID_RESTORE_SHOOTING_STATE:
			RestoreShootingState();
			break;
		}
	}

	public void FreeTokens()
	{
		OnRefillToken.Cancel();
		RestoreShootingStateToken.Cancel();
	}

	public void OnDisable()
	{
		// Unity calls this when the object is disabled, which stops pending refill and restore
		// callbacks.
		OnRefillToken.Cancel();
		RestoreShootingStateToken.Cancel();
	}
}
