/*
 * Stores mission display data as an asset. MissionElementGUI finds the row whose ID4 equals a
 * mission's Type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Missions : ScriptableObjectBase<Missions>
{
	public List<MissionData> MissionDatas = new List<MissionData>();
}

[Serializable]
public class MissionData
{
	/// <summary>
	/// The value is a category ID stored as an int, and its picker is based on
	/// AchievementCategoryType.
	/// </summary>
	[ID4Attribute(BaseType = typeof(AchievementCategoryType))]
	public int ID4;
	
	public LanguageKey Description;
	public RalroRoBundleObject Icon;
	public float RewardPer1;
}
