/*
 * Stores the achievement list as an asset and counts events by category. Consume adds to the count
 * for a category, reports and rewards each matching achievement that CheckCompletition accepts,
 * and then repeats the same steps for the category's super.
 */
using UnityEngine;
using System.Collections.Generic;
using RalroRo;
using System;
using RalroRo.Module;

namespace RalroRo
{
	[System.Serializable]
	public class AchievementPlatformID
	{
		public string IPhoneID;
		public string GoogleID;
		public string AmazonID;
		public string FacebookObjectURL;
	}
}

public class Achievements : ScriptableObjectBase<Achievements>
{
	/// <summary>
	/// Every report goes to the Android client.
	/// </summary>
	private static readonly AchievementsFactory factory = new AchievementsAndroidClient();
	
	public List<Achievement> AchievementList = new List<Achievement>();

    public static void Init()
    {
        Achievements.instance = Achievements.Instance;
    }

    public static bool Contains(string ID)
    {
        return Achievement.CompletedAchievements.Contains(ID);
    }
	
	/// <summary>
	/// A new category's count starts at 0 before value is added. The count is kept per ID4, and
	/// Consume calls itself on super, so one event raises the count of every category up the chain.
	/// </summary>
	public static void Consume(ID4 from, int value = 1)
	{
		if (!Achievement.AchievementTypeCount.ContainsKey(from))
		{
			Achievement.AchievementTypeCount.Add(from, 0);
		}
		Achievement.AchievementTypeCount[from] += value;
		for (int a = 0, b = Achievements.Instance.AchievementList.Count; a < b; a++)
		{
			var achievement = Achievements.Instance.AchievementList[a];
			if (achievement.ID4 == from && achievement.CheckCompletition())
			{
                // Completition is scaled by 100 before it is passed on.
                factory.Report(achievement, achievement.Completition * 100f);
                OnFinishAchievement(achievement);
			}
		}
		if (from.hasSuper)
		{
			Consume(from.super, value);
		}
	}

	/// <summary>
	/// Shows the pop-up, adds the reward to PremiumEvent, and saves at once.
	/// </summary>
	static void OnFinishAchievement(Achievement achievement)
	{
        AchievementNotificationGUI.Show(achievement);
        TinyData.Instance.PremiumEvent += achievement.Reward;
        TinyData.Save();
	}
}
