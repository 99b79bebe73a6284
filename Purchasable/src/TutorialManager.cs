/*
 * Runs step-by-step tutorial sequences that live across scene loads. ActiveTutorialID picks the
 * sequence, and CurrentStep starts at 0. FindNextItem looks for the active TutorialElement whose
 * SequenceID and Step match, retrying every half second. While a sequence runs, RefreshGroups
 * makes each collected canvas non-interactable unless it carries CanvasGroupOverrider. When an
 * element reports Completed, the step advances and the next element is searched, after an optional
 * wait. The final element unlocks the canvases, records and saves completion, and resets
 * ActiveTutorialID to -1.
 */
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Raku;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RalroRoSingletonAttribute(DontDestroyOnLoad = true)]
public class TutorialManager : RalroRoSingleton<TutorialManager>
{
    /// <summary>
    /// Tutorial sequence ids by name; the number in a name is its id.
    /// </summary>
    public enum TutorialID
    {
        Tutorial_Smith = Tutorial_Smith_ID,
        Tutorial_Toxic_Explosion_03 = 3,
        Tutorial_Departments_7 = 7,
    }

    #region Static members

    #region Tutorial that will be shown when the game is started and user didn't know about tutorials anymore!

    /// <summary>
    /// Tutorial_Smith_ID is a sequence ID compared with ActiveTutorialID. The Tutorial_Smith_*_ID
    /// values after it are step numbers compared with CurrentStep, so Tutorial_Bow_ID sharing 5
    /// with the top-panel step is compared against a different value.
    /// </summary>
    public const int Tutorial_Smith_ID = 2;                      /* Should start when user started getting familiar with the game*/
    public const int Tutorial_Smith_Top_Panel_ID = 5;
    public const int Tutorial_Smith_Bottom_Panel_ID = 6;
    public const int Tutorial_Smith_Produce_ID = 7;
    public const int Tutorial_Smith_SpeedUp_ID = 8;
    public const int Tutorial_Smith_Store_Info_ID = 9;
    public const int Tutorial_Smith_Store_Upgrade_ID = 10;
    public const int Tutorial_Smith_Store_Upgrade_Purchase_ID = 11;
    public const int Tutorial_Smith_Last_Info_ID = 12;

    #endregion

    #region During Smith Tutorial, when user start the level and gets the bow

    /// <summary>
    /// Tutorial_Bow_ID is a sequence ID; Tutorial_Bow_Produce_ID is a step within that sequence.
    /// </summary>
    public const int Tutorial_Bow_ID = 5;
    public const int Tutorial_Bow_Produce_ID = 11;

    #endregion

    #region During Smith Tutorial, After the first level, user will have enough coin to produce new arrow

    /// <summary>
    /// Frost and ArmorPiercing are sequence IDs; their select constants are step 0, the step every
    /// sequence starts on.
    /// </summary>
    public const int Tutorial_Frost_ID = 4;
    public const int Tutorial_Frost_Select_ID = 0;
    public const int Tutorial_ArmorPiercing_ID = 7;
    public const int Tutorial_ArmorPiercing_Select_ID = 0;


    #endregion

    #endregion

    #region Properties

    #region For Smith Tutorial

    public static bool Tutorial_Smith_First
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID; }
    }

    /// <summary>
    /// Each of these holds only while the Smith sequence is active and on the given step. Steps 3
    /// and 4 have no named constant.
    /// </summary>
    public static bool Tutorial_Smith_Say_Hi
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 3; }
    }

    public static bool Tutorial_Smith_LetMeShowYouWhatICanDo
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 4; }
    }

    public static bool Tutorial_Smith_Top_Panel
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 5; }
    }

    public static bool Tutorial_Smith_Bottom_Panel
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 6; }
    }

    public static bool Tutorial_Smith_Produce
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 7; }
    }

    public static bool Tutorial_Smith_SpeedUp
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 8; }
    }

    public static bool Tutorial_Smith_Store_Info
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 9; }
    }

    public static bool Tutorial_Smith_Store_Upgrade
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == Tutorial_Smith_Store_Upgrade_ID; }
    }

    public static bool Tutorial_Smith_Store_Upgrade_Purchase
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == 11; }
    }

    public static bool Tutorial_Smith_Last_Info
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Smith_ID && CurrentStep == Tutorial_Smith_Last_Info_ID; }
    }

    #endregion

    #region For Smith Tutorial - Bow

    public static bool Tutorial_Smith_Second
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Bow_ID; }
    }

    public static bool Tutorial_Bow_Produce
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Bow_ID && CurrentStep == TutorialManager.Tutorial_Bow_Produce_ID; }
    }

    #endregion

    #region For Smith Tutorial - Arrows

    public static bool Tutorial_Frost_Select
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_Frost_ID && CurrentStep == TutorialManager.Tutorial_Frost_Select_ID; }
    }

    public static bool Tutorial_ArmorPiercing_Select
    {
        get { return ActiveTutorialID == TutorialManager.Tutorial_ArmorPiercing_ID && CurrentStep == TutorialManager.Tutorial_ArmorPiercing_Select_ID; }
    }

    #endregion

    private static List<GameObject> canvases = new List<GameObject>();
    private static int activeTutorialID = -1;

    /// <summary>
    /// -1 means that no sequence is active.
    /// </summary>
    public static int ActiveTutorialID
    {
        get
        {
            return activeTutorialID;
        }
        set
        {
            // Every assignment, even to the same value or to -1, runs OnActiveTutorialChanged.
            // Entering the bow sequence calls into Smith.
            activeTutorialID = value;

            OnActiveTutorialChanged(value);
        }
    }

    private static void OnActiveTutorialChanged(int value)
    {
        if (value == Tutorial_Bow_ID)
        {
            Smith.GetReadyForBowTutorial();
        }
    }

    private static int currentStep;

    public static int CurrentStep
    {
        get
        {
            return currentStep;
        }
        set
        {
            currentStep = value;
        }
    }

    #endregion

    #region Methods

    #region Raw methods

    /// <summary>
    /// Refresh the groups for CanvasGroup interactibility.
    /// </summary>
    /// <param name="enable"></param>
    private static void RefreshGroups(bool enable)
    {
        // A destroyed canvas compares equal to null in Unity, so the list is rebuilt before use.
        if (canvases.Any(p => p == null))
        {
            Debug.LogError("One of the canvases has been destroyed. Requerying!");
            CollectCanvases();
        }

        // Canvases carrying CanvasGroupOverrider are left untouched. The rest get a CanvasGroup,
        // which is added if missing.
        foreach (var item in canvases)
        {
            // If we shouldn't care that much for disabling
            if (item.GetComponent<CanvasGroupOverrider>())
            {
                // Do nothing.
            }
            // Else do the job.
            else
            {
                var canvasGroup = item.GetComponent<CanvasGroup>();

                if (!canvasGroup)
                {
                    canvasGroup = item.gameObject.AddComponent<CanvasGroup>();
                }

                canvasGroup.alpha = 0;
                canvasGroup.alpha = 1;
                // enable true locks the canvas (interactable false); false unlocks it.
                canvasGroup.interactable = !enable;

                // The current purchase canvas stays usable during a tutorial when
                // PurchaseGUI.AlwaysActive is set.
                if (PurchaseGUI.Initialized && item == PurchaseGUI.Instance.CurrentCanvas.gameObject && PurchaseGUI.AlwaysActive)
                {
                    canvasGroup.interactable = true;
                }
            }
        }
    }

    #endregion

    #region API

    public static bool SequenceCanShow(int sequenceID)
    {
        // Completed sequences never show again. Sequence 0 also needs zero stars on the first
        // level; any other ID passes.
        if (TinyData.IsTutorialCompleted(sequenceID)) return false;
        return
            sequenceID == 0 ? TinyData.Instance.CompletedLevels[0].StarCount == 0 : true;
    }

    public static void CompleteCurrentElement()
    {
        // Relies on FindNextItem having set currentElement.
        currentElement.Complete();
    }

    public static void InitializeSequence(int sequenceID)
    {
        // Sets the ID (through the setter hook) and the step only, without searching for elements
        // or locking canvases.
        ActiveTutorialID = sequenceID;
        CurrentStep = 0;
    }

    /// <summary>
    /// Starts a Tutorial sequence for touch tutorials.
    /// </summary>
    /// <param name="sequenceID"></param>
    public static void StartSequence(int sequenceID, bool force = false)
    {
        // force skips both the completion check and the first-level check.
        if (!force && !SequenceCanShow(sequenceID)) return;

        // Starting the sequence that is already active does nothing, so its progress is not reset.
        if (ActiveTutorialID != sequenceID)
        {
            InitializeSequence(sequenceID);
            tryCounter = 0;
            // Canvases are gathered before the search and the lock, since RefreshGroups works on
            // this list.
            CollectCanvases();
            FindNextItem();
            RefreshGroups(true);
        }
    }

    /// <summary>
    /// Finds all the canvases and adds to a list.
    /// </summary>
    private static void CollectCanvases()
    {
        // The list is replaced as a whole. FindObjectsOfType returns only active canvases, and the
        // four GUI singletons are added whether or not the search already found them.
        canvases = new List<GameObject>();

        //Collect the canvases in the scene.

        var sceneCanvases = UnityEngine.Object.FindObjectsOfType<Canvas>();
        foreach (var item in sceneCanvases)
        {
            canvases.Add(item.gameObject);
        }

        //Collect the canvases in the GUIContainer;
        canvases.Add(OverlayCanvas.Instance.gameObject);
        canvases.Add(ScreenSpaceCanvas.Instance.gameObject);
        canvases.Add(WorldSpaceCanvasGUI.Instance.gameObject);
        canvases.Add(ScreenSpaceCanvas.Instance.CanvasPrefab.gameObject);
    }

    /// <summary>
    /// Pauses advancement.
    /// </summary>
    public static void PauseAdvance()
    {
        DisableAutoContinue = true;
    }

    /// <summary>
    /// Continues free touch tutorial.
    /// </summary>
    public static void Continue()
    {
        // Canvases are gathered again, so canvases created during the pause are locked too.
        CollectCanvases();
        DisableAutoContinue = false;
        FindNextItem();
    }

    private static void StopCurrent()
    {
        RefreshGroups(false);
    }

    public static void Completed(TutorialElement tutorialSequenceElement)
    {
        // Step 4 with NextStep 0 moves to 5; with NextStep 9 it jumps to 9. Any NextStep of 0 or
        // below means the next step in order.
        if (tutorialSequenceElement.NextStep > 0)
        {
            CurrentStep = tutorialSequenceElement.NextStep;
        }
        else
        {
            CurrentStep = tutorialSequenceElement.Step + 1;
        }

        if (!tutorialSequenceElement.IsFinal)
        {
            // When HerpToWait is set, the search waits its Duration; otherwise it runs at once
            // unless paused.
            if (tutorialSequenceElement.HerpToWait != null)
            {
                Instance.StartCoroutine(WaitHerp(tutorialSequenceElement.HerpToWait.Duration));
            }
            else if (!DisableAutoContinue)
            {
                FindNextItem();
            }

        }
        else
        {
            RefreshGroups(false);

            // Track the tutorial completion!
            TutorialManager.MarkTutorialCompleted(ActiveTutorialID);
            // Clearing to -1 also runs the setter hook.
            ActiveTutorialID = -1;
        }
    }

    private static IEnumerator WaitHerp(float duration)
    {
        // WaitForSeconds uses scaled time, so the wait stretches or halts with Time.timeScale.
        yield return new WaitForSeconds(duration);

        // A pause started during the wait cancels this search.
        if (!DisableAutoContinue)
        {
            FindNextItem();
        }
    }

    /// <summary>
    /// The parameter shadows the ActiveTutorialID property. The passed value is what gets recorded,
    /// saved and sent to analytics as text.
    /// </summary>
    public static void MarkTutorialCompleted(int ActiveTutorialID)
    {
        TinyData.MarkTutorialCompleted(ActiveTutorialID);
        TinyData.Save(false);
        TinyAnalytics.TrackTutorialComplete(ActiveTutorialID.ToStringFast());
    }

    /// <summary>
    /// Finds the tutorial element of the current step in the active sequence.
    /// </summary>
    public static void FindNextItem()
    {
        // Only active TutorialElements are found, and Step must equal currentStep exactly.
        currentElement = UnityEngine.Object.FindObjectsOfType<TutorialElement>().Find(t => t.SequenceID == ActiveTutorialID && t.Step == currentStep);


        if (currentElement == null)
        {
            if (!DisableAutoContinue)
            {
                // Retries every 0.5 s. Starting from 0, this schedules 15 retries, about 7.5 s,
                // and the 16th miss unlocks the canvases instead. While paused, nothing is
                // scheduled and the counter does not move.
                if (tryCounter < 15)
                {
                    CoroutineHandler.Invoke(FindNextItem, 0.5f);
                }
                else
                {
                    // Reenable regular canvases and buttons.
                    StopCurrent();
                }

                tryCounter++;
            }
        }
        else
        {
            // The element is notified before the canvases are locked. tryCounter resets on a
            // successful find and when a new sequence starts.
            currentElement.OnChange();
            RefreshGroups(true);
            tryCounter = 0;
        }
    }

    #endregion

    #region Static data

    private static TutorialElement currentElement;
    private static int tryCounter;

    #endregion

    /// <summary>
    /// Set by PauseAdvance and cleared by Continue. While true, neither Completed nor the retry
    /// loop searches for the next element.
    /// </summary>
    public static bool DisableAutoContinue;

    #endregion
}
