/*
 * Shows the story page of twelve day fragments. On show, each fragment is moved to fragment 10's
 * position, shrunk to zero and lerped back to its recorded end position with an index-scaled
 * timing value. Scrolling, back and close stay off until the Faded count reaches twelve. Reaching
 * that count also attaches tutorial elements to the first or second fragment when needed. Hide
 * cancels the fragment lerps and fades the page out, and OnDisable runs the after-hide action once
 * and resets alpha and scrolling.
 */
using System;
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingletonAttribute( LoadFromPrefab = true, PrefabName = "GUI/Menu/StoryGUI" )]
public class StoryGUI : FadeableGUI<StoryGUI>
{
    //--------------------------------------------------------------
    // Const
    //--------------------------------------------------------------
    private const int DayPerPage = 12;
    private const float LowThreshold = 0.07f;
    private const float UpThreshold = 0.93f;
    #region Variables
    public HorizontalLayoutGroup[] Groups;
    public ClippingScrollRect ScrollRect;
    public RalroRoBundleObject OnSprite;
    public RalroRoBundleObject OffSprite;
    public RalroRoBundleObject LockSprite;

    public GameObject EndlessModeButton;
    /// <summary>
    /// Action to invoke after hide
    /// </summary>
    private Action onAfterHide;
    /// <summary>
    /// How many days already faded.
    /// </summary>
    private int faded;

    public List<DayFragmentGUI> DayFragments;
    public LayoutElement[] LayoutElements;
    public GameObject[] First, Second;
    public RectTransform Container;
    #endregion
    #region Unity Methods
    public override void OnDisable() {
        base.OnDisable();
        // The after-hide action runs once and is cleared, so a later disable does not repeat it.
        if(onAfterHide != null) {
            onAfterHide();
            onAfterHide = null;
        }
        Group.alpha = 0f;
        ScrollRect.enabled = false;
    }
    #endregion
    #region Fadeable methods
    protected override int Layer {
        get {
            return 9;
        }
    }

    protected override bool HeightMatch {
        get {
            return false;
        }
    }

    /// <summary>
    /// How many fragments already faded
    /// </summary>
    public int Faded {
        get {
            return faded;
        }
        set {
            faded = value;
            // Scrolling is available only when all fragments finished fading
            if(faded == DayPerPage) {
                OnFadeFinished();
                if(TutorialManager.ActiveTutorialID == -1) {
                    ScrollRect.enabled = true;
                }
            }
        }
    }

    private void OnFadeFinished() {
        // Basic tutorial if not completed
        if(!TinyData.IsTutorialCompleted(0) ||
            !TinyData.IsTutorialCompleted(1)) {
            // DisableStart is raised only around adding, configuring and starting this element,
            // then lowered again. The element marks the first fragment's button as the final step
            // of sequence 0.
            TutorialElement.DisableStart = true;
            var element = DayFragments[0].ButtonObject.AddComponent<TutorialElement>();
            element.Step = 1;
            element.FingerTransform = DayFragments[0].LevelImage.transform;
            element.SequenceID = 0;
            element.IsFinal = true;
            TutorialManager.StartSequence(element.SequenceID, false);
            TutorialElement.DisableStart = false;
        }

        if(TutorialManager.ActiveTutorialID == 2 &&
            TutorialManager.CurrentStep == 2) {
            // A separate case: when tutorial 2 is at step 2, a step-2 element is attached to the
            // second fragment's button, and no sequence is started here.
            var element = DayFragments[1].ButtonObject.AddComponent<TutorialElement>();
            element.Step = 2;
            element.FingerTransform = DayFragments[1].LevelImage.transform;
            element.SequenceID = 2;
        }
    }
    #endregion
    internal void ForceHide() {
        forcehide();
    }

    public bool BackAllowed {
        get {
            // Back and close are honoured only after all twelve fragments have faded in.
            return Faded == DayPerPage;
        }
    }

    public void OptimizeArea( Vector2 v ) {
    }

    protected override bool show( Action onHide = null ) {
        FadeDelay = MenuCamera.Instance.BlurFadeDownDuration;
        var result = base.show(onHide);
        if(result) {
            // Draw it first on scroll rect and in terms on delay it transforms to canvas
            // Workaround !!!
            if(!cachedGameObject.activeInHierarchy) {
                cachedGameObject.SetActive(true);
            }
            // The scroll rect is enabled only while the container is reset to the origin, then
            // disabled again until the fade finishes.
            ScrollRect.enabled = true;
            Container.anchoredPosition = Vector3.zero;
            ScrollRect.enabled = false;
            if(Group != null) {
                Group.alpha = 0f;
            }

            // Each layout element takes the full canvas width; for example, a canvas 1920 wide
            // gives a preferredWidth of 1920.
            float p = GUICanvas.GetComponent<RectTransform>().rect.width;
            for(int i = 0, c = LayoutElements.Length; i < c; i++) {
                LayoutElements[i].preferredWidth = p;
            }

            for(int i = 0, c = Groups.Length; i < c; i++) {
                // The layout groups are disabled so they do not rearrange the fragments while
                // their positions are set by hand below.
                Groups[i].enabled = false;
            }
            // Resets the fade counter; with a value of 0 the Faded setter does nothing else.
            Faded = 0;
            UpdateDays();

            // The animation needs at least 12 fragments, and all of them start from fragment 10's
            // position.
            Vector3 start = DayFragments[10].cachedRectTransform.position;
            // Worked example with DayDelay 3: planned is 3/3/12 ≈ 0.083, and d drops by that
            // amount before each use. The third Lerp argument is therefore 0 for i=0, about 2.83
            // for i=1 and 5.5 for i=2.
            float planned = MenuCamera.Instance.DayDelay / 3f / DayPerPage;
            float d = MenuCamera.Instance.DayDelay;
            for(int i = 0; i < DayPerPage; i++) {
                // The ?? keeps the end position recorded on the first show. Later shows find the
                // fragment moved to the start or mid-lerp, so reading its position again would
                // lose the real target.
                DayFragments[i].EndPosition = DayFragments[i].EndPosition ?? DayFragments[i].cachedRectTransform.position;
                DayFragments[i].cachedRectTransform.position = start;
                DayFragments[i].cachedRectTransform.localScale = Vector3.zero;
                d -= planned;
                DayFragments[i].Lerp(start, MenuCamera.Instance.BlurFadeDuration, d * i);
            }
        }

        return result;
    }

    public void Hide( Action onAfterHide = null ) {
        // Ignored until all fragments have faded in, so the page cannot close mid-animation.
        if(!BackAllowed) { return; }
        this.onAfterHide = onAfterHide;
        FreeTokens();
        for(int i = 0; i < DayPerPage; i++) {
            DayFragments[i].CancelLerp();
        }
        FadeDelay = MenuCamera.Instance.BlurFadeDownDuration;
        // When hide() does not start a fade-out, OnDisable is called directly so the after-hide
        // action and resets still happen.
        if(hide()) {
            ScrollRect.enabled = false;
        }
        else {
            OnDisable();
        }
    }

    public void OnClose() {
        if(!BackAllowed) { return; }
        MainMenuControl.Instance.CloseStory();
    }

    public void UpdateDays() {
        int c = DayFragments.Count;
        for(int i = 0; i < c; i++) {
            // Fragment ids are offset by 24 per selected setting; for example, setting 2 makes
            // fragment 3 set up as 51.
            DayFragments[i].Setup(i + TinyData.Instance.SelectedSetting * 24);
        }
    }

    public void OnEndlessModeButton() {
        GameControl.IsEndlessMode = true;
        CommonButtonActions.LoadLevel(TinyData.NextSceneName);
    }
}
