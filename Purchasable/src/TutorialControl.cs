/*
 * Runs scripted tutorials on a singleton. StartTutorial looks up a TutorialEntry by ID and,
 * depending on its type, either starts the level at once or starts a coroutine that shows
 * MessageGUI messages, spawns pooled enemies and waits for the player. The coroutines pause on the
 * shared WaitSignal flag, which ConsumeSignal clears when a subscribed MessageGUI event fires.
 * Aimed steps call SetTarget, which puts delegates on the ArrowSpawner so it only accepts a
 * precomputed force and sets shootValidArrow when that shot is fired; ReleaseTarget removes them.
 * CurrentMessageID is advanced by both the coroutines and SetTarget, and CurrentText reads it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using RalroRo.External;

public class TutorialControl : RalroRoSingleton<TutorialControl>
{
    #region FIELDS

    #region INSPECTOR

    /// <summary>
    /// Passed as the third argument of Reset for scouts and the orc spawned in the guided shooting
    /// tutorials, and also used as the pause after the first message in UsableTutorial and
    /// ArrowTutorial.
    /// </summary>
    public const Single ENEMY_SCOUT_START_DELTA = 0.3f;

    /// <summary>
    /// Seconds waited before several enemy spawns, and also the start value given to the
    /// scarecrow's Reset and to the first scout's SetPosition in UsableTutorial.
    /// </summary>
    private const Single WaitBeforeEnemy = 0.7f;

    /// <summary>
    /// ID of a follow-up tutorial. UsableTutorial and EnemyTutorial start it instead of the level
    /// when it is nonzero and not yet completed. FrostArrowTutorial and ArmorPiercingArrowTutorial
    /// reset it to 0.
    /// </summary>
    public static Int32 AdditionalTutorial;

    /// <summary>
    /// Seconds waited before the first message in Tutorial, FrostArrowTutorial and
    /// ArmorPiercingArrowTutorial.
    /// </summary>
    public Single WaitBeforeFirstPanel;

    public Single WaitBeforePanel = 1.0f;

    #endregion INSPECTOR

    #region INTERNALS

    /// <summary>
    /// Entry chosen by StartTutorial; every coroutine reads its ID, Type and Messages.
    /// </summary>
    public TutorialEntry currentTutorial;

    /// <summary>
    /// Index into currentTutorial.Messages. The scripted tutorials reset it to 0 and step it
    /// forward with ++, and each SetTarget call also adds one, so the message shown after SetTarget
    /// is the next index.
    /// </summary>
    public Int32 CurrentMessageID;

    /// <summary>
    /// Set true only by the OnArrowShoot delegate installed in SetTarget. Coroutines poll it, and
    /// SetTarget and ReleaseTarget set it back to false.
    /// </summary>
    private Boolean shootValidArrow;

    /// <summary>
    /// Index of the trajectory search in SetTarget, kept in a static field. After a search it holds
    /// the index where the search stopped, or a value above 500 if no trajectory was accepted.
    /// </summary>
    public static Int32 loopCounter;

    #endregion INTERNALS

    #region SINGLETON F

    /// <summary>
    /// Busy-wait flag. A coroutine sets it true and loops until it turns false. Where a
    /// ConsumeSignal handler is attached first, a MessageGUI event clears it; otherwise something
    /// else must call ConsumeSignal or set it.
    /// </summary>
    public Boolean WaitSignal { get; set; }

    #endregion SINGLETON F
    #endregion FIELDS

    #region F OF GETTERS
    /// <summary>
    /// Text of the message at CurrentMessageID in the current tutorial; it needs a tutorial to have
    /// been started and the index to be in range.
    /// </summary>
    public static String CurrentText
    {
        get
        {
            return (String)Instance.currentTutorial.Messages[Instance.CurrentMessageID].Text;
        }
    }
    #endregion F OF GETTERS

    #region METHODS OF CONTROL

    // To start tutorial

    #region MAIN TYPES OF TUTORIAL
    public void StartTutorial(Int32 tutorialNumber)
    {
        // Matches on the entry's ID field, so tutorialNumber is an ID and not a list position.
        currentTutorial = ScriptableObjectBase<Tutorials>.Instance.TutorialEntries.Find(p => p.ID == tutorialNumber);

        // Shooting is enabled in the Tutorial bow state before dispatch; the coroutines then
        // switch it to other states.
        BaseSingleton<ArrowSpawner>.Instance.EnableShoot(BowButtonState.Tutorial);
        // Arrow tutorials are recorded as completed and start the level without a coroutine. The
        // two production types, and any value not listed, only get the EnableShoot call above.
        switch (currentTutorial.Type)
        {
            case TutorialTypeEnum.Usable:
                StartCoroutine(UsableTutorial());
                break;
            case TutorialTypeEnum.Arrow:
                TinyData.MarkTutorialCompleted(currentTutorial.ID);
                BaseSingleton<GameControl>.Instance.StartLevel(true);
                break;
            case TutorialTypeEnum.Enemy:
                StartCoroutine(EnemyTutorial());
                break;
            case TutorialTypeEnum.First:
                StartCoroutine(Tutorial());
                break;
            case TutorialTypeEnum.NormalArrowProduction:
                break;
            case TutorialTypeEnum.SpecialArrowProduction:
                break;
            case TutorialTypeEnum.FrostArrow:
                StartCoroutine(FrostArrowTutorial());
                break;
            case TutorialTypeEnum.ArmorPiercingArrow:
                StartCoroutine(ArmorPiercingArrowTutorial());
                break;
        }
    }

    /// <summary>
    /// Shows the first message, slides the message's image frame onto an ability button, then for
    /// IDs up to 10 runs a three-step guided sequence through TutorialManager. It ends by starting
    /// the level or the follow-up tutorial.
    /// </summary>
    private IEnumerator UsableTutorial()
    {
        RectTransform movingTransform = null;
        // With no messages, everything but the final level-or-follow-up choice is skipped.
        if (currentTutorial.Messages.Count > 0)
        {
            // Shooting stays disabled while the message is up and until the sequence below is
            // done.
            BaseSingleton<ArrowSpawner>.Instance.DisableShoot(BowButtonState.SelectingBow);
            RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[0], true);
            // The flag is raised, then ConsumeSignal waits for the message to begin fading down.
            WaitSignal = true;
            MessageGUI.OnFadeDownStart += ConsumeSignal;
            while (WaitSignal)
            {
                yield return null;
            }
            // Detaching here keeps this handler from clearing WaitSignal during later waits, and
            // keeps handlers from piling up on the static event.
            MessageGUI.OnFadeDownStart -= ConsumeSignal;
            yield return new WaitForSeconds(ENEMY_SCOUT_START_DELTA);
            // The frame's current position is the start of the slide below.
            movingTransform = RalroRoSingleton<MessageGUI>.Instance.AdditionalImageFrameTransform;
            GameObject destination = null;
            Vector3 destinationPosition = Vector3.zero;
            Vector3 start = movingTransform.position;

            // True when the tar ability is not enabled for the selected setting. The frame then
            // moves to the tar ability button and the tower-entry enemy setup is used; otherwise
            // the special ability button and idle scouts are used.
            Boolean isTarTutorial = !ScriptableObjectBase<Shooters>.Instance.TarAbilities[TinyData.Instance.SelectedSetting].IsEnabled;
            if (isTarTutorial)
            {
                destination = RalroRoSingleton<IngameGUI>.Instance.TarAbility.OnClickHandler.gameObject;
                destinationPosition = RalroRoSingleton<IngameGUI>.Instance.TarAbility.GetComponent<RectTransform>().position;
            }
            else
            {
                destination = RalroRoSingleton<IngameGUI>.Instance.SpecialAbility.OnClickHandler.gameObject;
                destinationPosition = RalroRoSingleton<IngameGUI>.Instance.SpecialAbility.GetComponent<RectTransform>().position;
            }

            // Slide over 0.5 seconds of unscaled time, so it still moves when time is paused. At
            // delta = 0.25 the frame is halfway, t = 0.5.
            Single delta = 0.0f;
            const Single lerpTime = 0.5f;
            while (delta < lerpTime)
            {
                movingTransform.position = Vector3.LerpUnclamped(start, destinationPosition, delta / lerpTime);
                delta += Time.unscaledDeltaTime;
                yield return null;
            }
            // The loop stops with t below 1, so the final position is set exactly here.
            movingTransform.position = destinationPosition;

            // Only tutorial IDs up to 10 get the guided sequence; higher IDs hide the frame and
            // are marked completed at once.
            if (currentTutorial.ID <= 10)
            {
                // The sequence is set up and held still so that each TutorialElement can be
                // attached before Continue lets it move on.
                TutorialManager.InitializeSequence(this.currentTutorial.ID);
                TutorialManager.PauseAdvance();
                if (isTarTutorial)
                {
                    // Two scouts from the pool at the pathway base point, both reset with the same
                    // arguments and then given SampleTowerEntry1 and SampleTowerEntry2 in turn.
                    GoblinScout be = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                            Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                            GameControl.CurrentPathways.BasePoint, Quaternion.identity);
                    be.Reset(2, (Int32)EnemyType.GoblinScout, false);
                    be.OnFinished(false);
                    be.OnReachedTower(false);
                    be.SampleTowerEntry1();

                    be = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                            Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                            GameControl.CurrentPathways.BasePoint, Quaternion.identity);
                    be.Reset(2, (Int32)EnemyType.GoblinScout, false);
                    be.OnFinished(false);
                    be.OnReachedTower(false);
                    be.SampleTowerEntry2();

                    // Maps the tower ability for this branch; the other branch calls
                    // MapNonTowerAbility.
                    IngameGUI.MapTowerAbility();
                }
                else
                {
                    // Two idle scouts placed with SetPosition at 0.7 and 0.5. The second is
                    // rotated -30 degrees about the up axis and reset with 1 instead of 2.
                    GoblinScout be = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                            Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                            GameControl.CurrentPathways.BasePoint, Quaternion.identity);
                    be.Reset(2, (Int32)EnemyType.GoblinScout, false);
                    be.SetPosition(WaitBeforeEnemy);
                    be.Idle();
                    be = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                            Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                            GameControl.CurrentPathways.BasePoint, Quaternion.AngleAxis(-30, Vector3.up));
                    be.Reset(1, (Int32)EnemyType.GoblinScout, false);
                    be.SetPosition(0.5f);
                    be.Idle();
                    IngameGUI.MapNonTowerAbility();
                }
                // The frame is hidden once the target button is known and the enemies are placed.
                movingTransform.gameObject.SetActive(false);

                // Step 0: a TutorialElement on the ability button is tagged with this sequence's
                // ID. Continue runs it, and the loop waits until TutorialManager's step moves past
                // 0.
                Int32 currentStep = 0;
                // The local name hides the field, so this.currentTutorial is used wherever the
                // entry is meant.
                TutorialElement currentTutorial = destination.AddComponent<TutorialElement>();
                currentTutorial.Step = currentStep;
                currentTutorial.SequenceID = this.currentTutorial.ID;
                TutorialManager.Continue();
                while (TutorialManager.CurrentStep == currentStep)
                {
                    yield return null;
                }
                // Set once the first step is done; nothing in this class clears it.
                BaseSingleton<GameControl>.Instance.DisallowRefill = true;
                TutorialManager.PauseAdvance();
                yield return new WaitForSeconds(3.0f);
                currentStep++;

                // Step 1 puts a second element on the same button object.
                currentTutorial = destination.AddComponent<TutorialElement>();
                currentTutorial.Step = currentStep;
                currentTutorial.SequenceID = this.currentTutorial.ID;
                TutorialManager.Continue();
                while (TutorialManager.CurrentStep == currentStep)
                {
                    yield return null;
                }
                TutorialManager.PauseAdvance();
                yield return CoroutineHandler.WaitForSeconds(0.2f, true);

                // Step 2 targets the purchase popup's buy button and is flagged IsFinal.
                currentTutorial = RalroRoSingleton<PurchaseGUI>.Instance.BuyButton.AddComponent<TutorialElement>();
                currentStep++;
                currentTutorial.Step = currentStep;
                currentTutorial.SequenceID = this.currentTutorial.ID;
                currentTutorial.IsFinal = true;
                TutorialManager.Continue();
                while (TutorialManager.CurrentStep == currentStep)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                // Tutorials with IDs above 10 only need the frame hidden and the completion
                // recorded.
                movingTransform.gameObject.SetActive(false);
                TutorialManager.MarkTutorialCompleted(this.currentTutorial.ID);
            }
            // Restores shooting in the SelectingBow state, reached on both branches.
            BaseSingleton<ArrowSpawner>.Instance.EnableShoot(BowButtonState.SelectingBow);
        }

        // 0 means no follow-up. A follow-up already completed also goes straight to the level;
        // otherwise StartTutorial restarts this dispatch for that ID.
        if (AdditionalTutorial == 0 || TinyData.IsTutorialCompleted(AdditionalTutorial))
        {
            BaseSingleton<GameControl>.Instance.StartLevel(true);
        }
        else
        {
            StartTutorial(AdditionalTutorial);
        }
    }

    /// <summary>
    /// Guided frost arrow lesson. It uses messages 0 to 3: 0 and 1 are shown, the parameterless
    /// SetTarget moves the index to 2 without showing it, and the scout SetTarget moves it to 3,
    /// which is shown. The entry therefore needs at least four messages.
    /// </summary>
    private IEnumerator FrostArrowTutorial()
    {
        // Clearing this means no follow-up tutorial is chained from here.
        AdditionalTutorial = 0;
        RalroRoSingleton<TutorialGUI>.Instance.Ready();
        BaseSingleton<GameControl>.Instance.MapArrows();
        RalroRoSingleton<IngameGUI>.Instance.MapArrows();
        // Arrows are not used up during the lesson; it is set back to false after StartLevel at
        // the end.
        BaseSingleton<GameControl>.Instance.DisableArrowDecrease = true;

        // The spawner object stays hidden until SetTarget turns it back on.
        BaseSingleton<ArrowSpawner>.Instance.cachedGameObject.SetActive(false);

        yield return new WaitForSeconds(WaitBeforeFirstPanel);
        BaseSingleton<GameControl>.Instance.DisableKillCam = true;

        // Message sequence restarts at index 0.
        CurrentMessageID = 0;

        yield return new WaitForSeconds(0.5f);
        // The first message has no close button.
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = false;
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], true);
        RalroRoSingleton<MessageGUI>.Instance.TutorialMode = true;
        RalroRoSingleton<MessageGUI>.Instance.AllowSetTime = true;
        WaitSignal = true;
        // This wait ends when MessageGUI reports a message change, not a fade.
        MessageGUI.OnMessageChanged += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnMessageChanged -= ConsumeSignal;

        BaseSingleton<GameControl>.Instance.DisableKillCam = true;
        CurrentMessageID++;
        yield return new WaitForSeconds(0.5f);
        // The second message is shown with false as the second argument of Show.
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = true;

        //Tutorial Element
        TutorialElement element = RalroRoSingleton<IngameGUI>.Instance.ArrowButtons[1].gameObject.AddComponent<TutorialElement>();
        // A finger element on the second arrow button, registered as step 0 of sequence 4, started
        // right after.
        element.SequenceID = 4;
        element.Step = 0;
        element.Type = TutorialElementTypeEnum.Finger;
        TutorialManager.StartSequence(4);

        WaitSignal = true;
        MessageGUI.OnFadeDownStart += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownStart -= ConsumeSignal;

        // The parameterless SetTarget aims along a fixed force with no enemy, and moves
        // CurrentMessageID to 2.
        SetTarget();

        // Continues only after a shot with the forced trajectory; ReleaseTarget then clears the
        // spawner delegates.
        while (!shootValidArrow)
        {
            yield return null;
        }

        ReleaseTarget();

        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(WaitBeforeEnemy);

        // The scout spawns at the first point of path 2.
        GoblinScout scout = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                BaseSingleton<GameControl>.Instance.PathList[2][0], Quaternion.identity);
        scout.Reset(2, (Int32)EnemyType.GoblinScout, ENEMY_SCOUT_START_DELTA);

        yield return new WaitForSeconds(3.0f);
        // Time is paused before targeting so the scout holds still while the player aims.
        GameControl.PauseTime();
        // SetTarget moves CurrentMessageID to 3, the message shown next.
        SetTarget(scout, HitTypeEnum.Head, true);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);

        while (!shootValidArrow)
        {
            yield return null;
        }
        Debug.LogError("Moving on Head");

        // Passes 0.2f to RestoreTime before ReleaseTarget, which itself sets the time scale to 1.
        GameControl.RestoreTime(0.2f);
        ReleaseTarget();

        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(2.0f);

        // Stops the frost field's tutorial instance before the level starts.
        FrozenField.TutorialInstance.Stop();
        TutorialManager.MarkTutorialCompleted(currentTutorial.ID);
        // Level started with false and true; the guided main tutorial calls StartLevel with no
        // arguments.
        BaseSingleton<GameControl>.Instance.StartLevel(false, true);

        BaseSingleton<GameControl>.Instance.DisableArrowDecrease = false;

        BaseSingleton<GameControl>.Instance.IsShootingBlocked = false;
    }

    /// <summary>
    /// Same flow as FrostArrowTutorial with sequence 7 and an orc. There is no fixed-force shot, so
    /// SetTarget moves the index from 1 to 2 and message 2 is the last one used; the entry needs at
    /// least three messages.
    /// </summary>
    private IEnumerator ArmorPiercingArrowTutorial()
    {
        AdditionalTutorial = 0;
        RalroRoSingleton<TutorialGUI>.Instance.Ready();
        BaseSingleton<GameControl>.Instance.MapArrows();
        RalroRoSingleton<IngameGUI>.Instance.MapArrows();
        BaseSingleton<GameControl>.Instance.DisableArrowDecrease = true;

        BaseSingleton<ArrowSpawner>.Instance.cachedGameObject.SetActive(false);

        yield return new WaitForSeconds(WaitBeforeFirstPanel);
        BaseSingleton<GameControl>.Instance.DisableKillCam = true;

        CurrentMessageID = 0;

        yield return new WaitForSeconds(0.5f);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = false;
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], true);
        RalroRoSingleton<MessageGUI>.Instance.TutorialMode = true;
        RalroRoSingleton<MessageGUI>.Instance.AllowSetTime = true;
        WaitSignal = true;
        MessageGUI.OnMessageChanged += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnMessageChanged -= ConsumeSignal;

        BaseSingleton<GameControl>.Instance.DisableKillCam = true;
        CurrentMessageID++;
        yield return new WaitForSeconds(0.5f);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = false;
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);

        // Finger element on the second arrow button for sequence 7, step 0.
        TutorialElement element = RalroRoSingleton<IngameGUI>.Instance.ArrowButtons[1].gameObject.AddComponent<TutorialElement>();
        element.SequenceID = 7;
        element.Step = 0;
        element.Type = TutorialElementTypeEnum.Finger;
        TutorialManager.StartSequence(7);

        WaitSignal = true;
        MessageGUI.OnFadeDownStart += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownStart -= ConsumeSignal;
        // Waits 0.7 seconds after the fade starts, then spawns the enemy.
        yield return new WaitForSeconds(WaitBeforeEnemy);

        // The OrcNormal prefab is taken from the enemy database as a GoblinWarrior component.
        GoblinWarrior be = PoolManagement.ObjectPool.Instantiate<GoblinWarrior>(
                Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.OrcNormal].Object,
                BaseSingleton<GameControl>.Instance.PathList[2][0], Quaternion.identity);
        be.Reset(2, (Int32)EnemyType.OrcNormal, ENEMY_SCOUT_START_DELTA);

        // 1.5 seconds of movement before the pause, against 3 seconds in the frost lesson.
        yield return new WaitForSeconds(1.5f);
        GameControl.PauseTime();
        SetTarget(be, HitTypeEnum.Head, true);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = false;

        while (!shootValidArrow)
        {
            yield return null;
        }
        Debug.LogError("Moving on Head");

        GameControl.RestoreTime(0.2f);
        ReleaseTarget();

        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(2.0f);


        // No frost field to stop here; completion is recorded and the level started as in the
        // frost lesson.
        TutorialManager.MarkTutorialCompleted(currentTutorial.ID);
        BaseSingleton<GameControl>.Instance.StartLevel(false, true);

        BaseSingleton<GameControl>.Instance.DisableArrowDecrease = false;

        BaseSingleton<GameControl>.Instance.IsShootingBlocked = false;
    }

    /// <summary>
    /// Shows the first message, puts the arrow type in that message's IntField into the first
    /// selected-arrow slot with the bow's special quantity, and slides the image frame onto the
    /// matching arrow sprite.
    /// </summary>
    private IEnumerator ArrowTutorial()
    {
        RectTransform movingTransform = null;
        if (currentTutorial.Messages.Count > 0)
        {
            RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[0], true);
            WaitSignal = true;
            MessageGUI.OnFadeDownStart += ConsumeSignal;
            while (WaitSignal)
            {
                yield return null;
            }
            MessageGUI.OnFadeDownStart -= ConsumeSignal;
            yield return new WaitForSeconds(ENEMY_SCOUT_START_DELTA);
            // The frame slides from its own position to the arrow sprite chosen below.
            movingTransform = RalroRoSingleton<MessageGUI>.Instance.AdditionalImageFrameTransform;
            Vector3 destination = Vector3.zero;
            Vector3 start = movingTransform.position;
            Debug.Log("Is Arrow Tutorial? : " + (currentTutorial.Messages[0].IntField > 0) + " " + currentTutorial.Messages[0].IntField);

            // Changes the stored selection array in place.
            Int32[] selectedArrows = TinyData.Instance.SelectedArrows;
            // A single selected arrow is copied into slot 1 before slot 0 is overwritten. For
            // example {5, -1} becomes {5, 5} and then {IntField, 5}.
            if (selectedArrows[0] != -1 && selectedArrows[1] == -1)
            {
                selectedArrows[1] = selectedArrows[0];
            }
            // Looks up the owned arrow whose InternalType equals the message's IntField and sets
            // its quantity to the current bow's special arrow quantity.
            SpecialArrow currentArrow = TinyData.Instance.Arrows.Find(p => p.InternalType == currentTutorial.Messages[0].IntField);
            currentArrow.Quantity = Bows.CurrentSettingBow.SpecialArrowQuantity;
            selectedArrows[0] = currentTutorial.Messages[0].IntField;

            // Slot 1 is still -1 only if slot 0 was -1 too, and then sprite 2 is the target;
            // otherwise sprite 1.
            destination = RalroRoSingleton<IngameGUI>.Instance.ArrowSprites[selectedArrows[1] == -1 ? 2 : 1].GetComponent<RectTransform>().position;
            Single delta = 0.0f;
            const Single lerpTime = 0.5f;
            while (delta < lerpTime)
            {
                movingTransform.position = Vector3.LerpUnclamped(start, destination, delta / lerpTime);
                delta += Time.unscaledDeltaTime;
                yield return null;
            }
            movingTransform.position = destination;

            yield return new WaitForSeconds(1.0f);
        }
        TinyData.MarkTutorialCompleted(currentTutorial.ID);
        BaseSingleton<GameControl>.Instance.StartLevel(true);
        // The frame is hidden after the level has been started.
        movingTransform.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Records completion before the message is shown, then shows message 0 if there is one and
    /// waits for its fade before choosing the level or the follow-up.
    /// </summary>
    private IEnumerator EnemyTutorial()
    {
        TinyData.MarkTutorialCompleted(currentTutorial.ID);
        if (currentTutorial.Messages.Count > 0)
        {
            RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[0], true);
            WaitSignal = true;
            MessageGUI.OnFadeDownStart += ConsumeSignal;
            while (WaitSignal)
            {
                yield return null;
            }
            MessageGUI.OnFadeDownStart -= ConsumeSignal;
        }

        // Same follow-up rule as at the end of UsableTutorial.
        if (AdditionalTutorial == 0 || TinyData.IsTutorialCompleted(AdditionalTutorial))
        {
            BaseSingleton<GameControl>.Instance.StartLevel(true);
        }
        else
        {
            StartTutorial(AdditionalTutorial);
        }

        yield return null;
    }

    /// <summary>
    /// Guided main tutorial: a scarecrow head shot, an intro sequence, then one scout shot at the
    /// head with a blood-mode question, and a second scout shot at chest, legs and head. Indices 0
    /// and 2 to 8 are shown, index 1 only being passed by SetTarget, so the entry needs at least
    /// nine messages.
    /// </summary>
    private IEnumerator Tutorial()
    {
        // The bow stays unusable until the first message has been read.
        BaseSingleton<ArrowSpawner>.Instance.DisableShoot(BowButtonState.SelectingBow);
        RalroRoSingleton<TutorialGUI>.Instance.Ready();
        BaseSingleton<GameControl>.Instance.MapArrows();
        BaseSingleton<GameControl>.Instance.DisableArrowDecrease = true;

        // The spawner object is hidden until SetTarget turns it back on.
        BaseSingleton<ArrowSpawner>.Instance.cachedGameObject.SetActive(false);

        // The scarecrow is spawned before the first panel so it is already on path 2 when the
        // player aims.
        ScareCrow scareCrow = PoolManagement.ObjectPool.Instantiate<ScareCrow>(
                Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.ScareCrow].Object,
                BaseSingleton<GameControl>.Instance.PathList[2][0]);
        scareCrow.Reset(2, (Int32)EnemyType.ScareCrow, WaitBeforeEnemy);

        yield return new WaitForSeconds(WaitBeforeFirstPanel);
        BaseSingleton<GameControl>.Instance.DisableKillCam = true;

        // Message sequence restarts at index 0.
        CurrentMessageID = 0;

        yield return new WaitForSeconds(0.5f);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], true);
        RalroRoSingleton<MessageGUI>.Instance.TutorialMode = true;
        RalroRoSingleton<MessageGUI>.Instance.AllowSetTime = true;
        WaitSignal = true;

        // The first wait ends on a message change, not on a fade.
        MessageGUI.OnMessageChanged += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnMessageChanged -= ConsumeSignal;
        BaseSingleton<ArrowSpawner>.Instance.EnableShoot(BowButtonState.SelectingBow);
        // Moves CurrentMessageID to 1; that message is not shown before the index is set to 2
        // below.
        SetTarget(scareCrow, HitTypeEnum.Head);

        while (!shootValidArrow)
        {
            yield return null;
        }

        ReleaseTarget();

        // Tutorial mode is turned off after the first hit and is not turned back on in this
        // method.
        RalroRoSingleton<MessageGUI>.Instance.TutorialMode = false;
        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(1.0f);

        // Set directly rather than incremented, so the index is 2 no matter what happened before.
        CurrentMessageID = 2;
        yield return new WaitForSeconds(0.5f);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], true);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = true;
        WaitSignal = true;

        MessageGUI.OnFadeDownStart += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownStart -= ConsumeSignal;

        // A second ReleaseTarget after the panel starts fading blocks shooting again and sets the
        // time scale back to 1.
        ReleaseTarget();

        // FADE DOWN FINISH
        WaitSignal = true;

        // Waits for the fade to finish, not just to start.
        MessageGUI.OnFadeDownEnd += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownEnd -= ConsumeSignal;

        // The scarecrow's colliders are all enabled and shooting is unblocked.
        scareCrow.EnableAllColliders();
        BaseSingleton<GameControl>.Instance.IsShootingBlocked = false;

        // No handler is attached for this wait, so it ends only when other code calls
        // ConsumeSignal or sets WaitSignal.
        WaitSignal = true;
        while (WaitSignal)
        {
            yield return null;
        }

        // The bow is switched to the FirstFullGrab state with shooting off before the intro.
        BaseSingleton<ArrowSpawner>.Instance.DisableShoot(BowButtonState.FirstFullGrab);

        yield return new WaitForSeconds(2.0f);

        // The canvas and camera rotator are turned off and the music faded out while the intro
        // object is active.
        RalroRoSingleton<ScreenSpaceCanvas>.Instance.SetActive(false);
        RalroRoSingleton<CameraRotator>.Instance.SetActive(false);

        GameControl.CurrentMusic.Stop(1.0f);
        RalroRoSingleton<Intro>.Instance.cachedGameObject.SetActive(true);
        // Same external wait as above, ending when the intro part is over.
        WaitSignal = true;
        while (WaitSignal)
        {
            yield return null;
        }

        // Undoes the intro setup and fades the menu music in over 1 second.
        RalroRoSingleton<ScreenSpaceCanvas>.Instance.SetActive(true);
        RalroRoSingleton<CameraRotator>.Instance.SetActive(true);
        RalroRoSingleton<Intro>.Instance.cachedGameObject.SetActive(false);
        BaseSingleton<GameControl>.Instance.StartMenuMusic(1.0f);

        yield return new WaitForSeconds(WaitBeforeEnemy);

        BaseSingleton<GameControl>.Instance.DisableKillCam = true;
        // The index goes from 2 to 3.
        CurrentMessageID++;
        yield return new WaitForSeconds(0.5f);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], true);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = true;

        WaitSignal = true;
        MessageGUI.OnFadeDownStart += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownStart -= ConsumeSignal;

        // The scout is spawned while the panel fades, then the coroutine waits for the fade to
        // end.
        GoblinScout scout = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                BaseSingleton<GameControl>.Instance.PathList[2][0], Quaternion.identity);
        scout.Reset(2, (Int32)EnemyType.GoblinScout, ENEMY_SCOUT_START_DELTA);

        WaitSignal = true;
        // FADE DOWN FINISH
        MessageGUI.OnFadeDownEnd += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownEnd -= ConsumeSignal;

        yield return new WaitForSeconds(WaitBeforeEnemy);

        // Each value f from the unscaled periodic enumerator sets the time scale to 1 - f, so f =
        // 0.25 gives 0.75 and f = 1 stops time.
        yield return StartCoroutine(EnumeratorExtension.PeriodicActionUnscaledEnumerator(0.5f, f =>
        {
            GameControl.SetTimeScale(1.0f - f);
        }));


        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = false;
        BaseSingleton<ArrowSpawner>.Instance.EnableShoot(BowButtonState.FirstFullGrab);
        // Head target, index 4, shown next.
        SetTarget(scout, HitTypeEnum.Head);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);
        while (!shootValidArrow)
        {
            yield return null;
        }
        ReleaseTarget();

        // Time is stopped before the blood-mode popup; both popup buttons set it back to 1.
        GameControl.SetTimeScale(0.0f);
        AskBloodMode();
        // AllowSetTime is set to false during the popup and back to true after the wait.
        RalroRoSingleton<MessageGUI>.Instance.AllowSetTime = false;
        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        // WaitForSeconds counts scaled time, so this wait does not advance until a popup button
        // restores the time scale.
        yield return new WaitForSeconds(2.75f);

        RalroRoSingleton<MessageGUI>.Instance.AllowSetTime = true;
        BaseSingleton<GameControl>.Instance.DisableKillCam = false;

        // A new scout is reused for the chest, leg and head shots that follow.
        scout = PoolManagement.ObjectPool.Instantiate<GoblinScout>(
                Loader<EnemyDatabase>.Instance.Enemies[(Int32)EnemyType.GoblinScout].Object,
                BaseSingleton<GameControl>.Instance.PathList[2][0], Quaternion.identity);
        scout.Reset(2, (Int32)EnemyType.GoblinScout, ENEMY_SCOUT_START_DELTA);

        yield return new WaitForSeconds(WaitBeforeEnemy);
        yield return StartCoroutine(EnumeratorExtension.PeriodicActionUnscaledEnumerator(0.5f, f =>
        {
            GameControl.SetTimeScale(1.0f - f);
        }));

        // Chest target, index 5. Trajectories that would also hit the head are rejected during the
        // search.
        SetTarget(scout, HitTypeEnum.Chest);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);
        while (!shootValidArrow)
        {
            yield return null;
        }
        // Fade message
        ReleaseTarget();
        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(3.0f);

        yield return StartCoroutine(EnumeratorExtension.PeriodicActionUnscaledEnumerator(0.5f, f =>
        {
            GameControl.SetTimeScale(1.0f - f);
        }));

        // Leg target, index 6, searched without the coarse step so every index is tested.
        SetTarget(scout, HitTypeEnum.LegLeft, false);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);
        while (!shootValidArrow)
        {
            yield return null;
        }
        // FADE MESSAGE

        ReleaseTarget();
        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(1.0f);

        yield return StartCoroutine(EnumeratorExtension.PeriodicActionUnscaledEnumerator(0.5f, f =>
        {
            GameControl.SetTimeScale(1.0f - f);
        }));

        // Set for the final head shot, index 7, and cleared once the shot is fired.
        BaseSingleton<GameControl>.Instance.AlwaysShowHeadshots = true;
        SetTarget(scout, HitTypeEnum.Head);
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], false);
        while (!shootValidArrow)
        {
            yield return null;
        }
        BaseSingleton<GameControl>.Instance.AlwaysShowHeadshots = false;

        ReleaseTarget();
        RalroRoSingleton<MessageGUI>.Instance.AllowSetTime = false;
        RalroRoSingleton<MessageGUI>.Instance.ForceHide();
        yield return new WaitForSeconds(2.5f);

        // Extra 0.51 seconds through CoroutineHandler before the closing message, index 8.
        yield return CoroutineHandler.WaitForSeconds(0.51f, true);
        CurrentMessageID++;
        RalroRoSingleton<MessageGUI>.Instance.Show(currentTutorial.Messages[CurrentMessageID], true);
        RalroRoSingleton<MessageGUI>.Instance.HasCloseButton = true;
        WaitSignal = true;

        MessageGUI.OnFadeDownStart += ConsumeSignal;
        while (WaitSignal)
        {
            yield return null;
        }
        MessageGUI.OnFadeDownStart -= ConsumeSignal;
        TutorialManager.MarkTutorialCompleted(currentTutorial.ID);
        // Starts the level with no arguments, then clears the two flags set at the start.
        BaseSingleton<GameControl>.Instance.StartLevel();

        BaseSingleton<GameControl>.Instance.DisableArrowDecrease = false;

        BaseSingleton<GameControl>.Instance.IsShootingBlocked = false;
    }

    // Little popup about blood mode.
    private void AskBloodMode()
    {
        // Sets up the purchase popup as a question with only a cancel button labelled with the
        // localised "no" and the blood-mode text, then draws it. It is called while time is
        // stopped.
        PurchaseGUI pg = RalroRoSingleton<PurchaseGUI>.Instance;
        pg.Initialize();
        pg.CanClose = true;
        pg.CloseVisible = false;
        pg.BuyVisible = false;
        pg.SetCancelText(LanguageManager.Get("no"));
        pg.SetDescription(LanguageManager.Get("ask_bloodmode"));
        // Declining only restores the normal time scale.
        pg.CancelAction = () =>
        {
            GameControl.SetTimeScale(1.0f);
        };
        // Accepting turns blood mode on, then restores the time scale.
        pg.YesAction = () =>
        {
            TinyData.Instance.BloodMode = true;
            GameControl.SetTimeScale(1.0f);
        };
        pg.Draw();
    }

    /// <summary>
    /// Removes the five delegates SetTarget installed, so the spawner no longer limits aim or
    /// shooting. It also clears the hit flag, blocks shooting until the next SetTarget, hides the
    /// tutorial overlays and line, and sets the time scale to 1.
    /// </summary>
    private void ReleaseTarget()
    {
        ArrowSpawner spawner = BaseSingleton<ArrowSpawner>.Instance;
        spawner.MoveBlocked = null;
        spawner.OnValidForce = null;
        spawner.AllowShoot = null;
        spawner.OnArrowShoot = null;
        spawner.OnForceChanged = null;
        // Reset here so the next wait on this flag needs a new shot.
        shootValidArrow = false;

        BaseSingleton<GameControl>.Instance.IsShootingBlocked = true;

        RalroRoSingleton<TutorialGUI>.Instance.HideAll();
        spawner.ClearTutorialLine();
        GameControl.SetTimeScale(1.0f);
    }

    /// <summary>
    /// Finds an upward aim that hits the chosen part of be and makes the spawner keep to it.
    /// allowOpt turns on a coarse first pass. It moves CurrentMessageID on first, so callers show
    /// the message after calling it.
    /// </summary>
    private void SetTarget(BaseEnemy be, HitTypeEnum hitTarget, Boolean allowOpt = true)
    {
        // Callers rely on this increment to pick the message they show next.
        CurrentMessageID++;
        RalroRoSingleton<TutorialGUI>.Instance.ShowAim();
        BaseSingleton<GameControl>.Instance.IsShootingBlocked = false;
        shootValidArrow = false;
        BaseSingleton<ArrowSpawner>.Instance.ValidForceHandled = false;

        // The delegates below capture this local, so the value assigned by the search later is the
        // one they compare against. If no trajectory is accepted it stays zero.
        Vector3 idealForce = Vector3.zero;

        BaseSingleton<ArrowSpawner>.Instance.cachedGameObject.SetActive(true);
        // Aiming is locked while the force's y is within 0.1 of the ideal; firing is allowed
        // within 0.2.
        BaseSingleton<ArrowSpawner>.Instance.MoveBlocked = () => Mathf.Abs(BaseSingleton<ArrowSpawner>.Instance.Force.y - idealForce.y) < 0.1f;
        BaseSingleton<ArrowSpawner>.Instance.OnForceChanged = f =>
        {
            if (Mathf.Abs(f - idealForce.y) < 0.2f)
            {
                RalroRoSingleton<TutorialGUI>.Instance.ShowShoot();
            }
            else
            {
                RalroRoSingleton<TutorialGUI>.Instance.ShowAim();
            }
        };
        // When the spawner reports a valid force, the force snaps to the ideal and the valid line
        // is drawn.
        BaseSingleton<ArrowSpawner>.Instance.OnValidForce = () =>
        {
            RalroRoSingleton<TutorialGUI>.Instance.ShowShoot();
            BaseSingleton<ArrowSpawner>.Instance.Force = idealForce;
            BaseSingleton<ArrowSpawner>.Instance.SetValidTutorialLine();
        };
        BaseSingleton<ArrowSpawner>.Instance.AllowShoot = () => Mathf.Abs(BaseSingleton<ArrowSpawner>.Instance.Force.y - idealForce.y) < 0.2f;
        // The fired shot always uses the ideal force, so the arrow follows the simulated path;
        // then the coroutine's flag is set.
        BaseSingleton<ArrowSpawner>.Instance.OnArrowShoot = () =>
        {
            BaseSingleton<ArrowSpawner>.Instance.Force = idealForce;
            shootValidArrow = true;
        };
        // count is the number of accepted hitting trajectories so far; total is how many to skip
        // before taking one.
        Int32 count = 0;
        Int32 total = 0;

        // Only the colliders relevant to the target are enabled. Head skips 20 hits and takes the
        // 21st, chest takes the 7th, legs take the first.
        switch (hitTarget)
        {
            case HitTypeEnum.Head:
                total = 20;
                be.ChestCollider.enabled = false;
                be.HeadCollider.enabled = true;
                break;
            case HitTypeEnum.Chest:
                be.HeadCollider.enabled = false;
                be.ChestCollider.enabled = true;
                be.LegLeftCollider.enabled = false;
                be.LegRightCollider.enabled = false;
                total = 6;
                break;
            case HitTypeEnum.LegLeft:
            case HitTypeEnum.LegRight:
                be.ChestCollider.enabled = false;
                be.LegLeftCollider.enabled = true;
                be.LegRightCollider.enabled = true;
                total = 0;
                break;
        }
        // Sweeps 501 indices. y = (index - 250) / 50 - 1, with 250 from integer division: index 0
        // gives -6, 250 gives -1, 500 gives 4, in steps of 0.02.
        const Int32 maxLoop = 500;
        ArrowPhysic physic = new ArrowPhysic();
        Boolean performOptimisation = allowOpt;

        // The static field is the loop variable, so it keeps the last value after the search.
        loopCounter = 0;
        for (; loopCounter <= maxLoop; loopCounter++)
        {
            Vector3 lForce = new Vector3(Bows.CurrentSettingBow.Force, (loopCounter - maxLoop / 2) / 50.0f - 1.0f, 0.0f);
            // Angle from the left vector, signed by the y component.
            float rotation = Vector2.Angle(lForce, Vector2Extension.left) * Mathf.Sign(lForce.y);
            // The shooter is placed for every sample, so it ends in the pose of the last index
            // tried.
            BaseSingleton<Shooter>.Instance.SetShooterState(lForce, rotation, true);
            // Predicts where the arrow ends up and its time of flight; the enemy is then sampled
            // at that time so the hit test uses its future position.
            Vector3 lastPoint = physic.CalculateLastPoint(
                BaseSingleton<ArrowSpawner>.Instance.cachedTransform.position, 0,
                    lForce, CameraRotator.CurrentRotation, new Vector3(0.1f, 0.05f), new Vector3(0.1f, -0.05f), new Vector3(0.35f, 0.0f));
            be.PositionSampledAtTimeDelta(physic.TimeOfFlight, hitTarget);
            // Paths ending more than 2 units past the first target position are skipped without
            // affecting the coarse pass.
            if (lastPoint.x > ArrowPhysic.TargetPositions[0].x + 2.0f)
            {
                continue;
            }

            physic.Setup(
                BaseSingleton<ArrowSpawner>.Instance.cachedTransform.position, 0,
                    lForce, CameraRotator.CurrentRotation, new Vector3(0.1f, 0.05f), new Vector3(0.1f, -0.05f), new Vector3(0.35f, 0.0f));
            Boolean shouldHit = physic.WillHitEnemy(be, hitTarget);
            // A left-leg target also accepts a right-leg hit; LegRight gets no such fallback.
            if (!shouldHit && hitTarget == HitTypeEnum.LegLeft)
            {
                shouldHit = physic.WillHitEnemy(be, HitTypeEnum.LegRight);
            }

            // Coarse pass: each miss jumps 11 indices, 10 here plus the loop step. The first hit
            // turns the pass off and steps back 9 net. A hit found at 111 resumes the fine scan at
            // 102.
            if (shouldHit)
            {
                if (performOptimisation)
                {
                    performOptimisation = false;
                    loopCounter -= 10;
                    continue;
                }
            }
            else if (performOptimisation)
            {
                loopCounter += 10;
                continue;
            }

            if (shouldHit)
            {
                // Chest paths that would also hit the head, and leg paths that would also hit the
                // chest, do not count.
                if (hitTarget == HitTypeEnum.Chest && physic.WillHitEnemy(be, HitTypeEnum.Head))
                {
                    continue;
                }
                if (hitTarget == HitTypeEnum.LegLeft && physic.WillHitEnemy(be, HitTypeEnum.Chest))
                {
                    continue;
                }
                // Accepts the trajectory once total earlier hits have been skipped, draws its line
                // and puts the target circle on the collider centre.
                if (count == total)
                {
                    idealForce = lForce;
                    BaseSingleton<ArrowSpawner>.Instance.SetTutorialLine(lForce);
                    RalroRoSingleton<TutorialGUI>.Instance.SetTargetCircle(be.GetCollider(hitTarget).bounds.center);
                    break;
                }
                count++;
            }
        }
    }

    /// <summary>
    /// Fixed-force version for a shot with no enemy. It installs the same delegates and moves
    /// CurrentMessageID on, but uses the bow force with y = -2 instead of a search.
    /// </summary>
    private void SetTarget()
    {
        CurrentMessageID++;
        RalroRoSingleton<TutorialGUI>.Instance.ShowAim();
        BaseSingleton<GameControl>.Instance.IsShootingBlocked = false;
        shootValidArrow = false;
        BaseSingleton<ArrowSpawner>.Instance.ValidForceHandled = false;

        // Captured by the delegates and set to the fixed value only after they are installed,
        // which still works because the local is captured, not its value.
        Vector3 idealForce = Vector3.zero;

        BaseSingleton<ArrowSpawner>.Instance.cachedGameObject.SetActive(true);
        BaseSingleton<ArrowSpawner>.Instance.MoveBlocked = () => Mathf.Abs(BaseSingleton<ArrowSpawner>.Instance.Force.y - idealForce.y) < 0.1f;
        BaseSingleton<ArrowSpawner>.Instance.OnForceChanged = f =>
        {
            if (Mathf.Abs(f - idealForce.y) < 0.2f)
            {
                RalroRoSingleton<TutorialGUI>.Instance.ShowShoot();
            }
            else
            {
                RalroRoSingleton<TutorialGUI>.Instance.ShowAim();
            }
        };
        BaseSingleton<ArrowSpawner>.Instance.OnValidForce = () =>
        {
            RalroRoSingleton<TutorialGUI>.Instance.ShowShoot();
            BaseSingleton<ArrowSpawner>.Instance.Force = idealForce;
            BaseSingleton<ArrowSpawner>.Instance.SetValidTutorialLine();
        };
        BaseSingleton<ArrowSpawner>.Instance.AllowShoot = () => Mathf.Abs(BaseSingleton<ArrowSpawner>.Instance.Force.y - idealForce.y) < 0.2f;
        BaseSingleton<ArrowSpawner>.Instance.OnArrowShoot = () =>
        {
            BaseSingleton<ArrowSpawner>.Instance.Force = idealForce;
            shootValidArrow = true;
        };

        idealForce = new Vector3(Bows.CurrentSettingBow.Force, -2.0f, 0.0f);
        BaseSingleton<ArrowSpawner>.Instance.SetTutorialLine(idealForce);
    }
    #endregion MAIN TYPES OF TUTORIAL

    // helpers!
    public void ConsumeSignal()
    {
        // Handler attached to MessageGUI events around each wait; clearing the flag ends the
        // coroutine's polling loop.
        WaitSignal = false;
    }

    #endregion METHODS OF CONTROL

}
