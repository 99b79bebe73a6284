using UnityEngine;

/// <summary>
/// The characters of the main menu: each holds the bow equipped for its setting.
/// </summary>
public class MainMenuAnimationController : RalroRoSingleton<MainMenuAnimationController>
{
    /// <summary>
    /// Bow models by bow index, Bows.BowBySetting per setting (Man 0-4, Dwarf 5-9, Elf 10-14).
    /// </summary>
    public GameObject[] BowModels = new GameObject[0];

    public void RefreshBows()
    {
        for (int i = 0; i < BowModels.Length; i++)
        {
            if (BowModels[i] == null)
            {
                continue;
            }
            int setting = i / Bows.BowBySetting;
            BowModels[i].SetActive(i - setting * Bows.BowBySetting == Bows.BowIndexBySetting(setting));
        }
    }
}
