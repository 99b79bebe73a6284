/*
 * Runs the options menu. It shows the stored settings on sliders and tick marks, writes each
 * change back, applies it and saves it, and plays a scrolling credits screen. Each time the menu
 * is shown, InitPanel copies the settings into the widgets again, and a successful social sign-in
 * runs InitPanel once more. The credits button registers a per-frame callback under
 * MID_ON_SCROLL_UPDATE. OnCallback sends it to OnScrollUpdate, which moves the credits until its
 * progress reaches 1. The returned token is cancelled on every teardown path. The language arrows
 * step through ValidLanguages and save the choice to DeviceData.
 */
using System;
using System.Linq;
using CallbackManagement;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/OptionsGUI")]
public class OptionsGUI : FadeableGUI<OptionsGUI>, ICallbackReceiver
{
    /// <summary>
    /// Order sets the left/right cycling sequence. A selected language missing from this list makes
    /// FindIndex return -1, so left wraps to the last entry and right moves to the first.
    /// </summary>
    private static SystemLanguage[] ValidLanguages = { SystemLanguage.English, SystemLanguage.French, SystemLanguage.Russian, SystemLanguage.Portuguese, SystemLanguage.German };

    /// <summary>
    /// The credits scroll's callback ID, scheduled and checked in OnCallback.
    /// </summary>
    public const int MID_ON_SCROLL_UPDATE = 4;

    public GameObject BloodModeTick, ParallaxTick, InvertControlTick, InvertCameraTick;
    public Slider MusicSlider;
    public Text MusicValue;
    public Slider SoundSlider;
    public Text SoundValue;
    public Slider SensitivitySlider;
    public Text SliderValue;
    public RectTransform Credits;
    public float CreditsSpeed;
    public RectTransform Panel;
    public float[] PanelHeights;
    public RectTransform CreditsButton;
    public float[] CreditsX;
    public GameObject GameCenter;
    public Text GameCenterWarning;
    public Text GameCenterID;
    public CanvasGroup CreditsGroup;

    /// <summary>
    /// Scroll progress of the credits, where 0 means the credits sit below the panel and 1 means
    /// they have left through the top. InitPanel resets it and OnScrollUpdate advances it.
    /// </summary>
    private float currentDelta = 0f;
    public JobCancellationToken OnScrollUpdateToken;

    /// <summary>
    /// Copies the stored values into every widget and resets the credits to their start state, so a
    /// menu reopened after a scroll starts clean.
    /// </summary>
    private void InitPanel()
    {
        MusicSlider.value = TinyData.Instance.Music;
        MusicValue.text = TinyData.Instance.MusicFormatted;
        SoundSlider.value = TinyData.Instance.Sound;
        SoundValue.text = TinyData.Instance.SoundFormatted;
        SensitivitySlider.value = TinyData.Instance.Sensitivity;
        SliderValue.text = TinyData.Instance.SensitivityFormatted;
        // This tick is on when Parallax is false, and OnParallaxButton uses the same rule, so both
        // places must change together.
        ParallaxTick.SetActive(!TinyData.Instance.Parallax);
        InvertControlTick.SetActive(TinyData.Instance.InvertControl);
        InvertCameraTick.SetActive(TinyData.Instance.InvertCamera);
        BloodModeTick.SetActive(TinyData.Instance.BloodMode);
        // With the anchors on the bottom edge and pivot y at 1, the top of the credits rests on
        // the parent's bottom edge, just out of view.
        Credits.anchorMin = new Vector2(0, 0);
        Credits.anchorMax = new Vector2(1, 0);
        Credits.pivot = Vector2.one;
        CreditsGroup.alpha = 1;
        currentDelta = 0;
        // Index 0 means signed in and 1 means not. It chooses entries in both PanelHeights and
        // CreditsX, so each array needs at least two values.
        var index = GameCenterProxy.IsAuthenticated ? 0 : 1;
        GameCenter.SetActive(!GameCenterProxy.IsAuthenticated);
        Panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PanelHeights[index]);
        CreditsButton.anchoredPosition = CreditsButton.anchoredPosition.SetX(CreditsX[index]);
        if (!GameCenterProxy.IsAuthenticated)
        {
            GameCenterWarning.text = LanguageManager.GetFormat("sign_in_warning", GameCenterProxy.ProviderName, GameCenterProxy.DeviceType);
        }
        GameCenterID.text = "ID: " + Social.localUser.id;
    }

    /// <summary>
    /// The panel is always filled after base.show, and the method returns true whatever the base
    /// call returned.
    /// </summary>
    protected override bool show(Action onHide = null)
    {
        base.show(onHide);
        InitPanel();
        return true;
    }


    public void OnGameCenterLogInButton()
    {
        // InitPanel is passed as the completion callback, so the panel re-reads IsAuthenticated
        // and hides the sign-in block after login.
        TinyCloud.Login(InitPanel, true);
    }

    /// <summary>
    /// The volume handlers follow one order: store the value, refresh the label from the formatted
    /// property, apply it to the audio system at once, then save.
    /// </summary>
    public void OnMusicChanged(float value)
    {
        TinyData.Instance.Music = value;
        MusicValue.text = TinyData.Instance.MusicFormatted;
        AudioManager.MusicVolume = value;
        TinyData.Save(false);
    }

    public void OnSoundChanged(float value)
    {
        TinyData.Instance.Sound = value;
        SoundValue.text = TinyData.Instance.SoundFormatted;
        AudioManager.SoundEffectsVolume = value;
        TinyData.Save(false);
    }

    public void OnBloodModeButton()
    {
        TinyData.Instance.BloodMode = !TinyData.Instance.BloodMode;
        BloodModeTick.SetActive(TinyData.Instance.BloodMode);
        TinyData.Save(false);
    }

    public void OnParallaxButton()
    {
        TinyData.Instance.Parallax = !TinyData.Instance.Parallax;
        ParallaxCamera.DisableParallax = !TinyData.Instance.Parallax;
        ParallaxTick.SetActive(!TinyData.Instance.Parallax);
        TinyData.Save(false);
    }

    public void OnInvertControlButton()
    {
        TinyData.Instance.InvertControl = !TinyData.Instance.InvertControl;
        InvertControlTick.SetActive(TinyData.Instance.InvertControl);
        TinyData.Save(false);
    }

    public void OnInvertCameraButton()
    {
        TinyData.Instance.InvertCamera = !TinyData.Instance.InvertCamera;
        var isInversed = TinyData.Instance.InvertCamera;
        InvertCameraTick.SetActive(isInversed);
        TinyData.Save(false);
        // Each GUI is told about the change only when its singleton is initialized and not
        // disposed.
        if (GamePauseGUI.Initialized && !GamePauseGUI.Disposed) { GamePauseGUI.Instance.OnInvertCameraChange(isInversed); }
        if (IngameGUI.Initialized && !IngameGUI.Disposed) { IngameGUI.Instance.OnInvertCameraChange(isInversed); }
    }

    public void OnSensitivityChanged(float value)
    {
        TinyData.Instance.Sensitivity = value;
        SliderValue.text = TinyData.Instance.SensitivityFormatted;
        TinyData.Save(false);
    }

    public void OnHideButton()
    {
        // While the credits are visible, hiding fades the credits group with the menu, then
        // deactivates it and cancels the scroll. Otherwise the hooks are cleared so that earlier
        // ones do not run.
        if (Credits.gameObject.activeInHierarchy)
        {
            base.FadeDownCallback = FadeCredits;
            base.FadeDownEndCallback = FadeCreditsEnd;
        }
        else
        {
            FadeDownCallback = null;
            FadeDownEndCallback = null;
        }
        hide();
    }

    private void FadeCredits(float f)
    {
        CreditsGroup.alpha = f;
    }

    private void FadeCreditsEnd()
    {
        Credits.gameObject.SetActive(false);
        OnScrollUpdateToken.Cancel();
    }

    /// <summary>
    /// The token returned by OnUpdate is what every later Cancel call stops.
    /// </summary>
    public void OnCreditsButton()
    {
        Herps[0].hide();
        Credits.gameObject.SetActive(true);
        OnScrollUpdateToken = CallbackManager.OnUpdate(this, MID_ON_SCROLL_UPDATE);
    }

    [CBMethod]
    private void OnScrollUpdate(float f)
    {
        // f is the time value passed through OnCallback. For example, with CreditsSpeed 0.1 the
        // credits finish after f adds up to 10.
        this.currentDelta += f * CreditsSpeed;
        Credits.anchorMin = new Vector2(0, currentDelta);
        Credits.anchorMax = new Vector2(1, currentDelta);
        // Anchor y and pivot y move in opposite directions. At 0.5 the credits are centred, and at
        // 1 their bottom edge meets the parent's top.
        Credits.pivot = new Vector2(1, 1 - currentDelta);
        // The menu hides and the callback stops once progress reaches 1. currentDelta stays there
        // until InitPanel resets it.
        if (currentDelta >= 1)
        {
            hide();
            OnScrollUpdateToken.Cancel();
        }
    }

    public void OnLanguageChangedButton(int languageID)
    {
        // The button's integer is cast straight to SystemLanguage without checking it against
        // ValidLanguages.
        DeviceData.Instance.SelectedLanguage = (SystemLanguage)languageID;
        DeviceData.Save();
    }

    public void SwitchLanguageToLeft()
    {
        // Example: with French (index 1) selected, left gives English. With English (0) selected,
        // left wraps to German.
        var index = Array.FindIndex(ValidLanguages, p => p == DeviceData.Instance.SelectedLanguage);
        DeviceData.Instance.SelectedLanguage = index <= 0 ? ValidLanguages.LastOrDefault() : ValidLanguages[index - 1];
        DeviceData.Save();
    }

    public void SwitchLanguageToRight()
    {
        var index = Array.FindIndex(ValidLanguages, p => p == DeviceData.Instance.SelectedLanguage);
        // Example: German (index 4) wraps to English. Any other listed language moves to the next
        // one.
        DeviceData.Instance.SelectedLanguage = index == ValidLanguages.Length - 1 ? ValidLanguages[0] : ValidLanguages[index + 1];
        DeviceData.Save();
    }

    /// <summary>
    /// The base class gets every callback first. This class reacts only to the scroll ID.
    /// </summary>
    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        if (methodID == MID_ON_SCROLL_UPDATE) { OnScrollUpdate(time); }
    }

    /// <summary>
    /// The scroll token is cancelled in FreeTokens, in FreeTokensOptionsGUI (which skips the base
    /// cleanup) and in OnDisable, so a disabled or freed menu stops scrolling.
    /// </summary>
    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        OnScrollUpdateToken.Cancel();
    }

    public void FreeTokensOptionsGUI()
    {
        OnScrollUpdateToken.Cancel();
    }

    public sealed override void OnDisable()
    {
        base.OnDisable();
        OnScrollUpdateToken.Cancel();
    }
}
