using UnityEngine;
using System;

[System.Serializable]
[ProtoBuf.ProtoContract]
public class RewardItem : Item
{
    [ProtoBuf.ProtoMember(1)]
	public LanguageKey TopText;
    [ProtoBuf.ProtoMember(2)]
	public LanguageKey MiddleText;
    [ProtoBuf.ProtoMember(3)]
	public LanguageKey BottomText;
    [ProtoBuf.ProtoMember(4)]
	public bool RewardBasedOnLevel;
    [ProtoBuf.ProtoMember(5)]
	public int BaseAmount;
    [ProtoBuf.ProtoMember(6)]
	public int AmountPerLevel;
	
	public ChestTypeEnum ChestType { get; set; }
	
	/// <summary>
	/// Bit position for RandomArrows
	/// </summary>
	public int AdditionalField { get; set; }
	
	/// <summary>
	/// The settings' Reward, kept on the first Prepare: this entry is shared by every popup.
	/// </summary>
	[NonSerialized]
	float? settingsReward;
	
	/// <summary>
	/// Runs the reward rules in order, so a later rule overwrites an earlier one: an XP or Storage
	/// reward ignores the level-based amount, and the normal-chest percentage scales whatever
	/// result is left. Each call starts again from the settings' Reward.
	/// </summary>
	public void Prepare(bool isRewardedChest)
	{
		if(settingsReward == null)
			settingsReward = Reward;
		Reward = settingsReward.Value;
		if(RewardBasedOnLevel)
		{
			Reward = BaseAmount + AmountPerLevel * TinyData.CurrentLevel;
		}
		if(RewardType == CurrencyType.XP)
		{
			// RewardInt is a percentage of the XP needed for the current level, so 10 at a level
			// needing 500 XP gives 50.
			Reward = Mathf.RoundToInt(TinyData.XPForLevel(TinyData.CurrentLevel) * RewardInt * 0.01f);
		}
		if(RewardType == CurrencyType.Storage)
		{
			Reward = Smith.QuantityBasedOnLevel(BaseAmount);
		}
		if(RewardType == CurrencyType.RandomArrow)
		{
			AdditionalField = 0;
			for(int i = 0; i < TinyData.Instance.Arrows.Count; i++)
			{
				if(TinyData.Instance.Arrows[i].IsEnabled)
					AdditionalField = AdditionalField.AddBit(i);
			}
			// Picks one enabled arrow slot by bit; with no enabled arrows the field stays 0 and
			// the reward is not halved.
			AdditionalField = AdditionalField.RandomBit();
			if(AdditionalField > 0)
				Reward /= 2;	// Reduce by half,
		}
		if(!isRewardedChest)
		{
			// Applies only to normal chests; a setting of 50 turns a 200 reward into 100.
			Reward *= Loader<TinySettings>.Instance.NormalChestRewardConversionPercentage * 0.01f;
		}
	}
	
	/// <summary>
	/// Rewarded chests offer in-game refills only while they can take effect; normal chests allow
	/// only gold, gem, XP and random arrows.
	/// </summary>
	public bool CanUse(ChestTypeEnum type)
	{
		bool isRewardedType = type == ChestTypeEnum.Rewarded;
		
		if(isRewardedType)
		{
			switch(RewardType)
			{
				case CurrencyType.IngameArrowRefill:
					return GameControl.CanRefillIngameArrow();
				case CurrencyType.HPRefill:
					return GameControl.IsPlaying && Shooter.Instance.IsHeavilyDamaged;
				case CurrencyType.TowerCDRefill:
					return GameControl.IsPlaying && IngameGUI.Instance.TarAbility.CanBeRefilled;
				case CurrencyType.NonTowerCDRefill:
					return GameControl.IsPlaying && IngameGUI.Instance.SpecialAbility.CanBeRefilled;
				// Cannot use InGame
				case CurrencyType.RandomArrow:
					return !GameControl.IsPlaying;
				case CurrencyType.Storage:
					return !GameControl.IsPlaying;
				case CurrencyType.SpeedUp:
					return !GameControl.IsPlaying && TinyData.Instance.SmithJobs.Count > 0 && TinyData.Instance.SmithJobs[0].InternalType == 0;
				case CurrencyType.XP:
					// An XP reward is offered only if the reward plus a quarter more still leaves
					// the player at the same level.
					var expectedLevel = TinyData.LevelForXP(TinyData.Instance.XP + Mathf.RoundToInt(Reward * 1.25f));
					return TinyData.CurrentLevel == expectedLevel;
				default:
					return true;
			}
		}
		else
		{
			// Normal Chest
			switch(RewardType)
			{
				case CurrencyType.RandomArrow: // Cannot use InGame
					return !GameControl.IsPlaying;
				case CurrencyType.Gold:
				case CurrencyType.Gem:
					return true;
				case CurrencyType.XP:
					int expectedLevel = TinyData.LevelForXP(TinyData.Instance.XP + Mathf.RoundToInt(Reward * 1.25f));
					return TinyData.CurrentLevel == expectedLevel;
				default:
					return false; // Normal chest found weird reward.. ignore!
			}
		}
	}
	/// <summary>
	/// Only the four in-game refill rewards can be used during play; every other type returns
	/// false.
	/// </summary>
	public bool CanUseInAction()
	{
		switch(RewardType)
		{
			case CurrencyType.IngameArrowRefill:
				return GameControl.CanRefillIngameArrow();
			case CurrencyType.HPRefill:
				return GameControl.IsPlaying && Shooter.Instance.IsHeavilyDamaged;
			case CurrencyType.TowerCDRefill:
				return GameControl.IsPlaying && IngameGUI.Instance.TarAbility.CanBeRefilled;
			case CurrencyType.NonTowerCDRefill:
				return GameControl.IsPlaying && IngameGUI.Instance.SpecialAbility.CanBeRefilled;
			default:
				return false;
		}
	}
	
	public override string ToString()
	{
		return ID + ": " + RewardType;
	}
}
