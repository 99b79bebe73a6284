/*
 * One cell in the smith's bow list. Setup binds the cell to a bow index and must run before the
 * other methods. Refresh redraws the lock, price, equip tick, selection frame and a green marker
 * from saved and static bow data. Selecting a cell marks the bow as seen once its XP requirement
 * is met, saves, and makes it SmithGUI's selection. Equipping makes it the only equipped bow in
 * its group of five, resets arrow slots the bow lacks, saves, and refreshes both the smith list
 * and the main-menu bows.
 */
using UnityEngine;
using UnityEngine.UI;

public class BowItemGUI : MonoBehaviour, IEditorSetup
{
	public RuntimeImage Frame;

	public GameObject LockImage;

	public RuntimeImage BowImage;

	public GameObject EquipPanel;
	public GameObject PricePanel;

	public Text PriceText;
	public GameObject Tick;

	int currentBowIndex;
	Bow currentBow;
	BowInfo currentBowInfo;

	public GameObject GreenIcon;

	public bool IsOn
	{
		get; set;
	}

	#region MonoBehaviour Methods

    /// <summary>
    /// Group of five this cell's bow belongs to; index 12 is group 2.
    /// </summary>
    int currentSetting
    {
        get
        {
            return currentBowIndex/5;
        }
    }

	/// <summary>
	/// Editor-time wiring that searches inactive children too, matching exact names except for the
	/// green icon, which only needs a name containing "SideGreen".
	/// </summary>
	public void EditorSetup()
	{
		Frame = GetComponent<RuntimeImage>();
		LockImage = GetComponentsInChildren<Transform>(true).Find(p => p.name == "LockImage").gameObject;
		BowImage = GetComponentsInChildren<RuntimeImage>(true).Find(p => p.name == "BowImage");
		PriceText = GetComponentsInChildren<Text>(true).Find(p => p.name == "PriceText");
		Tick = GetComponentsInChildren<Transform>(true).Find(p => p.name == "Tick").gameObject;
		EquipPanel = GetComponentsInChildren<Transform>(true).Find(p => p.name == "EquipPanel").gameObject;
		PricePanel = GetComponentsInChildren<Transform>(true).Find(p => p.name == "PricePanel").gameObject;
		GreenIcon = GetComponentsInChildren<Transform>(true).Find(p=>p.name.Contains("SideGreen")).gameObject;
	}

	#endregion

	public void Setup(int bowIndex)
	{
		currentBowIndex = bowIndex;
		currentBow = TinyData.Instance.BowList[bowIndex];
		currentBowInfo = ScriptableObjectBase<Bows>.Instance.BowInfos[bowIndex];
        

		BowImage.textureObj = currentBowInfo.Image;
	}

    public void OnSelect()
    {
        // A bow is only marked seen once its XP requirement is met, so selecting a still-locked
        // bow keeps the green marker for when the level is reached.
        if ( currentBowInfo.HasEnoughXP && !currentBow.Seen )
        {
            currentBow.Seen = true;
            TinyData.Save(false);
        }

        RalroRoSingleton<SmithGUI>.Instance.SelectedBow = currentBowIndex;
        RalroRoSingleton<SmithGUI>.Instance.RefreshBowsGUI();
    }

    public void OnEquipButton()
    {
        // Equips this bow and unequips the rest of its group, e.g. for index 7 the loop covers
        // 5–9.
        for (int i = currentSetting*5; i < (currentSetting+1)* 5; i++)
        {
            TinyData.Instance.BowList[i].Equipped = i == currentBowIndex;
        }

        // A bow with one slot sets only SelectedArrows[1] to -1, and a bow with no slots sets both
        // entries to -1.
        if (currentBowInfo.SlotCount < 2)
        {
            TinyData.Instance.SelectedArrows[1] = -1;
        }

        if (currentBowInfo.SlotCount < 1)
        {
            TinyData.Instance.SelectedArrows[0] = -1;
        }

        TinyData.Save(false);

        RalroRoSingleton<SmithGUI>.Instance.RefreshBowsGUI();

        RalroRoSingleton<MainMenuAnimationController>.Instance.RefreshBows();
    }

	public void Refresh()
	{
		BowImage.material = currentBow.Bought ? null : ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;

        // The frame is enabled only on the cell whose index matches SmithGUI's selected bow.
        Frame.enabled = currentBowIndex == RalroRoSingleton<SmithGUI>.Instance.SelectedBow;

		LockImage.SetActive(!currentBow.Bought);

		EquipPanel.SetActive(currentBow.Bought);
		PricePanel.SetActive(!currentBow.Bought);
		GreenIcon.SetActive( currentBowInfo.HasEnoughXP && !currentBow.Seen );

		// The equip tick matters only for bought bows, and the price text only for unbought ones,
		// since each lives in the panel shown for that state.
		if (currentBow.Bought)
		{
			Tick.SetActive(currentBow.Equipped);
		}
		else
		{
            PriceText.text = currentBowInfo.PriceInt.ToStringFast();
		}
	}
}
