/*
 * Shows one speech bubble at a time for the main menu's Man, Dwarf and Elf characters, and fills
 * in each character's completed-level counter and lock icon. A self-sustaining loop drives it:
 * init schedules ShoutMan, ShoutMan calls Say, Show starts a grow animation, the finished grow
 * schedules Hide after 3 seconds, and a finished shrink with no pending callback schedules
 * ShoutMan again after 9 seconds. isVisible and isTransforming are shared by all paths. Say drops
 * messages while an animation runs. When the speaker changes, the old bubble must shrink before
 * the new one grows.
 */
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Single scene instance reached through RalroRoSingleton; the static Say and HideMessage entry
/// points all go through that Instance.
/// </summary>
public class MainMenuWorldGUI : RalroRoSingleton<MainMenuWorldGUI>
{
    public const float ShoutDelay = 9;

    /// <summary>
    /// Callback stored by Hide and run once HideCoroutine finishes; a null value makes the
    /// coroutine restart the shout timer instead.
    /// </summary>
    System.Action onHideAction;
    bool isVisible;
    bool isTransforming;

    /// <summary>
    /// Bubble that is shown or being animated, together with the scale it had at init; both are set
    /// by Show and read by both coroutines.
    /// </summary>
    Transform currentBubble;
    Vector3 prevScale;
    LevelSettingTypeEnum lastType;

    public GameObject ManBubble;
    public Text ManText;
    Vector3 ManScale;

    public GameObject DwarfBubble;
    public Text DwarfText;
    Vector3 DwarfScale;

    public GameObject ElfBubble;
    public Text ElfText;
    Vector3 ElfScale;

    public List<GameObject> InputRects;

    public Text ManCompletedText;

    public Text DwarfCompletedText;
    public GameObject DwarfLock;

    public Text ElfCompletedText;
    public GameObject ElfLock;

    /// <summary>
    /// The resting scales are captured here before any animation runs, because ShowCoroutine and
    /// HideCoroutine overwrite localScale. Only the sign of their x is used later. The Invoke fires
    /// a second later, so it still sees these values.
    /// </summary>
    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        Invoke("ShoutMan", 1);
        ManScale = ManBubble.transform.localScale;
        DwarfScale = DwarfBubble.transform.localScale;
        ElfScale = ElfBubble.transform.localScale;
        SetupCharacterWorldGUIs();
    }

    public void ShoutMan()
    {
        // Shouts only when no bubble is up. It picks the most advanced unlocked character, Elf
        // before Dwarf before Man.
        if (isVisible == false) {
            if (TinyData.IsSettingUnlocked(LevelSettingTypeEnum.Elf)) {
                MainMenuWorldGUI.Say(LevelSettingTypeEnum.Elf, LanguageManager.Get("menu_shout_elf"));
            }
            else if (TinyData.IsSettingUnlocked(LevelSettingTypeEnum.Dwarf)) {
                MainMenuWorldGUI.Say(LevelSettingTypeEnum.Dwarf, LanguageManager.Get("menu_shout_dwarf"));
            }
            else {
                MainMenuWorldGUI.Say(LevelSettingTypeEnum.Man, LanguageManager.Get("menu_shout_man"));
            }
        }
    }


    public override void EditorSetup()
    {
        base.EditorSetup();

        // The true argument includes inactive children, so locks and texts that start hidden are
        // still found by their exact GameObject name.
        Text[] texts = GetComponentsInChildren<Text>(true);

        ManCompletedText = ArrayExtension.Find(texts, p => p.name == "ManCompletedText", 0);
        DwarfCompletedText = ArrayExtension.Find(texts, p => p.name == "DwarfCompletedText", 0);
        ElfCompletedText = ArrayExtension.Find(texts, p => p.name == "ElfCompletedText", 0);

        Transform[] Transforms = GetComponentsInChildren<Transform>(true);

        DwarfLock = ArrayExtension.Find(Transforms, p => p.name == "DwarfLock", 0).gameObject;
        ElfLock = ArrayExtension.Find(Transforms, p => p.name == "ElfLock", 0).gameObject;
    }

    /// <summary>
    /// Counts come from one shared list of completed levels, split into blocks of 24 per character.
    /// With 30 entries, Man shows min(29, 24) = 24 and Dwarf shows 30 - 1 - 24 = 5.
    /// </summary>
    void SetupCharacterWorldGUIs()
    {
        List<CompletedLevel> completedLevels = TinyData.Instance.CompletedLevels;
        
        //Man
        ManCompletedText.text = Mathf.Min(completedLevels.Count - 1, 24) + " / 24";

        //Dwarf
        bool isDwarfUnlocked = TinyData.IsSettingUnlocked(LevelSettingTypeEnum.Dwarf);
        DwarfLock.SetActive(!isDwarfUnlocked);
        DwarfCompletedText.gameObject.SetActive(isDwarfUnlocked);
        if (isDwarfUnlocked)
        {
            DwarfCompletedText.text = Mathf.Min(completedLevels.Count - 1 - 24, 24) + " / 24";
        }

        //Elf
        bool isElfUnlocked = TinyData.IsSettingUnlocked(LevelSettingTypeEnum.Elf);
        ElfLock.SetActive(!isElfUnlocked);
        ElfCompletedText.gameObject.SetActive(isElfUnlocked);
        if (isElfUnlocked)
        {
            // With 72 entries the base count is 72 - 49 = 23. A starred last entry adds one, so a
            // fully finished Elf run reads 24 / 24.
            int elfC = completedLevels.Count - 1 - 24 - 24;
            if (completedLevels.Count == 72 && completedLevels[71].StarCount > 0) {
                elfC++;   
            }

            ElfCompletedText.text = Mathf.Min(elfC, 24) + " / 24";
        }
    }


    public static void Say(LevelSettingTypeEnum type, string message)
    {
        // A message arriving mid-animation is discarded, not queued.
        if (RalroRoSingleton<MainMenuWorldGUI>.Instance.isTransforming) {
            return;
        }

        // For a different speaker the current bubble is hidden first, and the new one is shown
        // from the hide callback. If nothing is visible, Hide runs that callback at once.
        if (RalroRoSingleton<MainMenuWorldGUI>.Instance.lastType != type)
        {
            MainMenuWorldGUI.HideMessage(() => {
                RalroRoSingleton<MainMenuWorldGUI>.Instance.Show(type, message);
            });
        }
        else
        {
            RalroRoSingleton<MainMenuWorldGUI>.Instance.Show(type, message);
        }
    }

    void Show(LevelSettingTypeEnum type, string message)
    {
        switch (type)
        {
            case LevelSettingTypeEnum.Man:
                RalroRoSingleton<MainMenuWorldGUI>.Instance.currentBubble = ManBubble.transform;
                RalroRoSingleton<MainMenuWorldGUI>.Instance.prevScale = ManScale;
                RalroRoSingleton<MainMenuWorldGUI>.Instance.ManText.text = message;
                break;
            case LevelSettingTypeEnum.Dwarf:
                RalroRoSingleton<MainMenuWorldGUI>.Instance.currentBubble = DwarfBubble.transform;
                RalroRoSingleton<MainMenuWorldGUI>.Instance.prevScale = DwarfScale;
                RalroRoSingleton<MainMenuWorldGUI>.Instance.DwarfText.text = message;
                break;
            case LevelSettingTypeEnum.Elf:
                RalroRoSingleton<MainMenuWorldGUI>.Instance.currentBubble = ElfBubble.transform;
                RalroRoSingleton<MainMenuWorldGUI>.Instance.prevScale = ElfScale;
                RalroRoSingleton<MainMenuWorldGUI>.Instance.ElfText.text = message;
                break;
        }

        // If a bubble is already up, which Say allows only for the same speaker, just the text and
        // state change and no grow animation starts.
        if (isVisible == false)
        {
            RalroRoSingleton<MainMenuWorldGUI>.Instance.StartCoroutine(ShowCoroutine());
        }
        RalroRoSingleton<MainMenuWorldGUI>.Instance.lastType = type;
    }

    IEnumerator ShowCoroutine()
    {
        isTransforming = true;

        float f = 0;
        Vector3 v3 = Vector3.zero;
        currentBubble.localScale = v3;
        currentBubble.gameObject.SetActive(true);
        // f rises by 5 × deltaTime per frame, so the grow lasts about 0.2 seconds. The first scale
        // component carries the sign of the stored x scale, so a bubble that rests mirrored stays
        // mirrored.
        while (f < 1)
        {
            f += Time.deltaTime * 5;
            float val = MathfHelper.Herp(0, 1, f);
            Vector3Extension.SetLocal(ref v3, val * Mathf.Sign(prevScale.x), val);
            currentBubble.localScale = v3;
            yield return null;
        }
        // Snaps to exactly ±1 because the loop can stop with f slightly past 1.
        Vector3Extension.SetLocal(ref v3, 1 * Mathf.Sign(prevScale.x), 1);
        currentBubble.localScale = v3;

        isTransforming = false;
        isVisible = true;
        // Schedules the automatic hide. Any later Hide call cancels it through CancelInvoke.
        Invoke("Hide", 3);
    }

    public static void HideMessage()
    {
        RalroRoSingleton<MainMenuWorldGUI>.Instance.Hide(null);
    }

    public static void HideMessage(System.Action onAfterHide)
    {
        RalroRoSingleton<MainMenuWorldGUI>.Instance.Hide(onAfterHide);
    }

    void Hide()
    {
        RalroRoSingleton<MainMenuWorldGUI>.Instance.Hide(null);
    }

    /// <summary>
    /// CancelInvoke drops both the pending auto-hide and any pending ShoutMan, so only the path
    /// chosen here continues the loop.
    /// </summary>
    void Hide(System.Action onAfterHide)
    {
        CancelInvoke();

        if (isVisible == false)
        {
            if (onAfterHide != null)
            {
                onAfterHide();
            }
        }
        else
        {
            onHideAction = onAfterHide;
            StartCoroutine(HideCoroutine());
        }
    }

    IEnumerator HideCoroutine()
    {
        isTransforming = true;
        
        float f = 1;
        Vector3 v3 = Vector3.zero;
        // Mirrors ShowCoroutine: about 0.2 seconds from full size to zero, keeping the x sign. The
        // bubble is deactivated only after it reaches zero.
        while (f > 0)
        {
            f -= Time.deltaTime * 5;
            float val = MathfHelper.Herp(0, 1, f);
            Vector3Extension.SetLocal(ref v3, val * Mathf.Sign(prevScale.x), val);
            currentBubble.localScale = v3;
            yield return null;
        }
        Vector3Extension.SetLocal(ref v3, 0, 0);
        currentBubble.localScale = v3;
        currentBubble.gameObject.SetActive(false);

        isTransforming = false;
        isVisible = false;
        
        // A caller's callback, such as Say's deferred Show, takes over the loop. Otherwise the
        // next shout comes 9 seconds later.
        if (onHideAction != null)
        {
            onHideAction();
        }
        else
        {
            Invoke("ShoutMan", 9);
        }
    }

}
