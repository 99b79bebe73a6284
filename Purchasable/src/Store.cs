/*
 * Handles in-game purchases: it maps currency types to icons, prices and performs gem arrow
 * refills, and routes item purchases by price type. Gem and Gold prices are deducted at once
 * through PremiumEvent and GoldEvent, while adverts and real-money items complete later in a
 * callback. Every success ends in OnPurchaseComplete, which runs the item's success logic,
 * analytics, the caller's callback and usually a save.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public static class Store
{
	public const float ConversionFromGoldToGem = 0.1f;

	/// <summary>
	/// Unknown types return null; the two cooldown refill icons depend on the selected race
	/// setting.
	/// </summary>
	public static RalroRoBundleObject GetImage(CurrencyType type)
	{
		switch(type)
		{
			case CurrencyType.Gold: return Images.Instance.UIGoldBundleObject;
			case CurrencyType.Gem: return Images.Instance.UIGemBundleObject;
			case CurrencyType.XP: return Images.Instance.UIXPBundleObject;
			case CurrencyType.NonTowerCDRefill: return Images.Instance.UINonTowerCDRefillBundleObject;
			case CurrencyType.TowerCDRefill: return Images.Instance.UITowerCDRefillBundleObject;
			case CurrencyType.IngameArrowRefill: return Images.Instance.UIIngameArrowRefillBundleObject;
			case CurrencyType.SpeedUp: return Images.Instance.UISpeedUpBundleObject;
			case CurrencyType.Storage: return Images.Instance.UIStorageBundleObject;
			case CurrencyType.RandomArrow: return Images.Instance.UIRandomArrowBundleObject;
			case CurrencyType.HPRefill: return Images.Instance.UIHPRefillBundleObject;
			default: return null;
		}
	}

	public static bool CanRefill
	{
		get 
		{
			// A refill is possible when the basic arrow or any selected special arrow is below its
			// maximum for the current bow.
			bool success = false;
			// Basic
			success |= TinyData.Instance.Arrows[0].MaxQuantityByCurrentBowSubtractQuantity > 0;
			
			if(TinyData.SameSpecialArrow)
			{
				success |= TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[1]].MaxQuantityByCurrentBowIfSame > TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[1]].Quantity;
			}
			else
			{
				for(int i = 0; i < 2; i++)
				{
					// A selected slot of -1 is empty and is skipped.
					if(TinyData.Instance.SelectedArrows[i] != -1)
						success |= TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[i]].MaxQuantityByCurrentBowSubtractQuantity > 0;
				}
			}
			return success;
		}
	}

	public static int RefillPrice
	{
		get
		{
			float gemCost = 0;
			// Each missing arrow costs its gold price times 0.1 in gems. Example: price 5 with 20
			// missing adds 10, and price 50 with 3 missing adds 15.
			gemCost += TinyData.Instance.Arrows[0].Price * ConversionFromGoldToGem * TinyData.Instance.Arrows[0].MaxQuantityByCurrentBowSubtractQuantity;
			
			if(TinyData.SameSpecialArrow)
			{
				gemCost += TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[1]].Price * ConversionFromGoldToGem * TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[1]].MaxQuantityByCurrentBowSubtractQuantityIfSame;
			}
			else
			{
				for(int i = 0; i < 2; i++)
				{
					if(TinyData.Instance.SelectedArrows[i] != -1)
						gemCost += TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[i]].Price * ConversionFromGoldToGem * TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[i]].MaxQuantityByCurrentBowSubtractQuantity;
				}
			}
			// Rounding up happens once on the sum, so 10.5 gems costs 11.
			return Mathf.CeilToInt((float)gemCost);
		}
	}

	public static bool HasEnoughCurrencyForMissionReset
	{
		get { return TinyData.Instance.Premium >= Loader<TinySettings>.Instance.DailyRewardResetGem; }
	}

	public static bool TryPurchaseMissionReset()
	{
		if(!HasEnoughCurrencyForMissionReset)
		{
			ShopGUI.Instance.ShowGem();
			return false;
		}
		// A null item skips analytics and item rewards; the daily mission reset runs as the
		// success callback, and the default save applies.
		Purchase(null, CurrencyType.Gem, Loader<TinySettings>.Instance.DailyRewardResetGem, DailyMissionManager.CreateNewDailyMission);
		return true;
	}

	public static bool TryPurchaseArrowRefill()
	{
		if(!HasEnoughCurrencyForRefill)
		{
			ShopGUI.Instance.ShowGem();
			return false;
		}
		// Same null-item path, with RefillArrows as the success callback.
		Purchase(null, CurrencyType.Gem, Store.RefillPrice, RefillArrows, null);
		return true;
	}

	public static void RefillArrows()
	{
		var arrows = TinyData.Instance.Arrows;
		// The basic arrow is always filled to its maximum; special arrows follow the same
		// same-or-different split as CanRefill.
		int quantity = arrows[0].MaxQuantityByCurrentBowSubtractQuantity;
		arrows[0].Quantity += quantity;
		if(TinyData.SameSpecialArrow)
		{
			quantity = arrows[TinyData.Instance.SelectedArrows[0]].MaxQuantityByCurrentBowSubtractQuantityIfSame;
			arrows[TinyData.Instance.SelectedArrows[0]].Quantity += quantity;
		}
		else
		{
			for(int i = 0; i < 2; i++)
			{
				if(TinyData.Instance.SelectedArrows[i] != -1)
				{
					quantity = arrows[TinyData.Instance.SelectedArrows[i]].MaxQuantityByCurrentBowSubtractQuantityIfSame;
					arrows[TinyData.Instance.SelectedArrows[i]].Quantity += arrows[TinyData.Instance.SelectedArrows[i]].MaxQuantityByCurrentBowSubtractQuantity;
				}
			}
		}
		TinyData.Save(false);
	}
	
	public static bool HasEnoughCurrencyForRefill
	{
		get
		{
			return TinyData.Instance.Premium >= RefillPrice;
		}
	}
	
	public static void TryPurchase(GameArrow arrow, Action onSuccess, Action onFail)
	{
		// With too few gems the gem shop opens and onFail is invoked without a null check, so it
		// must not be null.
		if(!HasEnoughCurrency(arrow))
		{
			ShopGUI.Instance.ShowGem();
			onFail();
			return;
		}
		Purchase(arrow, onSuccess);
	}
	
	public static bool HasEnoughCurrency(GameArrow arrow)
	{
		return TinyData.Instance.Premium >= arrow.PriceForMaxQuantity;
	}
	
	private static void Purchase(GameArrow arrow, Action onFinish)
	{
		// The arrow is filled to its maximum, and then the gems for that full amount are taken.
		arrow.CurrentQuantity = arrow.MaxQuantityByCurrentBow;
		TinyData.Instance.PremiumEvent -= arrow.PriceForMaxQuantity;
		onFinish();
	}
	
	public static void TryPurchase(Item currentItem, Action onSuccess = null, Action onFail = null)
	{
		if(!HasEnoughCurrency(currentItem))
		{
			// On failure the item's price panel opens, and onFail runs only if given.
			currentItem.OpenPricePanel();
			if(onFail != null)
			{
				onFail();
			}
			return;
		}
		Purchase(currentItem, onSuccess, onFail);
	}
	
	public static bool HasEnoughCurrency(Item item)
	{
		bool success = true;
		// Only Gem and Gold prices are checked here; any other price type passes and is settled by
		// the advert or store flow.
		switch(item.PriceType)
		{
			case CurrencyType.Gem: 
				success = TinyData.Instance.Premium >= item.PriceInt;
				if(!success)
				    NotificationGUI.DisplayText(LanguageManager.Get("purchase_failed_gem"), false);
				break;
			case CurrencyType.Gold: 
				success = TinyData.Instance.Gold >= item.PriceInt;
				if(!success)
				    NotificationGUI.DisplayText(LanguageManager.Get("purchase_failed_gold"), false);
				break;
		}
		return success;
	}
	
	private static void Purchase(Item item, Action onSuccess = null, Action onFail = null)
	{
		// needSave is false, so completion does not save; this method saves once itself, right
		// after the purchase starts, while advert and real-money rewards arrive later in
		// callbacks.
		Store.Purchase(item, item.PriceType, item.PriceInt, onSuccess, onFail, false);
		TinyData.Save(false);
	}
	
	private static void Purchase(Item item, CurrencyType type, int PriceInt, Action onSuccess = null, Action onFail = null, bool needSave = true)
	{
		switch(type)
		{
			case CurrencyType.Gem:
				if(item != null)
					TinyAnalytics.TrackInAppPurchase(item.ID);
				TinyData.Instance.PremiumEvent -= PriceInt;
				NotificationGUI.DisplayText(LanguageManager.Get("purchase_success_gem"), true);
				OnPurchaseComplete(item, onSuccess, needSave);
				break;
			case CurrencyType.Gold:
				if(item != null)
					TinyAnalytics.TrackInAppPurchase(item.ID);
				TinyData.Instance.GoldEvent -= PriceInt;
				NotificationGUI.DisplayText(LanguageManager.Get("purchase_success_gold"), true);
				OnPurchaseComplete(item, onSuccess, needSave);
				break;
			case CurrencyType.Advert:
				if(item != null)
					TinyAnalytics.TrackInAppPurchase(item.ID);
				// item.AdvertText is read here, so an advert purchase needs a non-null item;
				// nothing is granted unless the ad reports success.
				TinyAds.ShowRewardedAds(item.AdvertText, (success) => {
					if(success)
					{
						OnPurchaseComplete(item, onSuccess, needSave);
						NotificationGUI.DisplayText(LanguageManager.Get("purchase_success_advert"), true);
					}});
				break;
			case CurrencyType.RealMoney:
				// Real-money purchases need an item ID, and with a null item nothing happens.
				// Success also sets AdDisabled and saves, since the default needSave is used.
				if(item != null)
				{
					IAPStoreProxy.Purchase(item.ID,
					 	p => 
						{
							TinyData.Instance.AdDisabled = true;
							OnPurchaseComplete(item, onSuccess);
							TinyAnalytics.TrackInAppPurchase(item.ID);
							NotificationGUI.DisplayText(LanguageManager.Get("purchase_success_realmoney"), true);
						},
						() => 
						{
							// Within Purchase, onFail runs only on this real-money failure.
							if(onFail != null)
								onFail();
							NotificationGUI.DisplayText(LanguageManager.Get("purchase_failed_realmoney"), false);
						});
				}
				break;
		}
	}
	
	public static void OnPurchaseComplete(Item item, Action onSuccess = null, bool needSave = true)
	{
		// A null item comes from gem charges with no item, such as the mission reset and the arrow
		// refill.
		if(item != null)
		{
			item.OnPurchaseSuccess();
			TinyAnalytics.TrackPurchase(item);
		}
		if(onSuccess != null)
			onSuccess();
		if(needSave)
			TinyData.Save(false);
	}
}
