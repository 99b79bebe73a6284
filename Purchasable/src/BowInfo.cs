/*
 * Holds one bow's serialized data and checks whether the player can buy it by reading XP, gold and
 * the selected setting from the TinyData singleton.
 */
using System;

[Serializable]
public class BowInfo : Item
{
	public LevelSettingTypeEnum Type;

	public int SlotCount;

	public int NormalArrowQuantity;

	public int SpecialArrowQuantity;

	public int Day;

	public int LevelRequired;

	public int XPRequired;

	public float Force;

	public LanguageKey ForceText;

	/// <summary>
	/// True when the bow belongs to the currently selected setting.
	/// </summary>
	public bool IsValidForCurrentSetting
	{
		get
		{
			// Casts the enum to int, so its integer values must match the stored setting numbers.
			return (int)Type == TinyData.Instance.SelectedSetting;
		}
	}

	public int LevelRequirement
	{
		get
		{
			return LevelRequired;
		}
	}

	public string LevelRequirementString
	{
		get
		{
			// Shows LevelRequired plus one, e.g. a stored 0 displays as "1".
			return (LevelRequirement + 1).ToStringFast();
		}
	}

	public bool CanBeBought
	{
		get
		{
			// Buying needs both the XP and the gold threshold; Price is inherited.
			return HasEnoughXP && HasEnoughGold;
		}
	}

	public bool HasEnoughXP
	{
		get
		{
			// Inclusive, so XP equal to XPRequired already passes.
			return TinyData.Instance.XP >= XPRequired;
		}
	}

	public bool HasEnoughGold
	{
		get
		{
			return TinyData.Instance.Gold >= Price;
		}
	}

	public override string ToString()
	{
		return $"Type: {Type}, Day: {Day}, Level: {LevelRequirementString}, Quant: {NormalArrowQuantity}/{SpecialArrowQuantity}";
	}

	/// <summary>
	/// Bows are ordered only by normal arrow quantity.
	/// </summary>
	public static bool operator <(BowInfo left, BowInfo right)
	{
		// Equal quantities make both operators return false.
		return left.NormalArrowQuantity < right.NormalArrowQuantity;
	}

	public static bool operator >(BowInfo left, BowInfo right)
	{
		return left.NormalArrowQuantity > right.NormalArrowQuantity;
	}
}
