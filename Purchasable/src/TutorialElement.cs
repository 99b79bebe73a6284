/*
 * Marks a UI element as one step of a tutorial sequence. An element at step 0 starts its sequence
 * when enabled. OnChange checks whether this element's sequence and step are the active ones in
 * TutorialManager; if so, it shows the finger hint and/or message and adds an interactable
 * CanvasGroup. Complete runs from the element's Button or the Return key. It closes those hints,
 * reports to TutorialManager and removes the CanvasGroup. Completing some smith steps attaches new
 * TutorialElement components for later smith steps at runtime.
 */
using System;
using ProtoBuf;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class TutorialElement : UIBehaviour
{
    /// <summary>
    /// The starting value of MessageID and MessageIndex.
    /// </summary>
    public const int DefaultMessageValue = -1;

    public int                      SequenceID;
    public int                      Step;
    public int                      NextStep;
    public bool                     IsFinal;
    public bool                     DontMovePanel;
    public bool                     ContinousMessage;
    public Transform                FingerTransform;
    public Transform                MessageTransform;
    public HerpElement              HerpToWait;
    public GameObject               MessageDrawer;
    /// <summary>
    /// Looked up in OnChange only when the element has a finger; used to connect a Button's click
    /// to Complete.
    /// </summary>
    private Selectable              ClickHandler;

    [EnumFlag]
    public TutorialElementTypeEnum  Type = TutorialElementTypeEnum.Finger;

    public int                      MessageID = DefaultMessageValue;
    public int                      MessageIndex = DefaultMessageValue;

    /// <summary>
    /// Stops Complete from running twice; OnChange sets it back to false each time this step
    /// becomes active.
    /// </summary>
    internal bool                   Completed;
    /// <summary>
    /// Static, so setting it stops every step-0 element from starting its sequence on enable.
    /// </summary>
    public static bool              DisableStart;

    public bool HasFinger
    {
        // True when the Finger bit is set, whatever other bits are set.
        get { return (Type & TutorialElementTypeEnum.Finger) == TutorialElementTypeEnum.Finger; }
    }

    public bool HasMessage
    {
        get { return (Type & TutorialElementTypeEnum.Message) == TutorialElementTypeEnum.Message; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Only step-0 elements start a sequence, and none do while DisableStart is set.
        if (Step == 0 && !DisableStart) TutorialManager.StartSequence(SequenceID, false);
    }

    /// <summary>
    /// The display work below happens only when both SequenceID and Step match the manager's active
    /// values.
    /// </summary>
    public void OnChange()
    {
        if ((SequenceID == TutorialManager.ActiveTutorialID) && (Step == TutorialManager.CurrentStep))
        {
            // Shows smith panels for certain steps before the finger and message are drawn.
            OnTutorialActivation();

            Debug.Log(TutorialManager.ActiveTutorialID + " is Active, Step- " + Step + " Finger: " + HasFinger + " Message: " + HasMessage + " isFinal: " + IsFinal, gameObject);

            // Re-arms Complete for this activation.
            Completed = false;
            if (HasFinger)
            {
                FingerHintGUI.Point(GetViewPort, null);
            }
            if (HasMessage)
            {
                // A custom drawer on MessageDrawer takes precedence over the shared MessageGUI.
                if (MessageDrawer)
                {
                    MessageDrawer.GetComponent<IMessageDrawer>().Draw(this);
                }
                else
                {
                    RalroRoSingleton<MessageGUI>.Instance.Show(this, GetMessageViewPort);
                }
            }

            // The group is created if absent. ignoreParentGroups keeps this element interactable
            // even when a parent CanvasGroup blocks input. Complete destroys the group afterwards.
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null) canvasGroup = gameObject.AddComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.ignoreParentGroups = true;
        }

        // Runs even when this element is not the active step, so its button is wired ahead of
        // time.
        if (HasFinger)
        {
            ClickHandler = GetComponent<Selectable>();
            if (ClickHandler)
            {
                var button = ClickHandler as Button;
                if (button)
                {
                    // Removing the listener first stops repeated OnChange calls from adding
                    // Complete more than once.
                    button.onClick.RemoveListener(Complete);
                    button.onClick.AddListener(Complete);
                }
            }
        }
    }

    public Vector2 GetViewPort
    {
        get { return CalcViewPort(FingerTransform); }
    }

    public Vector2 GetMessageViewPort
    {
        get { return CalcViewPort(MessageTransform); }
    }

    /// <summary>
    /// Falls back to this element's own transform when from is null, and needs a parent Canvas.
    /// Without a canvas camera, the position is divided by the screen size: x 540 on a 1080-wide
    /// screen gives 0.5.
    /// </summary>
    public Vector2 CalcViewPort(Transform from)
    {
        var pivot = from;
        if (pivot == null) pivot = transform;

        var camera = GetComponentInParent<Canvas>().worldCamera;
        if (camera == null) return new Vector2((pivot.position.x / Screen.width), (pivot.position.y / Screen.height));
        // Converting to Vector2 drops the depth component of the viewport point.
        return camera.WorldToViewportPoint(pivot.position);
    }

    void LateUpdate()
    {
        // While this is the active step, the finger hint follows the target every frame, and
        // pressing Return completes the step.
        if ((SequenceID == TutorialManager.ActiveTutorialID) && (Step == TutorialManager.CurrentStep))
        {
            FingerHintGUI.Move(GetViewPort);
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Complete();
            }
        }
    }

    public void Complete()
    {
        // Clicks or Return presses after completion do nothing.
        if (Completed)
        {
            return;
        }

        // Completion is refused until enough smith jobs exist: 10 for the smith produce step and 5
        // for the bow produce step. Both checks count SmithJobs.
        if (TutorialManager.Tutorial_Smith_Produce)
        {
            if (TinyData.Instance.SmithJobs.Count < 10)
            {
                return;
            }
        }

        if (TutorialManager.Tutorial_Bow_Produce)
        {
            if (TinyData.Instance.SmithJobs.Count < 5)
            {
                return;
            }
        }

        // Read before the completion calls below, so the Toxic Explosion check uses the sequence
        // that was active when this step completed.
        var sequenceId = TutorialManager.ActiveTutorialID;

        // Follow-up steps are created before Completed is set and before the manager is told.
        OnTutorialElementCompleted();
        Completed = true;

        if (HasFinger)
        {
            FingerHintGUI.Complete();
        }

        if (HasMessage)
        {
            if (MessageDrawer)
            {
                MessageDrawer.GetComponent<IMessageDrawer>().Close();
            }
            else if(!ContinousMessage)
            {
                RalroRoSingleton<MessageGUI>.Instance.Hide();
            }
        }

        TutorialManager.Completed(this);

        var canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup)
        {
            // Destroy takes effect at the end of the frame, so setting interactable to false
            // applies until then; the Toxic Explosion 03 sequence skips that.
            if (sequenceId != (int)TutorialManager.TutorialID.Tutorial_Toxic_Explosion_03)
            {
                canvasGroup.interactable = false;
            }
            Destroy(canvasGroup);
        }
    }

    /// <summary>
    /// Each block checks a TutorialManager flag. The smith blocks attach a new element for the next
    /// smith step to a SmithGUI node, so steps 5 to 10 and 12 exist only once the previous step
    /// completes.
    /// </summary>
    private void OnTutorialElementCompleted()
    {
        if (TutorialManager.Tutorial_Frost_Select)
        {
            RalroRoSingleton<TutorialControl>.Instance.ConsumeSignal();
        }

        if (TutorialManager.Tutorial_ArmorPiercing_Select)
        {
            RalroRoSingleton<TutorialControl>.Instance.ConsumeSignal();
        }

        if (TutorialManager.Tutorial_Smith_LetMeShowYouWhatICanDo)
        {
            var elm             = RalroRoSingleton<SmithGUI>.Instance.SmithNode.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 5;
            elm.Type            = TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.LetMeShowYouWhatICanDo;
            elm.DontMovePanel   = true;
            elm.ContinousMessage= true;
        }

        if (TutorialManager.Tutorial_Smith_Top_Panel)
        {
            var elm             = RalroRoSingleton<SmithGUI>.Instance.SmithNode.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 6;
            elm.Type            = TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.SomeWarriorsAskedMeToSharpenTheirSwordHowItWorks;
            elm.DontMovePanel   = true;
            elm.ContinousMessage= true;
        }

        if (TutorialManager.Tutorial_Smith_Bottom_Panel)
        {
            var elm             = RalroRoSingleton<SmithGUI>.Instance.ArrowItems[0].gameObject.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 7;
            // This step shows both a finger and a message, with the message anchored at
            // TutorialInput_2_7.
            elm.Type            = TutorialElementTypeEnum.Finger | TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.ImskiInput_Show;
            elm.MessageTransform= RalroRoSingleton<SmithGUI>.Instance.TutorialInput_2_7;
            elm.ContinousMessage= true;
        }

        if (TutorialManager.Tutorial_Smith_Produce)
        {
            // Disables the first arrow item's component before the finger moves to the speed-up
            // button.
            RalroRoSingleton<SmithGUI>.Instance.ArrowItems[0].enabled = false;
            var elm             = RalroRoSingleton<SmithGUI>.Instance.SpeedUpButtonNode.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 8;
            elm.Type            = TutorialElementTypeEnum.Finger | TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.ImskiProgressBar;
            elm.ContinousMessage= true;
            elm.DontMovePanel   = true;
        }

        if (TutorialManager.Tutorial_Smith_SpeedUp)
        {
            var elm             = RalroRoSingleton<SmithGUI>.Instance.SmithNode.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 9;
            elm.Type            = TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.ButThatWillNotBeEnoughToCompleteYourFirstOrderSoIHaveToAddMoreMaterialLikeIronIngots;
            elm.ContinousMessage= true;
        }

        if (TutorialManager.Tutorial_Smith_Store_Info)
        {
            // Opens the store upgrade panel so that its plus sign can be pointed at.
            RalroRoSingleton<SmithGUI>.Instance.ShowStoreUpgradeGUI();
            var elm             = RalroRoSingleton<SmithGUI>.Instance.StorePlusSignNode.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 10;
            elm.Type            = TutorialElementTypeEnum.Finger | TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.PlusButtonDuringProductionForMoreMaterial;
            elm.DontMovePanel   = true;
            // Unlike the steps around it, this message is hidden when the step completes.
            elm.ContinousMessage = false;
        }

        if (TutorialManager.Tutorial_Smith_Store_Upgrade_Purchase)
        {
            var elm             = RalroRoSingleton<SmithGUI>.Instance.SmithNode.AddComponent<TutorialElement>();
            elm.SequenceID      = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.Step            = 12;
            elm.Type            = TutorialElementTypeEnum.Message;
            elm.MessageID       = (int)TutorialManager.TutorialID.Tutorial_Smith;
            elm.MessageIndex    = (int)SmithMessageKey.ATierHelpsYouGetMoreMaterialsPerMinute;
            elm.ContinousMessage= true;
        }

        if (TutorialManager.Tutorial_Smith_Last_Info)
        {
            MenuGUI.ShowStartGame();
        }

        if (TutorialManager.Tutorial_Bow_Produce)
        {
            // Completing the bow produce step queues Departments 7 as an additional tutorial.
            TutorialControl.AdditionalTutorial = (int)TutorialManager.TutorialID.Tutorial_Departments_7;
        }
    }

    /// <summary>
    /// Opens the smith panels that the top-panel and bottom-panel steps refer to.
    /// </summary>
    private void OnTutorialActivation()
    {
        if (TutorialManager.Tutorial_Smith_Top_Panel)
        {
            RalroRoSingleton<SmithGUI>.Instance.ShowTopGUI();
        }

        if (TutorialManager.Tutorial_Smith_Bottom_Panel)
        {
            RalroRoSingleton<SmithGUI>.Instance.ShowBottomGUI();
            RalroRoSingleton<SmithGUI>.Instance.ShowMiddleGUI();
        }
    }
}
