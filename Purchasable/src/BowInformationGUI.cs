/*
 * Detail panel for the bow selected in SmithGUI. Refresh reads the selected index and looks up
 * both the saved Bow state and the static BowInfo at that index. It fills the stats and, for
 * unbought bows, the level and gold requirement rows with tick or cross icons and green or red
 * text. Buy hands the cached info to Store.TryPurchase, so Refresh must run first. On success the
 * bow is marked bought and equipped within its group of five, data is saved, the smith list is
 * refreshed, and an achievement is reported once every bow is owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BowInformationGUI : MonoBehaviour
{
	public RuntimeImage BowImage;
	public GameObject LockImage;
	public Text ArrowName;
	public Text ArrowSpeedInfo;
	public Text NormalArrowInfo;
	public Text SpecialSlotInfo;
	public Text SpecialArrowInfo;

	public GameObject RequirementPanel;
	public GameObject BuyButton;
	public GameObject RequireToUnlockText;
	public RuntimeImage LevelFulfillment;
	public Text LevelRequirementText;
	public Text CurrentLevelInImageText;
	public Text CurrentLevelText;

	public RuntimeImage PriceFulfillment;
	public Text PriceRequirementText;
	public Text CurrentMoneyText;

	/// <summary>
	/// Index shared by TinyData.Instance.BowList and Bows.BowInfos, which are read in parallel.
	/// </summary>
	int currentBowIndex;
	Bow currentBow;
	BowInfo currentBowInfo;

	public RalroRoBundleObject TickObject;
	public RalroRoBundleObject XObject;

	/// <summary>
	/// Bows are grouped in fives, and integer division gives the group: indexes 0–4 are group 0,
	/// and index 7 is group 1.
	/// </summary>
	int currentSetting
	{
		get
		{
			return currentBowIndex / 5;
		}
	}

	public void Refresh()
	{
		currentBowIndex = RalroRoSingleton<SmithGUI>.Instance.SelectedBow;
		currentBow = TinyData.Instance.BowList[currentBowIndex];

		currentBowInfo = ScriptableObjectBase<Bows>.Instance.BowInfos[currentBowIndex];

		BowImage.textureObj = currentBowInfo.Image;
		BowImage.material = currentBow.Bought ? null : ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;

		LockImage.SetActive(!currentBow.Bought);

		ArrowName.text = currentBowInfo.Name.Value;
		ArrowSpeedInfo.text = currentBowInfo.ForceText.Value;

		NormalArrowInfo.text = currentBowInfo.NormalArrowQuantity.ToStringFast();
		SpecialSlotInfo.text = currentBowInfo.SlotCount.ToStringFast();
		SpecialArrowInfo.text = currentBowInfo.SpecialArrowQuantity.ToStringFast();
		// Bought bows hide the whole requirement panel, so its fields are only written for
		// unbought ones.
		if (currentBow.Bought)
		{
			RequirementPanel.SetActive(false);
		}
		else
		{
			RequirementPanel.SetActive(true);
			// The buy button and the unlock-requirement text are mutually exclusive, both driven
			// by CanBeBought.
			BuyButton.SetActive(currentBowInfo.CanBeBought);
			RequireToUnlockText.SetActive(!currentBowInfo.CanBeBought);

			LevelFulfillment.textureObj = currentBowInfo.HasEnoughXP ? TickObject : XObject;
			LevelRequirementText.text = currentBowInfo.LevelRequirementString;
			CurrentLevelInImageText.text = TinyData.CurrentLevelString;
			CurrentLevelText.text = TinyData.CurrentLevelString;
			CurrentLevelText.color = currentBowInfo.HasEnoughXP ? Color.green : Color.red;

			PriceFulfillment.textureObj = currentBowInfo.HasEnoughGold ? TickObject : XObject;
			PriceRequirementText.text = currentBowInfo.PriceInt.ToStringFast();
			CurrentMoneyText.text = TinyData.Instance.Gold.ToStringFast();
			CurrentMoneyText.color = currentBowInfo.HasEnoughGold ? Color.green : Color.red;
		}
	}

	public void Buy()
	{
		// No failure callback is passed, so a failed purchase leaves the panel unchanged.
		Store.TryPurchase(currentBowInfo, OnBuySuccess, null);
	}

	public void OnBuySuccess()
	{
		currentBow.Bought = true;

		// Keeps one equipped bow per group: for index 7 the loop covers 5–9, equipping 7 and
		// unequipping the other four.
		for (int i = currentSetting * 5; i < (currentSetting + 1)* 5; i++)
		{
			TinyData.Instance.BowList[i].Equipped = i == currentBowIndex;
		}

        // Persists the bought and equipped flags before the smith list is redrawn from them.
        TinyData.Save(false);

		RalroRoSingleton<SmithGUI>.Instance.RefreshBowsGUI();

        bool areAllWeaponsBought = true;

        // Any unbought bow clears the flag. The achievement is reported with a count of 1 whenever
        // this purchase leaves every bow owned.
        for ( int i = 0; i < TinyData.Instance.BowList.Length; ++i )
        {
            areAllWeaponsBought &= TinyData.Instance.BowList[i].Bought;
        }

        if ( areAllWeaponsBought )
        {
            DailyMissionManager.Consume(AchievementCategoryType.Buy_All_Weapon, 1);
        }
	}
}
