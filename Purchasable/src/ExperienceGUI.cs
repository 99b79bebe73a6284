/*
 * A fadeable panel showing player level and progress toward the next level. Show starts the menu
 * blur, fills the texts and bar, then shows the panel. Hide stops the blur only when the hide
 * actually happens.
 */
using RalroRo.Attributes;
using RalroRo.Store;
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CallbackManagement;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/ExperienceGUI")]
public class ExperienceGUI : FadeableGUI<ExperienceGUI>
{
    public Text LevelText;
    public Text CurrentXPText;
    public Text NextLevelText;
    public RuntimeImage ProgressBar;

    protected override int Layer
    {
        get
        {
            return 50;
        }
    }

    public void Show(Action onHide = null)
    {
        RalroRoSingleton<MainMenuControl>.Instance.StartBlurEffect();
        InitializeGUI();
        show(onHide);
    }

    public void InitializeGUI()
    {
        LevelText.text = TinyData.CurrentLevelString;
        int nextXP = TinyData.XPForLevel(TinyData.CurrentLevel);
        int lastXP = 0;
        if (TinyData.CurrentLevel > 0)
        {
            // Level 0 has no earlier total, so the XP baseline stays 0.
            lastXP = TinyData.TotalXPForLevel(TinyData.CurrentLevel - 1);
        }

        int xp = TinyData.Instance.XP - lastXP;
        CurrentXPText.text = xp.ToString();
        NextLevelText.text = nextXP.ToString();
        // For example, with a total of 300 XP up to the previous level, 350 XP owned and 200
        // needed for this level, the text shows 50 out of 200 and the bar fills to 0.25.
        ProgressBar.fillAmount = xp / (float)nextXP;
    }

    public void Hide()
    {
        if (hide())
        {
            // The blur is stopped only when hide reports success, so a rejected hide leaves it
            // running.
            RalroRoSingleton<MainMenuControl>.Instance.StopBlurEffect();
        }
    }
}
