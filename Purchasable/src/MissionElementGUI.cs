/*
 * Shows one mission row and lets the player claim its reward. Setup binds a mission and its
 * MissionData, RefreshGUI picks one of three looks, and Claim gives the reward once and then
 * refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;

/// <summary>
/// MissionOutline and MissionClaimedTick are not set in EditorSetup. They are marked
/// HierarchyResolve instead.
/// </summary>
public class MissionElementGUI : BaseBehaviour 
{
	public Text MissionText;
	public RuntimeImage MissionImage;
	public Text MissionValue;
	public Text MissionReward;
	public GameObject MissionRewardSprite;
	[HierarchyResolve]
	public GameObject MissionOutline;
	[HierarchyResolve]
	public GameObject MissionClaimedTick;
	public Button MissionClaimButton;
	
	Mission mission;
	
	public override void EditorSetup ()
	{
		base.EditorSetup ();
		this.MissionText = GetComponentsInChildren<Text> (true).Find (p => p.name == "MissionText");
		this.MissionImage = GetComponentsInChildren<RuntimeImage> (true).Find (p => p.name == "MissionImage");
		this.MissionValue = GetComponentsInChildren<Text> (true).Find (p => p.name == "MissionValue");
		this.MissionReward = GetComponentsInChildren<Text> (true).Find (p => p.name == "MissionReward");
		this.MissionRewardSprite = GetComponentsInChildren<Transform> (true).Find (p => p.name == "MissionRewardSprite").gameObject;
		// Takes the first Button found under the row, including inactive ones.
		this.MissionClaimButton = GetComponentsInChildren<Button> (true) [0];
	}
	
	/// <summary>
	/// Searches every MissionData without stopping early, so if two rows share an ID4 the last one
	/// wins. If no row matches, data stays null and the next line throws NullReferenceException.
	/// </summary>
	public void Setup(Mission missionParam)
	{
		this.mission = missionParam;
		MissionData data = null;
		for (int a = 0; a < Missions.Instance.MissionDatas.Count; a++)
		{
			if (Missions.Instance.MissionDatas[a].ID4 == mission.Type)
			{
				data = Missions.Instance.MissionDatas[a];
			}
		}
		// The mission's CompletitionValue fills {0} in the description.
		MissionText.text = string.Format (data.Description.Value, this.mission.CompletitionValue);
		this.MissionImage.textureObj = data.Icon;
		RefreshGUI ();
	}
	/// <summary>
	/// A row can be in one of three states. Unfinished shows progress such as "3/25" and the
	/// reward. Complete but unclaimed shows the claim button and the reward. Claimed shows only the
	/// outline and the tick.
	/// </summary>
	void RefreshGUI()
	{
		if (this.mission.IsComplete)
		{
            MissionValue.gameObject.SetActive(false);
			if (this.mission.Claimed)
			{
				MissionClaimButton.gameObject.SetActive(false);
                MissionReward.gameObject.SetActive(false);
                MissionRewardSprite.SetActive(false);
                MissionOutline.SetActive(true);
                MissionClaimedTick.SetActive(true);
            }
            else
            {
                MissionClaimButton.gameObject.SetActive(true);
                MissionReward.gameObject.SetActive(true);
                MissionReward.text = mission.Reward.ToStringFast();
                MissionRewardSprite.SetActive(true);
                MissionOutline.SetActive(false);
                MissionClaimedTick.SetActive(false);
            }
		}
		else
		{
			this.MissionOutline.SetActive(false);
			this.MissionClaimedTick.SetActive(false);
			MissionValue.gameObject.SetActive(true);
			MissionClaimButton.gameObject.SetActive(false);
			MissionReward.gameObject.SetActive(true);
			MissionRewardSprite.SetActive(true);
            MissionValue.text = this.mission.CurrentValue + "/" + this.mission.CompletitionValue;
            MissionReward.text = this.mission.Reward.ToStringFast();
		}
	}
	
	/// <summary>
	/// The Claimed check stops a second press from calling mission.Claim again or playing the
	/// fireworks twice.
	/// </summary>
	public void Claim()
	{
		if (!this.mission.Claimed)
		{
			this.mission.Claim();
			GUIFireWork.PopRandom(2);
			RefreshGUI();
		}
	}
}
