/*
 * Level-up screen that fades in over the character art for the selected setting and plays a short
 * level animation. show sets up the characters, starts the Sequence coroutine and starts a
 * periodic fade-up of the background lasting Herps[0].Duration. Sequence shows the current level,
 * switches it to the next one and then sets finished. After that, the first mouse press calls
 * OnHideButton, which hides the screen and runs a fade-down job ending in FadeDownEnd. All three
 * jobs report through OnCallback by method id, and FreeTokens and OnDisable cancel their tokens.
 */
using System;
using RalroRo;
using RalroRo.Attributes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Game/LevelUpGUI")]
public class LevelUpGUI : FadeableGUI<LevelUpGUI>, CallbackManagement.ICallbackReceiver
{
    /// <summary>
    /// Method ids given to CallbackManager and matched in OnCallback, so they must differ from one
    /// another.
    /// </summary>
    public const int MID_FADE_DOWN = 4;
    public const int MID_FADE_DOWN_END = 5;
    public const int MID_FADE_UP_ACTION = 6;

    #region fields
    public Text LevelText;
    public ParticleSystem LevelTextParticle;

    /// <summary>
    /// finished is set at the end of Sequence, and hidden makes the close path run once per
    /// showing. Sequence resets both when it starts.
    /// </summary>
    bool finished;

    bool hidden;

    public RalroRoBundleObject[] Images;

    public GameObject[] Man;
    public GameObject[] Elf;
    public GameObject[] Dwarf;
    public RuntimeImage BackgroundImage;
    public RuntimeImage Bow;
    public RuntimeImage BowDwarf;
    public RuntimeImage BowElf;
    public HerpElement LevelHerp;

    public CallbackManagement.JobCancellationToken FadeDownToken;
    public CallbackManagement.JobCancellationToken FadeUpActionToken;
    #endregion

    

    [CallbackManagement.CBMethod]
    private void FadeDown(float f)
    {
        // f runs from 0 to 1, so alpha goes from 1 down to 0.
        BackgroundImage.color = BackgroundImage.color.SetAlpha(Mathf.Lerp(1, 0, f));
    }

    /// <summary>
    /// Passed as the end method of the fade-down job in OnHideButton. It takes no progress value
    /// and deactivates the screen.
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    private void FadeDownEnd()
    {
        cachedGameObject.SetActive(false);
    }

    [CallbackManagement.CBMethod]
    private void FadeUpAction(float f)
    {
        BackgroundImage.color = BackgroundImage.color.SetAlpha(Mathf.Lerp(0, 1, f));
    }

    #region implemented abstract members of FadeableGUI

    protected override int Layer
    {
        get
        {
            return 12;
        }
    }

    public void OnHideButton()
    {
        Hide();
        // The fade-down lasts as long as the first herp element; FadeDown receives the progress
        // and FadeDownEnd is the end method.
        FadeDownToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FADE_DOWN, MID_FADE_DOWN_END, Herps[0].Duration, true);
    }

    public void Update()
    {
        // A click closes the screen only after Sequence has finished, and only once per showing.
        if (finished && !hidden && Input.GetMouseButtonDown(0))
        {
            hidden = true;
            OnHideButton();
        }
    }

    protected override bool show(Action onHide = null)
    {
        // Setup runs only when the base class accepted the show.
        bool success = base.show(onHide);
        if (success)
        {
            SetupCharacters(TinyData.Instance.SelectedSetting);
            StartCoroutine(Sequence());
            FadeUpActionToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FADE_UP_ACTION, Herps[0].Duration, true);
        }
        return success;
    }

    void SetupCharacters(int i)
    {
        // i indexes Images and picks the character group: 0 is man, 1 dwarf, 2 elf. Any other
        // value sets only the background. Each case turns the other two groups off before turning
        // its own on.
        BackgroundImage.textureObj = Images[i];
        
        switch (i)
        {
            case 0:
                DwarfObjects(false);
                ElfObjects(false);
                ManObjects(true);
                break;

            case 1:

                ElfObjects(false);
                ManObjects(false);
                DwarfObjects(true);
                break;

            case 2:

                ManObjects(false);
                DwarfObjects(false);
                ElfObjects(true);
                break;
        }
    }
	
    [Button]
    public void ShowMan()
    {
        SetupCharacters(0);
    }
    
    [Button]
    public void ShowDwarf()
    {
        SetupCharacters(1);
    }
    
    [Button]
    public void ShowElf()
    {
        SetupCharacters(2);
    }

    public void ManObjects(bool active)
    {
        for (int i = 0, count = Man.Length; i < count; i++)
        {
            Man[i].SetActive(active);
        }
        // Each group's bow is toggled with it and, when shown, gets the current setting's bow
        // image.
        Bow.gameObject.SetActive(active);
        if (active)
            Bow.textureObj = Bows.CurrentSettingBow.Image;
    }

    public void DwarfObjects(bool active)
    {
        for (int i = 0, count = Dwarf.Length; i < count; i++)
        {
            Dwarf[i].SetActive(active);
        }
        BowDwarf.gameObject.SetActive(active);
        if (active)
        {
          BowDwarf.textureObj = Bows.CurrentSettingBow.Image;  
        } 
    }

    public void ElfObjects(bool active)
    {
        for (int i = 0, count = Elf.Length; i < count; i++)
        {
            Elf[i].SetActive(active);
        }
        BowElf.gameObject.SetActive(active);
        if (active)
        {
            BowElf.textureObj = Bows.CurrentSettingBow.Image;
        }
    }

    IEnumerator Sequence()
    {
        finished = false;
        hidden = false;
        // The first wait matches the duration of the background fade-up.
        yield return new WaitForSeconds(Herps[0].Duration);
        LevelHerp.show();
        // At level 7, for example, the text shows 7 here and 8 after the fireworks.
        LevelText.text = TinyData.CurrentLevel.ToStringFast();
        yield return new WaitForSeconds(LevelHerp.Duration);
        

        GUIFireWork.PopRandom(3);
        LevelTextParticle.Play();


        yield return new WaitForSeconds(0.5f);
        
        LevelText.text = (TinyData.CurrentLevel + 1).ToStringFast();

        // Passing true keeps the world position when moving under Herps[1]; the scale is set back
        // to one after the reparent.
        LevelHerp.transform.SetParent(Herps[1].transform, true);
        LevelHerp.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.5f);

        // Only from this point does Update accept a click to close.
        finished = true;
    }

    public sealed override void OnCallback(int methodID, float time)
    {
        // Base handling runs first; ids not listed here fall through without action.
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_FADE_DOWN:
                FadeDown(time);
                break;
            case MID_FADE_DOWN_END:
                FadeDownEnd();
                break;
            case MID_FADE_UP_ACTION:
                FadeUpAction(time);
                break;
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        FadeDownToken.Cancel();
        FadeUpActionToken.Cancel();
    }

    /// <summary>
    /// Cancels only this class's two tokens, without calling base.FreeTokens.
    /// </summary>
    public void FreeTokensLevelUpGUI()
    {
        FadeDownToken.Cancel();
        FadeUpActionToken.Cancel();
    }

    public sealed override void OnDisable()
    {
        base.OnDisable();
        FadeDownToken.Cancel();
        FadeUpActionToken.Cancel();
    }
    #endregion
}
