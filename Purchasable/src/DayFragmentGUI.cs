/*
 * A level-selector tile for one day. EditorSetup rebuilds the tile's children in the editor. It
 * removes the smoke image, puts a RuntimeImage on LevelImage, collects the stars sorted by name
 * and turns off raycasts on every graphic. It then replaces any old button with a full-size
 * ButtonHolder whose click calls OnClick. Setup fills the day label, stars and level image from
 * the unlock state, and OnClick opens the level only when it is unlocked. Lerp animates the tile
 * from a start position to EndPosition through CallbackManager: an optional delayed start,
 * periodic Lerping steps, and LerpEnd, which bumps StoryGUI.Faded. The tokens are cancelled on
 * disable.
 */
using System.Collections.Generic;
using System.Linq;
using CallbackManagement;
using RalroRo;
using UnityEngine;
using UnityEngine.UI;

public class DayFragmentGUI : RalroRoBehaviour, ICallbackReceiver
{
    public Text DayText;
    public List<RuntimeImage> Stars;
    public RuntimeImage LevelImage;
    public GameObject ButtonObject;

    /// <summary>
    /// Stored by Setup and used by OnClick to decide whether the tile can open and which level to
    /// select.
    /// </summary>
    int LevelIndex;
    private float lerpDuration;
    private Vector3 startPosition;
    /// <summary>
    /// Must hold a value before a lerp runs, since Lerping and LerpEnd read EndPosition.Value.
    /// </summary>
    public Vector3? EndPosition;

    public JobCancellationToken StartLerpToken;
    public JobCancellationToken LerpingToken;

    /// <summary>
    /// Method IDs handed to CallbackManager and mapped back to methods in OnCallback.
    /// </summary>
    public const int MID_START_LERP = 0;
    public const int MID_LERPING = 1;
    public const int MID_LERP_END = 2;

    const float LockSize = 0.7f;

    public override void EditorSetup()
    {
        base.EditorSetup();

        //Get rid of smoke
        Image smoke = GetComponentsInChildren<Image>(true).Find(p => p.name == "Smoke");
        if(smoke != null)
        {
            DestroyImmediate(smoke);
        }

        // The plain Image on LevelImage is removed so a RuntimeImage can be added; Unity allows
        // only one Graphic per GameObject.
        Image lvlImg = GetComponentsInChildren<Image>(true).Find(p => p.name == "LevelImage");
        if(lvlImg != null)
        {
            DestroyImmediate(lvlImg);
        }

        //Setup level image
        {
            GameObject levelObjc = GetComponentsInChildren<Transform>(true).Find(p => p.name == "LevelImage").gameObject;
            RuntimeImage image = levelObjc.GetComponent<RuntimeImage>();
            if (image == null)
            {
                image = levelObjc.AddComponent<RuntimeImage>();
                image.preserveAspect = true;
            }
            LevelImage = image;
        }

        {
            List<RuntimeImage> stars = GetComponentsInChildren<RuntimeImage>(true).ToList().FindAll(p => p.name.Contains("Star"));
            // Sorting by name fixes the order of Stars[0], Stars[1] and Stars[2], which Setup
            // fills in index order. The comparison is by string, so "Star10" would sort before
            // "Star2".
            stars.Sort((a, b) => a.name.CompareTo(b.name));
            Stars = stars;
        }

        //Get rid of graphic raycast targeting
        Graphic[] graphics = cachedTransform.GetComponentsInChildren<Graphic>(true);
        // Raycasts are disabled before ButtonHolder is added, so the only click target left is the
        // button created below.
        foreach (Graphic g in graphics)
        {
            g.raycastTarget = false;
        }

        //Get rid of button that is auto-inserted
        {
            Button button = cachedGameObject.GetComponent<Button>();
            if (button != null)
            {
                DestroyImmediate(button);
            }
            TinyButtonAnimator anim = cachedGameObject.GetComponent<TinyButtonAnimator>();
            if (anim != null)
            {
                DestroyImmediate(anim);
            }
        }

        string buttonName = "ButtonHolder";
        //Insert a giant button
        {
            // Any earlier ButtonHolder is destroyed first so that running EditorSetup again does
            // not stack buttons.
            Transform buttonT = GetComponentsInChildren<Transform>(true).Find(p => p.name == buttonName);
            if (buttonT != null)
            {
                DestroyImmediate(buttonT.gameObject);
            }
        }
        {
            ButtonObject = new GameObject(buttonName);
            RectTransform rTr = ButtonObject.AddComponent<RectTransform>();
            rTr.SetParent(cachedTransform, false);
            // Anchors of 0 to 1 with zero offsets stretch the button over the whole tile.
            rTr.anchorMin = Vector2.zero;
            rTr.anchorMax = Vector2.one;
            rTr.offsetMin = Vector2.zero;
            rTr.offsetMax = Vector2.zero;
            ButtonObject.AddComponent<TinyButtonAnimator>().ReferenceTransform = cachedTransform;
            ButtonObject.AddComponent<PointerRaycastReceiver>();
            Button button = ButtonObject.AddComponent<Button>();
            button.transition = Selectable.Transition.None;
            // The listener is found by reflection on the method name, so renaming OnClick breaks
            // the wiring.
            button.SetButtonPersistentListener(this, typeof(DayFragmentGUI).GetMethod("OnClick"));
        }
    }

    public void Setup(int currentIndex)
    {
        LevelIndex = currentIndex;
        // The day number wraps every 24 levels: index 0 shows day 1, and index 25 shows day 2.
        DayText.text = string.Format(LanguageManager.Get("level_selector_day_format"), LanguageManager.Get("level_selector_day"), (currentIndex % 24) + 1);

        // A level counts as unlocked when its index is below CompletedLevels.Count; with Count 3,
        // indices 0 to 2 are unlocked. That also guarantees CompletedLevels[currentIndex] exists
        // below.
        bool Unlocked = TinyData.Instance.CompletedLevels.Count - 1 >= currentIndex;

        //We are determining visibility per star because an empty sprite might not be transparent.
        Stars[0].gameObject.SetActive(Unlocked);
        Stars[1].gameObject.SetActive(Unlocked);
        Stars[2].gameObject.SetActive(Unlocked);
        if (Unlocked)
        {
            //Unlocked
            LevelImage.transform.localScale = Vector3.one;
            LevelImage.textureObj = ScriptableObjectBase<Images>.Instance.GetSpriteForLevel(TinyData.Instance.SelectedSetting, currentIndex % 24);

            for (int i = 0, iend = Stars.Count; i < iend; i++)
            {
                // Star i is lit when StarCount exceeds i; for example, StarCount 2 lights stars 0
                // and 1 and leaves star 2 off.
                Stars[i].textureObj = TinyData.Instance.CompletedLevels[currentIndex].StarCount > i ? RalroRoSingleton<StoryGUI>.Instance.OnSprite : RalroRoSingleton<StoryGUI>.Instance.OffSprite;
            }
        }
        else
        {
            //Locked
            LevelImage.transform.localScale = new Vector3(LockSize, LockSize, LockSize);
            LevelImage.textureObj = RalroRoSingleton<StoryGUI>.Instance.LockSprite;
        }
    }

    public void OnClick()
    {
        if (TinyData.Instance.CompletedLevels.Count - 1 >= LevelIndex)
        {
            TinyData.Instance.SelectedLevel = LevelIndex;
           
            GameControl.IsEndlessMode = false;

            // The first level loads the next scene straight away, and does nothing while a load is
            // already running. Other levels close the story view and go to the smith screen.
            if (LevelIndex == 0)
            {
                if (LoadingHandler.IsLoading)
                    return;
                CommonButtonActions.LoadLevel(TinyData.NextSceneName);
            }
            else
            {
                MenuStatGUI.ShowRight();
                RalroRoSingleton<StoryGUI>.Instance.ForceHide();
                RalroRoSingleton<MainMenuControl>.Instance.ReactivateBaseUIs();
                RalroRoSingleton<MenuCamera>.Instance.ParallaxScript.enabled = true;
                RalroRoSingleton<PostEffectManager>.Instance.EndBlur();
                RalroRoSingleton<MainMenuControl>.Instance.GotoSmith();
            }
        }
        else
        {
            Debug.Log("Cant open it yet");
        }
    }

    public void Lerp(Vector3 sp, float duration, float delay)
    {
        startPosition = sp;
        lerpDuration = duration;
        // A positive delay schedules StartLerp through MID_START_LERP; otherwise the lerp starts
        // at once.
        if (delay > 0.0f)
        {
            StartLerpToken = CallbackManager.DelayedCallback(this, MID_START_LERP, delay);
        }
        else
        {
            StartLerp();
        }
    }

    public void CancelLerp()
    {
        FreeTokens();
    }

    [CBMethod]
    public void StartLerp()
    {
        // Over lerpDuration the callback manager calls back with MID_LERPING and finishes with
        // MID_LERP_END, which OnCallback routes to Lerping and LerpEnd.
        LerpingToken = CallbackManager.PeriodicCallback(this, MID_LERPING, MID_LERP_END, lerpDuration);
    }

    [CBMethod]
    public void Lerping(float f)
    {
        // The callback value is used as the interpolation fraction, so the tile grows from zero
        // scale while sliding along a spherical path to EndPosition.
        cachedRectTransform.localScale = Vector3Extension.Lerp(Vector3.zero, Vector3.one, f);
        cachedRectTransform.position = Vector3.Slerp(startPosition, EndPosition.Value, f);
    }

    [CBMethod(false)]
    public void LerpEnd()
    {
        cachedRectTransform.localScale = Vector3.one;
        // Snaps to the exact final scale and position, then counts this tile as finished in
        // StoryGUI.Faded.
        cachedRectTransform.position = EndPosition.Value;
        RalroRoSingleton<StoryGUI>.Instance.Faded++;
    }

    public void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
            case MID_START_LERP:
                StartLerp();
                break;
            case MID_LERPING:
                Lerping(time);
                break;
            case MID_LERP_END:
                LerpEnd();
                break;
        }
    }

    public void FreeTokens()
    {
        StartLerpToken.Cancel();
        LerpingToken.Cancel();
    }

    /// <summary>
    /// Cancelling on disable stops pending callbacks from moving a tile that is no longer active.
    /// </summary>
    public void OnDisable()
    {
        StartLerpToken.Cancel();
        LerpingToken.Cancel();
    }
}
