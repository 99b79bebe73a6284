/*
 * Drives the main menu's button overlay, which has show/hide animated elements for the menu, smith
 * and next buttons plus a sliding bottom panel. currentPanel records whether the character view or
 * the smith view is active. HideAll, ShowAll, ShowSmith and ShowMenu read or set it to decide
 * which elements appear. Tutorial completion flags from TinyData gate the smith button and the
 * overlay as a whole. Button handlers hand navigation to MainMenuControl, or open fade-in dialogs
 * with a background blur that the dialog's close callback removes.
 */
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Helpers;
using RalroRo.Runtime;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RalroRoSingletonAttribute(LoadFromPrefab = true, PrefabName = "GUI/Menu/MenuGUI")]
public class MenuGUI : RalroRoSingleton<MenuGUI>
{
    /// <summary>
    /// Values stored in currentPanel. HideAll and ShowAll compare against the literal 1, which
    /// equals ID_SMITH.
    /// </summary>
    const int ID_CHARACTERS = 0;
    const int ID_SMITH = 1;

    int currentPanel;

    public Canvas DefaultCanvas;
    Canvas m_canvas;
    /// <summary>
    /// Resolved once and cached. The inspector-assigned DefaultCanvas is preferred, and a
    /// ScreenSpaceCanvas is fetched only when none is set.
    /// </summary>
    protected Canvas GUICanvas
    {
        get
        {
            if (m_canvas == null && DefaultCanvas != null) {
                m_canvas = DefaultCanvas;
            }
            if (m_canvas == null) {
                m_canvas = ScreenSpaceCanvas.Get(80, false);
            }
            return m_canvas;
        }
    }

    public GameObject MenuButton;
    public HerpElement MenuHerp;

    public GameObject SmithButton;
    public HerpElement SmithHerp;

    public GameObject NextButton;
    public HerpElement NextHerp;
    public RuntimeImage NextImage;
    public Text NextText;

    public MenuMover BottomPanel;

    /// <summary>
    /// The overlay is parented to the canvas before anything is shown, so its elements lay out
    /// inside it.
    /// </summary>
    public static void Show(bool isSmithOpened)
    {
        SetCanvas();

        RalroRoSingleton<MenuGUI>.Instance.currentPanel = isSmithOpened ? ID_SMITH : ID_CHARACTERS;

        ShowAll();
    }

    /// <summary>
    /// In the smith view the menu and smith buttons are hidden. In the character view the bottom
    /// panel slides to its hidden position and the smith button hides. The next button is hidden in
    /// both cases.
    /// </summary>
    public static void HideAll()
    {
        if (RalroRoSingleton<MenuGUI>.Instance.currentPanel == 1)
        {
            RalroRoSingleton<MenuGUI>.Instance.MenuHerp.hide();
            RalroRoSingleton<MenuGUI>.Instance.SmithHerp.hide();
        }
        else
        {
            RalroRoSingleton<MenuGUI>.Instance.HideMenuContent();
        }
        RalroRoSingleton<MenuGUI>.Instance.NextHerp.hide();
    }

    public static void ShowAll()
    {
        // In the character view the bottom panel returns to its closed state even while the first
        // two tutorials are unfinished. Only the buttons below the early return wait for those
        // tutorials.
        if (RalroRoSingleton<MenuGUI>.Instance.currentPanel != 1)
        {
            RalroRoSingleton<MenuGUI>.Instance.ShowMenuContent();
        }

        if (TinyData.IsTutorialCompleted(0) == false || TinyData.IsTutorialCompleted(1) == false) {
            return;
        }
        
        if (RalroRoSingleton<MenuGUI>.Instance.currentPanel == 1)
        {
            RalroRoSingleton<MenuGUI>.Instance.MenuHerp.show();
            RalroRoSingleton<MenuGUI>.Instance.SmithHerp.show();
        }
        else {
            // In the character view the smith button appears only after the USE_SMITH tutorial is
            // done.
            if (TinyData.IsTutorialCompleted((int)CurrentTutorialEnum.USE_SMITH))
            {
                RalroRoSingleton<MenuGUI>.Instance.SmithHerp.show();
            }
        }
        RalroRoSingleton<MenuGUI>.Instance.NextHerp.hide();
    }

    public void ShowMenuContent()
    {
        // Close moves the panel to its collapsed resting position, not off screen, so the up arrow
        // stays reachable.
        RalroRoSingleton<MenuGUI>.Instance.BottomPanel.Close();

        if (TinyData.IsTutorialCompleted((int)CurrentTutorialEnum.USE_SMITH))
        {
            RalroRoSingleton<MenuGUI>.Instance.SmithHerp.show();
        }
    }

    void HideMenuContent()
    {
        RalroRoSingleton<MenuGUI>.Instance.BottomPanel.Hide();
        
        RalroRoSingleton<MenuGUI>.Instance.SmithHerp.hide();
    }

    static void SetCanvas()
    {
        // worldPositionStays is false, so the overlay keeps its local layout values under the new
        // parent.
        RalroRoSingleton<MenuGUI>.Instance.cachedTransform.SetParent(RalroRoSingleton<MenuGUI>.Instance.GUICanvas.transform, false);
    }

    public void OnSmithButton()
    {
        RalroRoSingleton<SharedEventSystem>.Instance.SetActive(false);
        RalroRoSingleton<SharedEventSystem>.Instance.SetActive(true); 
        
        // If the camera already faces the blacksmith, the smith screen opens directly. Otherwise
        // the last level is selected before the camera travels there.
        if (RalroRoSingleton<MenuCamera>.Instance.LookAt == MenuCamera.LookAtTypeEnum.BlackSmith) {
            RalroRoSingleton<MainMenuControl>.Instance.OpenSmith();
        }
        else {
            TinyData.SelectLastLevel();
            RalroRoSingleton<MainMenuControl>.Instance.GotoSmith();
        }
    }
    
    public void OnMenuButton()
    {
        RalroRoSingleton<SharedEventSystem>.Instance.SetActive(false);
        RalroRoSingleton<SharedEventSystem>.Instance.SetActive(true);

        // currentPanel is set before navigating, so HideAll and ShowAll calls made during the
        // transition treat the overlay as the character view.
        currentPanel = ID_CHARACTERS;
        FadeableGUI<SmithGUI>.Hide();
        RalroRoSingleton<MainMenuControl>.Instance.GotoCharacters();
    }

    internal static void ShowSmith()
    {
        RalroRoSingleton<MenuGUI>.Instance.currentPanel = ID_SMITH;

        RalroRoSingleton<MenuGUI>.Instance.HideMenuContent();

        RalroRoSingleton<MenuGUI>.Instance.MenuHerp.show();

        RalroRoSingleton<MenuGUI>.Instance.SmithHerp.show();
    }

    internal static void ShowMenu()
    {
        RalroRoSingleton<MenuGUI>.Instance.currentPanel = ID_CHARACTERS;

        RalroRoSingleton<MenuGUI>.Instance.MenuHerp.hide();

        RalroRoSingleton<MenuGUI>.Instance.ShowMenuContent();

        RalroRoSingleton<MenuGUI>.Instance.NextHerp.hide();

        // ShowMenuContent has already shown the smith button once the tutorial is done, so it is
        // only hidden when the tutorial is incomplete.
        if (TinyData.IsTutorialCompleted((int)CurrentTutorialEnum.USE_SMITH) == false) {
            RalroRoSingleton<MenuGUI>.Instance.SmithHerp.hide();
        }
    }

    internal static void ShowStartGame()
    {
        RalroRoSingleton<MenuGUI>.Instance.SmithHerp.hide();

        RalroRoSingleton<MenuGUI>.Instance.NextHerp.show();
        // The selected level index is zero-based and the label one-based: index 0 reads as day 1.
        RalroRoSingleton<MenuGUI>.Instance.NextText.text = string.Format(LanguageManager.Get("level_selector_day_format"), LanguageManager.Get("level_selector_day"), TinyData.Instance.SelectedLevelBySetting + 1);
        RalroRoSingleton<MenuGUI>.Instance.NextImage.textureObj = ScriptableObjectBase<Images>.Instance.GetSpriteForLevel(TinyData.Instance.SelectedSetting, TinyData.Instance.SelectedLevelBySetting);
    }

    internal static void HideStartGame()
    {
        RalroRoSingleton<MenuGUI>.Instance.NextHerp.hide();
    }

    public void OnStartGame()
    {
        BowInfo selectedBowInfo = Bows.CurrentSettingBow;

        // Arrow slots the current bow lacks are cleared to -1, which marks an empty selection. A
        // one-slot bow clears slot 1, and a slotless bow clears both.
        if (selectedBowInfo.SlotCount < 2) {
            TinyData.Instance.SelectedArrows[1] = -1;
        }

        if (selectedBowInfo.SlotCount < 1) {
            TinyData.Instance.SelectedArrows[0] = -1;
        }

        
        List<SpecialArrow> arrows = TinyData.Instance.Arrows;

        if (TutorialManager.ActiveTutorialID == (int)CurrentTutorialEnum.ADD_ARROW || TutorialManager.ActiveTutorialID == (int)CurrentTutorialEnum.ARROW_MESSAGE)
        {
            // During the arrow tutorials the first arrow stack is filled to the bow's maximum. For
            // example, 3 of 10 gains 7. A stack already above its maximum gains 0 because of
            // Mathf.Max.
            arrows[0].Quantity += Mathf.Max(arrows[0].MaxQuantityByCurrentBow - arrows[0].Quantity, 0);
        }

        // The level may start if the first arrow stack has stock or any selected special arrow has
        // stock. The loop stops as soon as one is found.
        bool isAnyArrow = arrows[0].Quantity > 0;
        for (int i = 0; i < TinyData.Instance.SelectedArrows.Length && isAnyArrow == false; i++)
        {
            if (TinyData.Instance.SelectedArrows[i] > -1)
            {
                isAnyArrow |= arrows.Find(p => p.InternalType == TinyData.Instance.SelectedArrows[i]).Quantity > 0;
            }
        }

        if (isAnyArrow)
        {
            // While a load is already running the press is ignored, with no notification.
            if (LoadingHandler.IsLoading) {
                return;
            }
            
            // Push setup starts only after both tutorials are finished and at least one smith job
            // is queued.
            if (TinyData.IsTutorialCompleted((int)CurrentTutorialEnum.DOUBLE_FINISH) && TinyData.IsTutorialCompleted((int)CurrentTutorialEnum.USE_SMITH) && TinyData.Instance.SmithJobs.Count > 0)
            {
                PushManager.Initialize();
            }

            CommonButtonActions.LoadLevel(TinyData.NextSceneName);
        }
        else {
            NotificationGUI.DisplayText(LanguageManager.Get("no_normal_arrow"), false);
        }
    }

    public void OnOptionsButton()
    {
        HideAll();
        RalroRoSingleton<MainMenuControl>.Instance.StartBlurEffect();
        // The blur starts before the dialog opens and is stopped by the dialog's close callback,
        // so the two stay paired.
        FadeableGUI<OptionsGUI>.Show(RalroRoSingleton<MainMenuControl>.Instance.StopBlurEffect);
    }

    public void OnAchievementsButton()
    {
        MenuStatGUI.Hide();
        HideAll();
        RalroRoSingleton<MainMenuControl>.Instance.StartBlurEffect();
        // The stats panel is hidden while the dialog is open and shown again, together with the
        // blur being removed, when it closes.
        FadeableGUI<AchievementsGUI>.Show(() => 
        {
            MenuStatGUI.Show(true);
            RalroRoSingleton<MainMenuControl>.Instance.StopBlurEffect();
        });
    }

    public void OnMissionsButton()
    {
        MenuStatGUI.Hide();
        HideAll();
        RalroRoSingleton<MainMenuControl>.Instance.StartBlurEffect();
        FadeableGUI<MissionsGUI>.Show(()=>
        {
            MenuStatGUI.Show(true);
            RalroRoSingleton<MainMenuControl>.Instance.StopBlurEffect();
        });
    }

    public void OnSocialButton()
    {
    }
}
