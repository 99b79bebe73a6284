/*
 * Shows one unselected trap in the trap row. Setup loads the trap's image and then either the
 * owned quantity or, when the player lacks the XP, a lock with the level requirement and a
 * grayscale material. OnClick passes the stored database index back to the parent TrapGUI, which
 * rebuilds the row around the new selection.
 */
using RalroRo;
using UnityEngine;
using UnityEngine.UI;

public class TrapItemGUI : BaseBehaviour
{
	[HierarchyResolve(SearchType = HierarchySerachTypeEnum.ParentType)]
	public TrapGUI Trap;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "Lock")]
	public GameObject Lock;

    [HierarchyResolve]
    public Text LockText;

    [HierarchyResolve]
    public Text Quantity;

    [HierarchyResolve]
    public RuntimeImage TrapImage;

    [HierarchyResolve(SearchType = HierarchySerachTypeEnum.FirstNameRegex)]
    public RuntimeImage TrapItem;

	private TrapData currentData;

	private int currentIndex;

	public void Setup(int index)
	{
		this.currentIndex = index;
		this.currentData = Loader<TrapDatabase>.Instance.Traps[index];
		this.TrapImage.textureObj = this.currentData.Image;
		// Traps the player lacks the XP for are greyed out, show their requirement, and ignore
		// raycasts, so OnClick cannot select them.
		this.Lock.SetActive(!this.currentData.HasEnoughXP);
		this.TrapItem.raycastTarget = this.currentData.HasEnoughXP;
		if (this.currentData.HasEnoughXP)
		{
			// The quantity is read from TinyData.Instance.TrapUpgrades at the database index, so
			// that array must stay aligned with the database traps.
			this.Quantity.text = TinyData.Instance.TrapUpgrades[index].Quantity.ToStringFast();
		}
		else
		{
			this.LockText.text = this.currentData.LevelRequirementString;
			this.TrapImage.material = ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;
		}
	}

    public void OnClick()
    {
        this.Trap.SetSelected(this.currentIndex);
    }
}
