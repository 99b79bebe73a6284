/*
 * Fills a stats panel from TinyData's arrows-shot and arrows-hit counters and shows it over a
 * blurred main menu. Hide stops the blur only when the fade-out actually starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;

[RalroRoSingletonAttribute( LoadFromPrefab = true, PrefabName = "GUI/Menu/StatGUI" )]
public class StatGUI : FadeableGUI<StatGUI>
{
    public Text TotalShotFiredText;
    public Text HitRatioText;
    public RuntimeImage ProgressBar;
    public Text ProgressBarText;

    protected override int Layer {
        get {
            return 51;
        }
    }

    public void Show( Action onHide = null ) {
        MainMenuControl.Instance.StartBlurEffect();
        InitializeGUI();
        show(onHide);
    }


    public void InitializeGUI() {
        int hit = TinyData.Instance.ArrowsHit;
        int fired = TinyData.Instance.ArrowsShot;

        // Stays 0 when no arrows were fired, which avoids a divide by zero. Otherwise, for
        // example, 30 hits from 40 shots give 0.75, shown as 75.0%.
        float percentage = 0;
        if(fired > 0)
            percentage = hit / (float)fired;

        HitRatioText.text = hit.ToString();
        TotalShotFiredText.text = fired.ToString();
        ProgressBar.fillAmount = percentage;
        ProgressBarText.text = percentage.ToString("0.0%");
    }

    public void Hide() {
        if(hide()) {
            MainMenuControl.Instance.StopBlurEffect();
        }
    }
}
