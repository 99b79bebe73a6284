/*
 * Grants arrows as a level reward and shows what was granted. Show always adds normal arrows to
 * the first arrow entry. Once the tutorial check passes, it also adds special arrows to one
 * randomly chosen enabled special arrow and fills the second slot's amount and image. It then
 * animates the panel in through Herp, and Hide animates it out. Each call to Show grants the
 * reward again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowRewardGUI : BaseSingleton<ArrowRewardGUI>
{
	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.ByName,
					  Pattern = "ArrowImage")]
	public GameObject[] ArrowGameObjects;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.ByName,
					  Pattern = "ArrowImage")]
	public RuntimeImage[] ArrowImages;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.ByName,
					  Pattern = "ArrowQuantity")]
	public Text[] ArrowQuantities;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.ByReference,
					  SearchType = HierarchySerachTypeEnum.InRoot)]
	public HorizontalLayoutGroup Arrows;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.ByReference,
				  SearchType = HierarchySerachTypeEnum.DownwardsFromRoot)]
	public HerpElement Herp;

	/// <summary>
	/// Set by Show; decides whether the second reward slot is visible and filled.
	/// </summary>
	bool CanRewardSpecialArrow;

	public void Show()
	{
		var arrowList = TinyData.Instance.Arrows;
		var settings = Loader<TinySettings>.Instance;
		// One-based level number, so level 0 gives 1 in the formulas below.
		int levelIndex = TinyData.CurrentLevel+1;

		CanRewardSpecialArrow = TinyData.IsTutorialCompleted(5); //tutorial completed check

		ArrowGameObjects[1].SetActive( CanRewardSpecialArrow );

		// Normal arrow part
		int rewarded = settings.NormalArrowBase + (int)(levelIndex * settings.NormalArrowLVLFactor);

		// rewarded is the base plus the level scaled by the factor, truncated: base 10, factor 1.5
		// and levelIndex 3 give 10 + (int)4.5 = 14.
		arrowList[0].Quantity += rewarded;

		ArrowQuantities[0].text = rewarded.ToStringFast();

		if (CanRewardSpecialArrow)
		{
			// Special arrow part
			int SpecialArrowCount = 0;
			// Index 0 is the normal arrow, so only enabled entries from index 1 onward are
			// combined through AddBit. RandomBit's result is then used directly as the index into
			// arrowList.
			for (int index = 1; index < arrowList.Count; index++)
			{
				if (arrowList[index].IsEnabled)
				{
					SpecialArrowCount = SpecialArrowCount.AddBit(index);
				}
			}

			int rewardedSpecialArrowIndex = SpecialArrowCount.RandomBit();
			SpecialArrow rewardedSpecialArrow = arrowList[rewardedSpecialArrowIndex];

			// Same formula as the normal reward, using the special-arrow base and factor.
			rewarded = settings.SpecialArrowBase + (int)(levelIndex * settings.SpecialArrowLVLFactor);

			rewardedSpecialArrow.Quantity += rewarded;

			ArrowQuantities[1].text = rewarded.ToStringFast();
			ArrowImages[1].textureObj = rewardedSpecialArrow.ImageSprite;
		}

		Herp.Direction = Direction.In;
		Herp.show();
	}

	public void Hide()
	{
		Herp.Direction = Direction.Out;
		Herp.hide();
	}
}
