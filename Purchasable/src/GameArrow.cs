/// <summary>
/// Tracks the arrow stock for one game. Writes are ignored while GameControl disables decrease, and
/// refill offers appear below 15% of the current bow's maximum or at one arrow or fewer.
/// </summary>
public class GameArrow : SpecialArrow
{
	private int currentQuantity;

	public int CurrentQuantity
	{
		get
		{
			return currentQuantity;
		}
		set
		{
			if (!BaseSingleton<GameControl>.Instance.DisableArrowDecrease)
			{
				currentQuantity = value;
			}
		}
	}

	public int UsedAmount
	{
		get
		{
			return Quantity - CurrentQuantity;
		}
	}

	public bool IsInDangerZone
	{
		get
		{
			return MaxQuantityByCurrentBow * 0.15f > currentQuantity;
		}
	}

	public bool CanShowRewardToRefill
	{
		get
		{
			return IsInDangerZone || currentQuantity <= 1;
		}
	}
}
