/*
 * Static lookups over the bow catalogue, which is grouped five bows per setting: setting s owns
 * indices s*5 to s*5+4. The index found in the saved TinyData.BowList also selects the matching
 * entry in BowInfos.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class Bows : ScriptableObjectBase<Bows>
{
	public const int BowBySetting = 5;

	public List<BowInfo> BowInfos;

	public static int CurrentSettingBowIndex
	{
		get
		{
			// Setting 2 scans indices 10 to 14. If none is equipped, 10 is returned; if several
			// are equipped, the last one wins.
			int num = TinyData.Instance.SelectedSetting * 5;
			int num2 = (TinyData.Instance.SelectedSetting + 1) * 5;
			int result = num;
			for (int i = num; i < num2; i++)
			{
				if (TinyData.Instance.BowList[i].Equipped)
				{
					result = i;
				}
			}
			return result;
		}
	}

	public static BowInfo CurrentSettingBow
	{
		get
		{
			return ScriptableObjectBase<Bows>.Instance.BowInfos[CurrentSettingBowIndex];
		}
	}

	public static int BowIndexBySetting(int settingType)
	{
		int num = settingType * 5;
		int num2 = (settingType + 1) * 5;
		int num3 = num;
		for (int i = num; i < num2; i++)
		{
			if (TinyData.Instance.BowList[i].Equipped)
			{
				num3 = i;
			}
		}
		// Returns the slot within the setting, from 0 to 4, rather than the absolute index.
		return num3 - num;
	}

	public static BowInfo BowWithMaxQuantity
	{
		get
		{
			// Starts at index 0, which is returned even without enough XP unless a later bow with
			// enough XP beats it under BowInfo's < comparison.
			int num = 0;
			int count = ScriptableObjectBase<Bows>.Instance.BowInfos.Count;
			for (int i = 0; i < count; i++)
			{
				if (ScriptableObjectBase<Bows>.Instance.BowInfos[i].HasEnoughXP && ScriptableObjectBase<Bows>.Instance.BowInfos[num] < ScriptableObjectBase<Bows>.Instance.BowInfos[i])
				{
					num = i;
				}
			}
			return ScriptableObjectBase<Bows>.Instance.BowInfos[num];
		}
	}

	public static List<BowInfo> GetBowsBySetting(int setting)
	{
		return ScriptableObjectBase<Bows>.Instance.BowInfos.FindAll(delegate(BowInfo p)
		{
			return (int)p.Type == setting;
		});
	}
}
