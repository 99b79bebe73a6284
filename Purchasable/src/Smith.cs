/*
 * Runs the blacksmith's timed production queues for arrows and traps, kept in
 * TinyData.Instance.SmithJobs and TrapJobs. Each job stores an absolute EndTick in UTC ticks, and
 * jobs are chained so each ends one Duration after the one before it. Claim methods therefore scan
 * from the front and stop at the first unfinished job. Queueing charges gold per unit and removing
 * refunds it, while speed-up gem costs come from the last job's remaining time.
 */
using System;
using UnityEngine;
using RalroRo;

public static class Smith
{
	public const int ERROR_STORE_TOO_MANY_PRODUCT = -1;
	public const int ERROR_STORE_LIMIT_REACHED    = -2;

	/// <summary>
	/// Number of distinct arrow types allowed in the queue at once; MaxQuantityThatCanBeProduced
	/// rejects a new type once this many are queued.
	/// </summary>
	public const int MaxArrowThatCanBeProduced = 1;

	private const string ID_STOREUPGRADE = "store_upgrade";
	
	public const int NormalCount = 10;
	public const int SpecialCount = 5;
	
	public static int CurrentJobItems
	{
		get
		{
			// Each arrow job counts as one item and each trap job as the QueueRequirement of the
			// first trap job's type. Example: 3 arrow jobs plus 2 trap jobs needing 4 each give
			// 11.
			int trapQuantity = 0;
			var trapJobs = TinyData.Instance.TrapJobs;
			if(trapJobs.Count > 0)
				trapQuantity = trapJobs.Count * Loader<TrapDatabase>.Instance.Traps[trapJobs[0].InternalType].QueueRequirement;
			return TinyData.Instance.SmithJobs.Count + trapQuantity;
		}
	}
	
	static Item s_storeUpgradeItem;
	public static Item StoreUpgradeItem
	{
		get 
		{
			Item result = s_storeUpgradeItem;
			if(result == null)
			{
				result = ItemSettings.Instance.Items.Find(p => p.ID == ID_STOREUPGRADE);
				s_storeUpgradeItem = result;
			}
			return result;
		}
	}
	
	public static int QuantityBasedOnLevel(int level)
	{
		// Extra storage for the given level count. Example: RewardInt 5 and level 3 give 15.
		return level * StoreUpgradeItem.RewardInt;
	}
	
	public static int MaxQuantityBasedOnLevel
	{
		// Example: DefaultStoreLimit 20 with SmithLevel 2 and RewardInt 5 gives a limit of 30.
		get { return ItemSettings.Instance.DefaultStoreLimit + TinyData.Instance.SmithLevel * StoreUpgradeItem.RewardInt; }
	}
	public static int MaxQuantityBasedOnNextLevel
	{
		get { return ItemSettings.Instance.DefaultStoreLimit + (TinyData.Instance.SmithLevel + 1) * StoreUpgradeItem.RewardInt; }
	}
	
	public static bool CanSpeedUp
	{
		get { return TinyData.Instance.Premium >= SpeedUpGemCost; }
	}
	
	public static int SpeedUpGemCost
	{
		get
		{
			if(TinyData.Instance.SmithJobs.Count > 0)
			{
				// Ticks times 1e-7 are seconds and dividing by 60 gives minutes, so the cost is
				// one gem per started minute until the last queued job ends. Example: 150 seconds
				// left is 2.5, rounded up to 3 gems.
				var speedUpGemCost = (TinyData.Instance.SmithJobs.LastOrDefault().EndTick - DateTime.UtcNow.Ticks) * 1e-7f / 60;
				return Mathf.CeilToInt(speedUpGemCost);
			}
			return 0;
		}
	}
	
	public static bool CanSpeedUpTrap
	{
		get { return TinyData.Instance.Premium >= TrapSpeedUpGemCost; }
	}
	
	public static int TrapSpeedUpGemCost
	{
		get
		{
			if(TinyData.Instance.TrapJobs.Count > 0)
			{
				var speedUpGemCost = (TinyData.Instance.TrapJobs.LastOrDefault().EndTick - DateTime.UtcNow.Ticks) * 1e-7f / 60;
				return Mathf.CeilToInt(speedUpGemCost);
			}
			return 0;
		}
	}
	
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	public static void RegisterLocalNotification()
	{
		// Unity calls this after the first scene loads; the handler claims finished arrows first,
		// so a notice is scheduled only for a queue that is still running.
		PushManager.OnRegisterNotifications += () =>
		{
			ClaimArrows();
			Debug.Log("Registering Smith Notification " + TinyData.Instance.SmithJobs.Count);
			if(TinyData.Instance.SmithJobs.Count > 0)
			{
				var lastJob = TinyData.Instance.SmithJobs.LastOrDefault();
				if(lastJob.EndTick > DateTime.UtcNow.Ticks)
				{
					var remainingTime = lastJob.EndTick - DateTime.UtcNow.Ticks;
					// The remaining UTC ticks are added to local DateTime.Now, giving the local
					// time at which the last job ends.
					PushManager.ScheduleLocalNotification("Arrows are ready!", "The Smith has finished you arrows! Save your kingdom from hordes of goblins!", DateTime.Now.AddTicks(remainingTime), Smith.MaxArrowThatCanBeProduced);
				}
			}
		};
	}
	
	public static bool HasEnoughCurrency(int type, int quantity)
	{
		int price = Loader<ArrowDatabase>.Instance.Arrows[type].PriceInt;
		return (price * quantity <= TinyData.Instance.Gold);		
	}
	
	public static void AddToQueue(int type, int quantity)
	{
        // Outside the smith and bow tutorials, finished jobs are claimed first so they leave the
        // queue before new ones are chained.
        if (!TutorialManager.Tutorial_Smith_Produce && !TutorialManager.Tutorial_Bow_Produce)
        {
            ClaimArrows();
        }
		ArrowData data = Loader<ArrowDatabase>.Instance.Arrows[type];
		// Seconds converted to ticks.
		long duration = data.ProductionDuration * 10000000L;
		var currentJobs = TinyData.Instance.SmithJobs;
		for(int i = 0; i < quantity; i++)
		{
			// Each unit goes right after the last queued job of the same type, so units of one
			// type stay together.
			int lastIndex = currentJobs.FindLastIndex(p => p.InternalType == type);
			if(lastIndex >= 0)
			{
				currentJobs.Insert(lastIndex + 1, new SpecialArrow
				{
					InternalType = type,
					Quantity = 1,
					Duration = duration,
					EndTick = currentJobs[lastIndex].EndTick + duration
				});
				// Update rest of tick.
				for(int j = lastIndex + 2, end = currentJobs.Count; j < end; j++)
				{
					// Every later job now ends one duration later.
					currentJobs[j].EndTick += duration;
				}
			}
			else
			{
				// With no job of this type, the job is appended after the queue's last end tick,
				// or after now if the queue is empty.
				currentJobs.Add(new SpecialArrow
				{
					InternalType = type,
					Quantity = 1,
					Duration = duration,
					EndTick = (currentJobs.Count > 0 ? currentJobs.LastOrDefault().EndTick : DateTime.UtcNow.Ticks) + duration
				});
			}
			// Set it up for another consumption.
			TinyData.Instance.GoldEvent -= data.PriceInt;
		}
		TinyData.Save(false);
	}
	
	public static void ClaimArrows(bool forceClaim = false)
	{
		var jobs = TinyData.Instance.SmithJobs;
		bool hasClaimed = false;
		long currentTick = DateTime.UtcNow.Ticks;
		int removeAfterFinishIndex = -1;
		for(int i = 0, end = jobs.Count; i < end; i++)
		{
			// End ticks rise along the queue, so the first unfinished job ends the scan;
			// forceClaim takes every job.
			if(forceClaim || currentTick > jobs[i].EndTick)
			{
				// Add arrow.
				var arrow = TinyData.Instance.Arrows.Find(p => p.InternalType == jobs[i].InternalType);
				if(arrow == null)
				{
					arrow = new SpecialArrow
					{
						InternalType = jobs[i].InternalType
					};
					TinyData.Instance.Arrows.Add(arrow);
				}
				int addedQuantity = jobs[i].Quantity;
				arrow.Quantity += addedQuantity;
				// Update daily mission
				DailyMissionManager.Consume(arrow.Info.ManufactureType, addedQuantity);
				removeAfterFinishIndex = i;
                hasClaimed = true;
            }
			else
			{
				break;
			}
		}
		
		// Delete the ticked items.
		if(forceClaim)
			TinyData.Instance.PremiumEvent -= Smith.SpeedUpGemCost;
		
		// The gem charge above must come before these removals, because SpeedUpGemCost reads the
		// last job and returns zero once the queue is empty. Removing index 0
		// removeAfterFinishIndex + 1 times drops exactly the claimed prefix.
		for(int i = 0; i <= removeAfterFinishIndex; i++)
		{
			TinyData.Instance.SmithJobs.RemoveAt(0);
		}
		
		if(hasClaimed)
			TinyData.Save(false);
	}

	internal static void GetReadyForBowTutorial()
	{
		ClaimArrows(true);
		// Force-claiming empties the arrow queue and charges its speed-up gems. If the limit minus
		// current items and 5 more is negative, basic arrows are cut by that overflow. Example: a
		// limit of 30 with 28 items gives -3.
		int availableSpace = MaxQuantityBasedOnLevel - (CurrentJobItems + 5);
		if(availableSpace < 0)
			TinyData.Instance.Arrows[0].Quantity += availableSpace;

		if(TinyData.Instance.Premium < NormalCount)
			TinyData.Instance.PremiumEvent += NormalCount;
		TinyData.Save(false);
    }

	internal static int MaxQuantityThatCanBeProduced(int type)
	{
		var jobs = TinyData.Instance.SmithJobs;
		int count = 0;
		int nTypes = 0;
		int lastType = -1;
		for(int i = 0, end = jobs.Count; i < end; i++)
		{
			if(lastType != jobs[i].InternalType)
			{
				lastType = jobs[i].InternalType;
				nTypes++;
			}
			if(lastType == type)
			{
				count++;
			}
		}
		// Has multiple type queued.
		if(nTypes >= Smith.MaxArrowThatCanBeProduced && count == 0)
		{
			// Another type already fills the allowed type slots and none of this type is queued.
			return ERROR_STORE_TOO_MANY_PRODUCT;
		}
		
		int maxAvailableDelta = Loader<ArrowDatabase>.Instance.Arrows[type].ProductionQuantity;
		int currentItemCount = CurrentJobItems;
		if(currentItemCount >= MaxQuantityBasedOnLevel)
		{
			return ERROR_STORE_LIMIT_REACHED;
		}
		else
		{
			// Otherwise the free room, capped at one production batch. Example: a limit of 30 with
			// 26 items and ProductionQuantity 10 gives 4.
			return Math.Min(MaxQuantityBasedOnLevel - currentItemCount, maxAvailableDelta);
		}
	}
	
	internal static void RemoveFromQueue(int type)
	{
		var jobs = TinyData.Instance.SmithJobs;
		var data = Loader<ArrowDatabase>.Instance.Arrows[type];
		// Removes up to one production batch of this type, newest first; once none is left, the
		// remaining passes do nothing.
		for(int i = 0; i < data.ProductionQuantity; i++)
		{
			int lastIndex = jobs.FindLastIndex(p => p.InternalType == type);
			if(lastIndex == -1) // Nothing to be removed
				continue;
			
			// A job behind another frees its full Duration, while the front job is already
			// running, so only its remaining time is freed. Later jobs end that much sooner.
			long duration = lastIndex > 0 ? jobs[lastIndex].Duration : jobs[lastIndex].EndTick - DateTime.UtcNow.Ticks;
			jobs.RemoveAt(lastIndex);
			// Update rest of tick.
			for(int j = lastIndex, end = jobs.Count; j < end; j++)
			{
				jobs[j].EndTick -= duration;
			}
			 // Set it up for another consumption.
			TinyData.Instance.GoldEvent += data.PriceInt;
		}
		TinyData.Save(false);
	}
	
	public static void AddTrapToQueue(int type)
	{
		TrapData data = Loader<TrapDatabase>.Instance.Traps[type];
		long duration = data.ProductionDuration * 10000000L;
		var currentJobs = TinyData.Instance.TrapJobs;
		// Trap jobs are always appended after the last trap job, or after now when the queue is
		// empty, and each is charged once.
		currentJobs.Add(new TrapJob
			{
				InternalType = type,
				Quantity = 1,
				Duration = duration,
				EndTick = (currentJobs.Count > 0 ? currentJobs.LastOrDefault().EndTick : DateTime.UtcNow.Ticks) + duration
			});
		TinyData.Instance.GoldEvent -= data.PriceInt;
		TinyData.Save(false);
	}
	
	public static void ClaimTraps(bool forceClaim = false)
	{
		var jobs = TinyData.Instance.TrapJobs;
		if(jobs.Count > 0)
		{
			// Every trap job is treated as the first job's type; each finished job adds one
			// upgrade to that type's TrapUpgrades entry.
			var trapData = Loader<TrapDatabase>.Instance.Traps[jobs[0].InternalType];
			var trapUpgradeData = TinyData.Instance.TrapUpgrades[jobs[0].InternalType];
			bool hasClaimed = false;
			long currentTick = DateTime.UtcNow.Ticks;
			int removeAfterFinishIndex = -1;
			for(int i = 0, end = jobs.Count; i < end; i++)
			{
				if(forceClaim || currentTick > jobs[i].EndTick)
				{
					trapUpgradeData.Add();
					removeAfterFinishIndex = i;
					hasClaimed = true;
				}
				else
				{
					break;
				}
			}
			// As with arrows, the gem charge is taken while the queue still holds its last job.
			if(forceClaim)
				TinyData.Instance.PremiumEvent -= Smith.TrapSpeedUpGemCost;
			for(int i = 0; i <= removeAfterFinishIndex; i++)
			{
				jobs.RemoveAt(0);
			}
			if(hasClaimed)
				TinyData.Save(false);
		}
	}
	
	public static void RemoveTrapFromQueue()
	{
		var jobs = TinyData.Instance.TrapJobs;
		if(jobs.Count > 0)
		{
			// The refund uses the price of the front job's type.
			TrapData data = Loader<TrapDatabase>.Instance.Traps[jobs[0].InternalType];
			jobs.RemoveLast(1);
    		TinyData.Instance.GoldEvent += data.PriceInt;
			TinyData.Save(false);
		}
	}
}
