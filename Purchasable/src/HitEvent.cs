/*
 * Hit zone on an enemy body part. An arrow hit reports to survival scoring in endless mode and to
 * daily missions, reparents the arrow onto the zone, and forwards the hit to the owning enemy,
 * which bleeds if the hit is accepted. OnArrowEffect counts a ground hit and plays the zone's
 * effect. EditorSetup resolves the owning enemy from the parents and assigns the physics layer
 * and, for a goblin mage's shield, the effect type.
 */
using UnityEngine;

public class HitEvent : BaseBehaviour
{
	public HitTypeEnum HitType;
	public HitEffectTypeEnum HitEffectType;

	public BaseEnemy HitInterface;

	/// <summary>
	/// Both leg zones map to the same leg category, and unlisted hit types give None.
	/// </summary>
	public ID4 ConvertHitTypeToID4()
	{
		switch (HitType)
		{
			case HitTypeEnum.Head:
				return AchievementCategoryType.Hit_Enemy_Head;
			case HitTypeEnum.Chest:
				return AchievementCategoryType.Hit_Enemy_Chest;
			case HitTypeEnum.LegLeft:
				return AchievementCategoryType.Hit_Enemy_Leg;
			case HitTypeEnum.LegRight:
				return AchievementCategoryType.Hit_Enemy_Leg;
			case HitTypeEnum.Shield:
				return AchievementCategoryType.Hit_Enemy_Shield;
			case HitTypeEnum.ChestShield:
				return AchievementCategoryType.Hit_Enemy_ChestShield;
			case HitTypeEnum.HeadShield:
				return AchievementCategoryType.Hit_Enemy_HeadShield;
			default:
				return AchievementCategoryType.None;
		}
	}

	public bool OnArrowHit(Arrow arrow)
	{
        if (GameControl.IsEndlessMode)
        {
            SurvivalMode.Evaluate(HitInterface, HitType, arrow.IsPattern);
        }

        DailyMissionManager.Consume(ConvertHitTypeToID4(), 1);

        // Parenting the arrow to this zone makes it move with the body part it struck.
        arrow.transform.parent = transform;

		// Bleed runs only when the enemy's Hit returns true.
		if (HitInterface.Hit(HitType, arrow, 0))
		{
			HitInterface.Bleed(cachedTransform.position);
		}

		// Returns true only for a goblin mage's shield zone, after notifying the mage; every other
		// hit returns false.
		if (HitInterface is GoblinMage && HitType == HitTypeEnum.Shield)
		{
			((GoblinMage)HitInterface).OnShieldHit();

			return true;
		}

		return false;
	}

	public void OnArrowEffect(Vector3 position)
	{
        // Counted as a ground hit whatever this zone's effect type is.
        DailyMissionManager.Consume(AchievementCategoryType.Hit_Ground, 1);

        if (HitEffectType != HitEffectTypeEnum.None)
		{
			HitEffect.OnHit(HitEffectType, position);
		}
	}

	public override void EditorSetup()
	{
		base.EditorSetup();

		HitInterface = GetComponentInParent<BaseEnemy>();

		// Body zones go on layer 10 and shield zones on 13, except on a goblin mage, whose shields
		// share layer 10 with the body. Unlisted hit types keep their current layer.
		switch (HitType)
		{
			case HitTypeEnum.Head:
			case HitTypeEnum.Chest:
			case HitTypeEnum.LegLeft:
			case HitTypeEnum.LegRight:
				{
					gameObject.layer = 10;
					break;
				}

			case HitTypeEnum.Shield:
			case HitTypeEnum.ChestShield:
			case HitTypeEnum.HeadShield:
				{
					if (HitInterface is GoblinMage)
					{
						gameObject.layer = 10;
					}
					else
					{
						gameObject.layer = 13;
					}

					break;
				}
		}

		// Only the mage's plain shield zone is forced to the Shield effect, and chest and head
		// shields keep their configured effect.
		if (HitInterface is GoblinMage && HitType == HitTypeEnum.Shield)
		{
			HitEffectType = HitEffectTypeEnum.Shield;
		}
	}
}
