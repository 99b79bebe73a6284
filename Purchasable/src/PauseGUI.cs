/*
 * Runs the pause menu. Its buttons pass work to GameControl, OptionsGUI and GamePauseGUI. Until
 * the first tutorial is complete, showing the menu hides the Smith button and narrows the button
 * spacing.
 */
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;
using System;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/PauseGUI")]
public class PauseGUI : FadeableGUI<PauseGUI>
{
    public HorizontalLayoutGroup Horizontal;
    public GameObject Smith;

    protected override int Layer
    {
        get
        {
            return 5;
        }
    }

    protected override bool show(Action onHide = null)
    {
        bool result = base.show(onHide);
        // Changes apply only when the base show succeeded. This code never restores the spacing or
        // the Smith button.
        if (result && !TinyData.IsFirstTutorialCompleted)
        {
            Horizontal.spacing = 30;
            Smith.SetActive(false);
        }
        return result;
    }
    public void OnMenuButton()
    {
        GameControl.Menu();
    }

    public void OnOptionsButton()
    {
        OptionsGUI.Show();
    }

    public void OnRestartButton()
    {
        GameControl.Restart();
    }

    /// <summary>
    /// Closing goes through GamePauseGUI's pause handler rather than hiding this menu directly.
    /// </summary>
    public void OnCloseButton()
    {
        GamePauseGUI.Instance.OnPauseButtonPressed();
    }

    public void OnSmithButton()
    {
        GameControl.Smith();
    }
}
