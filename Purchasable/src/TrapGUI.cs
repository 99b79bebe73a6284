/*
 * Runs the trap tab of the smith screen. It shows an item for every trap except the selected one,
 * the description panel for the selected trap, and a middle panel for the production queue. Clicks
 * and countdown ticks from production items arrive as integer IDs through OnCallback, which routes
 * them to adding, removing, refreshing the queue or updating the remaining time. Successful queue
 * changes end in RefreshMiddle, which also refreshes the smith's right panel.
 */
using RalroRo;
using RalroRo.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TrapGUI : BaseBehaviour, CallbackManagement.ICallbackReceiver
{
	/// <summary>
	/// These IDs must match the case values in OnCallback.
	/// </summary>
	public const int MID_ADD_TO_QUEUE = 0;

	public const int MID_REMOVE_FROM_QUEUE = 1;

	public const int MID_REFRESH_MIDDLE = 2;

	public const int MID_REFRESH_DURATION = 3;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapFlag")]
	public RuntimeImage[] FlagImages;

	[HierarchyResolve]
	public Text TrapFlagText;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.None, SearchType = HierarchySerachTypeEnum.CacheAll)]
	public HerpElement[] TrapHerps;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapItem")]
	public TrapItemGUI[] TrapItems;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapsBottom")]
	public TrapDescriptionGUI DescriptionGUI;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapsCenter")]
	public GameObject TrapCenter;

    [HierarchyResolve]
    public Text TrapTotalTimeText;

    [HierarchyResolve]
    public Text TrapSpeedUpButtonText;

    [HierarchyResolve]
    public TrapProductionItemGUI TrapProductionItem;

    public TrapProductionItemGUI TrapAddToProductionItem;
    
    private int selectedTrapIndex;

	/// <summary>
	/// Shared by all instances. Because it is compared with the frame of the last pointer press,
	/// the store-full notice and sound play once per press, not on every held-down repeat.
	/// </summary>
	private static int notificationFrameCount;

    public void SetSelected(int index)
    {
        this.selectedTrapIndex = index;
        this.Refresh();
    }

    private void Refresh()
    {
		// Packs the unselected traps into consecutive slots: with four traps and trap 1 selected,
		// slots 0, 1 and 2 get traps 0, 2 and 3.
		int num = 0;
		for (int i = 0; i < Loader<TrapDatabase>.Instance.Traps.Length; i++)
		{
			if (this.selectedTrapIndex != i)
			{
				this.TrapItems[num].Setup(i);
				num++;
			}
		}
		this.DescriptionGUI.Setup(this.selectedTrapIndex);
		this.RefreshMiddle();
	}

    public void Show()
    {
        for (int i = 0; i < this.TrapHerps.Length; i++)
        {
            this.TrapHerps[i].show();
        }
        // The add button queues the selected trap.
        this.TrapAddToProductionItem.OnClickCallback = MID_ADD_TO_QUEUE;
        this.Refresh();
	}

    public void Hide()
    {
        for (int i = 0; i < this.TrapHerps.Length; i++)
        {
            this.TrapHerps[i].hide();
        }
    }

    [CallbackManagement.CBMethod(false)]
	public void AddToQueue()
	{
		this.TryAddToQueue(this.selectedTrapIndex);
	}

	public void TryAddToQueue(int type)
	{
		List<TrapJob> trapJobs = TinyData.Instance.TrapJobs;
		// The queue holds one trap type at a time: adding is allowed when it is empty or when its
		// first job is the same type.
		bool flag = (trapJobs.Count <= 0) ? true : (trapJobs[0].InternalType == type);
		// The trap being added must fit in the store.
		int num = Loader<TrapDatabase>.Instance.Traps[type].QueueRequirement;
		// Capacity is checked first, so a full store is reported before a type mismatch or lack of
		// gold.
		if (Smith.CurrentJobItems + num > Smith.MaxQuantityBasedOnLevel)
		{
			if (TrapGUI.notificationFrameCount != TrapProductionItemGUI.ReferenceFrameCount)
			{
				TrapGUI.notificationFrameCount = TrapProductionItemGUI.ReferenceFrameCount;
				NotificationGUI.DisplayText(LanguageManager.Get("store_limit_reached"), false);
				AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_smith_full_smith_full_wav.Play();
			}
			return;
		}
		if (!flag)
		{
			NotificationGUI.DisplayText(LanguageManagerGenerated.get_too_many_traps_to_produce, false);
		}
		else
		{
			TrapData trapData = Loader<TrapDatabase>.Instance.Traps[type];
			// Without enough gold, the price panel opens and nothing is queued.
			if (TinyData.Instance.Gold < trapData.PriceInt)
			{
				trapData.OpenPricePanel();
				NotificationGUI.DisplayText(LanguageManagerGenerated.get_purchase_failed_gold, false);
			}
			else
			{
				Smith.AddTrapToQueue(type);
				this.RefreshMiddle();
			}
		}
	}

	[CallbackManagement.CBMethod(false)]
	public void RemoveFromQueue()
	{
		Smith.RemoveTrapFromQueue();
		this.RefreshMiddle();
	}

	[CallbackManagement.CBMethod(false)]
	public void RefreshMiddle()
	{
		// Smith.ClaimTraps(false) runs before the queue is read, so whatever it does to TrapJobs
		// shows in the panel.
		Smith.ClaimTraps(false);
		List<TrapJob> trapJobs = TinyData.Instance.TrapJobs;
		this.TrapCenter.SetActive(trapJobs.Count > 0);
		if (trapJobs.Count > 0)
		{
			this.TrapProductionItem.ItemImage.textureObj = Loader<TrapDatabase>.Instance.Traps[trapJobs[0].InternalType].Image;
			this.TrapProductionItem.QuantityText.text = trapJobs.Count.ToStringFast();
			// While the first job runs, the slot reports RefreshDuration every frame and
			// RefreshMiddle when it ends. Clicking the slot removes a job from the queue.
			this.TrapProductionItem.StartCountDown(trapJobs[0], 3, 2);
			this.TrapProductionItem.OnClickCallback = 1;
		}
		else
		{
			// -1 matches no case in OnCallback, so a click with an empty queue does nothing.
			this.TrapProductionItem.OnClickCallback = -1;
		}
		RalroRoSingleton<SmithGUI>.Instance.RefreshRightPanel();
	}

	[CallbackManagement.CBMethod(false)]
	public void RefreshDuration()
	{
		List<TrapJob> trapJobs = TinyData.Instance.TrapJobs;
		if (trapJobs.Count > 0)
		{
			// Counts down to the end of the last job. An EndTick one minute ahead gives
			// 600,000,000 ticks.
			long value = trapJobs.LastOrDefault<TrapJob>().EndTick - DateTime.UtcNow.Ticks;
			TimeSpan timeSpan = new TimeSpan(value);
			this.TrapTotalTimeText.text = DateHelper.GetFormattedTime(timeSpan);
			this.TrapSpeedUpButtonText.text = Smith.TrapSpeedUpGemCost.ToStringFast();
		}
		else
		{
			this.TrapTotalTimeText.text = string.Empty;
		}
	}

    public void OnTrapSpeedUp()
    {
        if (Smith.CanSpeedUpTrap)
        {
            Smith.ClaimTraps(true);
            // A full Refresh, because claiming can change the item list and the description as
            // well as the queue.
            this.Refresh();
        }
        else
        {
            RalroRoSingleton<ShopGUI>.Instance.ShowGem();
        }
    }

    public void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
        case 0:
            this.AddToQueue();
            break;
        case 1:
            this.RemoveFromQueue();
            break;
        case 2:
            this.RefreshMiddle();
            break;
        case 3:
            this.RefreshDuration();
            break;
        }
    }
}
