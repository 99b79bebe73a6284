using CallbackManagement;
using UnityEngine;

/// <summary>
/// Root controller of the "Main_menu" scene. At start it plays the selected setting's music, brings
/// up the menu's GUIs (MenuGUI, MenuStatGUI), shows the equipped bows on the scene's characters and, when
/// the menu was entered from a level's smith button (FirstScreenSmith), opens the smith; it also shows
/// the update prompt and the compensations not yet collected, and the exit prompt on the back key. It
/// switches between the characters view, the story map of a world and the smith, and keeps the
/// background blur of the panels opened over the menu.
/// </summary>
public class MainMenuControl : RalroRoSingleton<MainMenuControl>, ICallbackReceiver
{
    public const int MID_OPEN_SMITH = 0;

    /// <summary>
    /// Set by CommonButtonActions before loading the menu: true opens the smith view first.
    /// </summary>
    public static bool FirstScreenSmith;

    public JobCancellationToken OpenSmithToken;

    /// <summary>
    /// Open panels that asked for the blur; the blur ends when the last one closes.
    /// </summary>
    private int blurRequests;
    private bool storyOpen;

    public override void Start()
    {
        base.Start();

        blurRequests = 0;
        storyOpen = false;

        StartMusic();

        // Input was switched off when the previous scene started loading.
        Common.ActivateUI();

        // The camera, the world bubbles and the characters are objects of the scene: they set
        // themselves up when it loads (the camera already faces the smith when FirstScreenSmith).
        if (RalroRoSingleton<MainMenuAnimationController>.Initialized)
        {
            RalroRoSingleton<MainMenuAnimationController>.Instance.RefreshBows();
        }

        MenuGUI.Show(FirstScreenSmith);
        MenuStatGUI.Show(true);

        if (FirstScreenSmith)
        {
            OpenSmith();
        }

        UpdateGUI.ShowIfNeeded();
        if (!TinyData.Instance.IsCompensationCollected(Version4CompensationGUI.COMPENSATION_ID))
        {
            RalroRoSingleton<Version4CompensationGUI>.Instance.Initialize();
            RalroRoSingleton<Version4CompensationGUI>.Instance.Draw();
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer && !TinyData.Instance.IsCompensationCollected(IOSCompensationGUI.COMPENSATION_ID))
        {
            RalroRoSingleton<IOSCompensationGUI>.Instance.Initialize();
            RalroRoSingleton<IOSCompensationGUI>.Instance.Draw();
        }
    }

    /// <summary>
    /// The back key (Escape in the engine) asks whether to leave the game.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            RalroRoSingleton<AndroidExitGUI>.Instance.Show();
        }
    }

    /// <summary>
    /// The menu plays the loop of the selected setting, as GameControl.StartMenuMusic does.
    /// </summary>
    void StartMusic()
    {
        AudioSourceCompExtension.Stop(GameControl.CurrentMusic);
        switch (TinyData.Instance.SelectedSettingType)
        {
            case LevelSettingTypeEnum.Man:
                GameControl.CurrentMusic = AudioManagerGenerated.Assets_Music_Human_Loop_wav.Play();
                break;
            case LevelSettingTypeEnum.Dwarf:
                GameControl.CurrentMusic = AudioManagerGenerated.Assets_Music_Dwarf_Loop_wav.Play();
                break;
            case LevelSettingTypeEnum.Elf:
                GameControl.CurrentMusic = AudioManagerGenerated.Assets_Music_Elf_Loop_wav.Play();
                break;
        }
    }

    /// <summary>
    /// The camera already faces the smith: show the smith screen and the start-game button.
    /// </summary>
    public void OpenSmith()
    {
        OpenSmithToken.Cancel();
        MainMenuWorldGUI.HideMessage();
        MenuGUI.ShowSmith();
        FadeableGUI<SmithGUI>.Show(null);
        MenuGUI.ShowStartGame();
    }

    /// <summary>
    /// Turns the camera to the smith and opens it when the move has ended.
    /// </summary>
    public void GotoSmith()
    {
        MenuCamera camera = RalroRoSingleton<MenuCamera>.Instance;
        if (camera.LookAt == MenuCamera.LookAtTypeEnum.BlackSmith)
        {
            OpenSmith();
            return;
        }
        MainMenuWorldGUI.HideMessage();
        MenuGUI.HideAll();
        camera.SetLookAt(MenuCamera.LookAtTypeEnum.BlackSmith);
        OpenSmithToken.Cancel();
        OpenSmithToken = CallbackManager.DelayedCallback(this, MID_OPEN_SMITH, camera.MoveDuration);
    }

    /// <summary>
    /// Back from the smith to the characters (MenuGUI has already hidden the smith screen).
    /// </summary>
    public void GotoCharacters()
    {
        OpenSmithToken.Cancel();
        SmithBubbleGUI.StopSayRandom();
        MenuCamera camera = RalroRoSingleton<MenuCamera>.Instance;
        if (camera.LookAt != MenuCamera.LookAtTypeEnum.Characters)
        {
            camera.SetLookAt(MenuCamera.LookAtTypeEnum.Characters);
        }
        MenuGUI.ShowMenu();
    }

    /// <summary>
    /// A world (0 Man, 1 Dwarf, 2 Elf) was tapped in the characters view: selects its setting and
    /// opens its story map over the blurred menu. Locked worlds do nothing.
    /// </summary>
    public void OpenStory(int setting)
    {
        if (!TinyData.IsSettingUnlocked((LevelSettingTypeEnum)setting))
        {
            Debug.Log("Setting " + (LevelSettingTypeEnum)setting + " is locked");
            return;
        }
        TinyData.Instance.SelectedSetting = setting;
        storyOpen = true;
        MainMenuWorldGUI.HideMessage();
        MenuGUI.HideAll();
        MenuStatGUI.HideRight();
        StartBlurEffect();
        FadeableGUI<StoryGUI>.Show(null);
    }

    /// <summary>
    /// Back button of the story map; ignored while the days are still flying in.
    /// </summary>
    public void CloseStory()
    {
        StoryGUI story = RalroRoSingleton<StoryGUI>.Instance;
        if (!story.BackAllowed)
        {
            return;
        }
        storyOpen = false;
        story.Hide(null);
        MenuStatGUI.ShowRight();
        StopBlurEffect();
    }

    /// <summary>
    /// Brings the menu's own panels back after the story map was left by picking a day (the
    /// caller ends the blur itself).
    /// </summary>
    public void ReactivateBaseUIs()
    {
        storyOpen = false;
        blurRequests = 0;
        MenuGUI.ShowAll();
        MenuStatGUI.Show(true);
        Common.ActivateUI();
    }

    public void StartBlurEffect()
    {
        if (blurRequests++ == 0)
        {
            RalroRoSingleton<PostEffectManager>.Instance.StartBlur();
            RalroRoSingleton<MenuCamera>.Instance.ParallaxScript.enabled = false;
        }
    }

    /// <summary>
    /// When the last blurred panel closes, the blur ends and the menu buttons come back (unless
    /// the story map is open).
    /// </summary>
    public void StopBlurEffect()
    {
        if (blurRequests == 0 || --blurRequests > 0)
        {
            return;
        }
        RalroRoSingleton<PostEffectManager>.Instance.EndBlur();
        RalroRoSingleton<MenuCamera>.Instance.ParallaxScript.enabled = true;
        if (!storyOpen)
        {
            MenuGUI.ShowAll();
        }
    }

    public void OnCallback(int methodID, float time)
    {
        if (methodID == MID_OPEN_SMITH)
        {
            OpenSmith();
        }
    }

    public void OnDisable()
    {
        OpenSmithToken.Cancel();
    }
}
