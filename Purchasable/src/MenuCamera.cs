/*
 * Moves the main-menu camera between two fixed views, characters and blacksmith, either instantly
 * or by a timed glide. On the first awake only, SetPosition measures both views and stores in
 * static fields how far the frame fitting shifts the camera, and every later placement adds that Z
 * shift to the view's anchor. A glide is a chain of CallbackManager callbacks delivered through
 * OnCallback: the tree-motion overlay fades up, the camera moves over MoveDuration, and the
 * overlay fades down as the move ends. LateUpdate keeps the camera aimed at the current target
 * except while StopLookat is set.
 */
using RalroRoPathMath;
using UnityEngine;
using RalroRo.Extensions;

/// This class controls main-menu camera
public class MenuCamera : RalroRoSingleton<MenuCamera>, CallbackManagement.ICallbackReceiver
{
    public const int MID_FADE_UP = 0;
    public const int MID_FADE_DOWN = 1;
    public const int MID_DEACTIVATE = 2;
    public const int MID_FADE_DOWN_DELAY = 3;
    public const int MID_TURN = 4;
    public const int MID_TURN_END = 5;
    public const int MID_END = 6;

    /// <summary>
    /// True between RequestStartChange and RequestStopChange.
    /// </summary>
    public static bool IsTransitioning = false;

    public LookAtTypeEnum LookAt;
    public Transform[] CameraTransforms;
    public Transform[] LookAtTransforms;

    public ParallaxCamera ParallaxScript;
    private bool StopLookat = false;
    /// <summary>
    /// Static, so the per-view offsets survive new instances and are measured only once.
    /// </summary>
    private static bool DistancesCached = false;

    public float DistanceZ = -1.5f;
    
    public Renderer TreeMotionRenderer;
    public Color TreeMotionColor;
    public float TreeMotionFadeDelay;
    public OffsetScroller TreeMotionScroller;
    /// <summary>
    /// Indexed by LookAtTypeEnum value: 0 for Characters, 1 for BlackSmith.
    /// </summary>
    private static Vector3[] AspectRatioDifferences = new Vector3[2];
    private static float CloseZ = -3.87f;
    private static Vector3 startPosition;
    private static Quaternion startRotation;
    private static Vector3 endPosition;
    private static Quaternion endRotation;
    public float BlurFadeDuration = 0.5f;
    public float BlurFadeDownDuration = 0.7f;
    public float RepositionDuration = 1;

    public float DayDelay = 0.065f;
    public float MoveDuration = 1;

    public CallbackManagement.JobCancellationToken FadeUpToken;
    public CallbackManagement.JobCancellationToken FadeDownToken;
    public CallbackManagement.JobCancellationToken FadeDownDelayToken;
    public CallbackManagement.JobCancellationToken TurnToken;
    public CallbackManagement.JobCancellationToken EndToken;

    [CallbackManagement.CBMethodAttribute]
    void FadeUp(float f)
    {
        // Alpha goes from 0 to half of full as progress goes from 0 to 1; sharedMaterial changes
        // the material for every renderer that uses it.
        TreeMotionRenderer.sharedMaterial.SetColor(ShaderCommon.TINT_COLOR_ID, TreeMotionColor.SetAlpha(f * 0.5f));
    }
    [CallbackManagement.CBMethodAttribute]
    void FadeDown(float f)
    {
        TreeMotionRenderer.sharedMaterial.SetColor(ShaderCommon.TINT_COLOR_ID, TreeMotionColor.SetAlpha((1 - f) * 0.5f));
    }
    [CallbackManagement.CBMethodAttribute(false)]
    void Deactivate()
    {
        TreeMotionRenderer.gameObject.SetActive(false);
    }
    [CallbackManagement.CBMethodAttribute]
    void FadeDownDelay()
    {
        // The fade-down lasts TreeMotionFadeDelay and ends in Deactivate, which hides the overlay.
        FadeDownToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FADE_DOWN, MID_DEACTIVATE, TreeMotionFadeDelay, true, false);
    }
    [CallbackManagement.CBMethodAttribute]
    void Turn(float f)
    {
        // Progress 0 to 1 moves from the saved start pose to the target pose; at 0.5 the camera is
        // halfway there and half-rotated.
        cachedTransform.position = Vector3.Lerp(startPosition, endPosition, f);
        cachedTransform.rotation = Quaternion.Slerp(startRotation, endRotation, f);
    }
    [CallbackManagement.CBMethodAttribute(false)]
    void TurnEnd()
    {
        // Resumes look-at and parallax from the new pose, then RequestStopChange stops billboards
        // and reactivates the UI that SetLookAt deactivated.
        StopLookat = false;
        ParallaxScript.enabled = true;
        ParallaxScript.RecachePosition();
        RequestStopChange();
    }
    [CallbackManagement.CBMethodAttribute]
    public void End()
    {
        FadeableGUI<SmithGUI>.Show(null);

        MenuGUI.ShowStartGame();
    }

    public static void RequestStartChange()
    {
        BaseSingleton<BillboardManager>.Instance.StartBillboard();
        IsTransitioning = true;
    }
    
    public static void RequestStopChange()
    {
        BaseSingleton<BillboardManager>.Instance.StopBillboard();
        IsTransitioning = false;

        Common.ActivateUI();
    }
    
    public int LookAtInt
    {
        get
        {
            return (int)LookAt;
        }
    }

    [ContextMenu("Set Position Based On LookAt")]
    public void SetPosition()
    {
        // Puts the camera on the view's anchor, aims it at the target and lets SafeFrame fit it to
        // a 16:9 frame; the resulting shift from the anchor is stored, and the rotation is reset
        // to the anchor's.
        cachedTransform.position = CameraTransforms[RalroRoSingleton<MenuCamera>.Instance.LookAtInt].position;
        cachedTransform.LookAt(LookAtTransforms[(int)LookAt]);
        SafeFrame.SetPerspectiveCamera(1.7777778f, cachedTransform.forward.SetY(0f));
        // CloseZ records the fitted Z of the characters view.
        if (LookAt == LookAtTypeEnum.Characters) CloseZ = cachedTransform.position.z;

        cachedTransform.rotation = CameraTransforms[RalroRoSingleton<MenuCamera>.Instance.LookAtInt].rotation;
        AspectRatioDifferences[LookAtInt] = cachedTransform.position - CameraTransforms[RalroRoSingleton<MenuCamera>.Instance.LookAtInt].position;
    }

    [ContextMenu("NormalizeLookAt")]
    public void NormalizeLookAt()
    {
        RalroRoSingleton<MenuCamera>.Instance.CameraTransforms[0].LookAt(RalroRoSingleton<MenuCamera>.Instance.LookAtTransforms[0]);
        RalroRoSingleton<MenuCamera>.Instance.CameraTransforms[1].LookAt(RalroRoSingleton<MenuCamera>.Instance.LookAtTransforms[1]);
    }
    void LateUpdate()
    {
        if (!StopLookat) cachedTransform.LookAt(LookAtTransforms[(int)LookAt]);
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();

        // Measuring both views moves the camera; SetLookAt below then puts it on the chosen view.
        if (!DistancesCached)
        {
            LookAt = LookAtTypeEnum.BlackSmith;
            SetPosition();

            LookAt = LookAtTypeEnum.Characters;
            SetPosition();

            DistancesCached = true;
        }

        LookAt = MainMenuControl.FirstScreenSmith ? LookAtTypeEnum.BlackSmith : LookAtTypeEnum.Characters;
        SetLookAt(LookAt, true);
    }

    internal void SetLookAt(LookAtTypeEnum lookTo, bool instant = false)
    {
        if (!instant)
        {
            Common.DeactivateUI();

            LookAt = lookTo;

            ParallaxScript.enabled = false;
            StopLookat = true;

            // The camera's current position already includes the z difference recorded for the view
            // being left, so the glide starts from the same aspect-corrected spot the instant path
            // uses.
            startPosition = cachedTransform.position;
            startRotation = cachedTransform.rotation;

            // The end pose is the anchor shifted by the stored Z offset, the same as the instant
            // path uses.
            endPosition = CameraTransforms[LookAtInt].position.AddZ(AspectRatioDifferences[LookAtInt].z);
            endRotation = CameraTransforms[LookAtInt].rotation;

            RequestStartChange();

            // Scroll speed is made positive, then flipped when going to Characters (value 0), so
            // the trees scroll in opposite directions for the two moves.
            TreeMotionScroller.speed = ((Vector3)TreeMotionScroller.speed).Abs();
            if (lookTo == 0) TreeMotionScroller.speed = -TreeMotionScroller.speed;
            TreeMotionRenderer.gameObject.SetActive(true);
             // With MoveDuration 1 and TreeMotionFadeDelay 0.25, the overlay fades up from 0 to
             // 0.25, the fade-down starts at 0.75 and ends at 1.0 with the turn. A
             // TreeMotionFadeDelay above half of MoveDuration makes the two fades overlap.
             FadeUpToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FADE_UP, TreeMotionFadeDelay, true, false);
             FadeDownDelayToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_FADE_DOWN_DELAY, MoveDuration - TreeMotionFadeDelay, true, false);
             TurnToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_TURN, MID_TURN_END, MoveDuration, true, false);
        }
        else 
        {
            LookAt = lookTo;
            StopLookat = true;
            ParallaxScript.enabled = false;

            cachedTransform.position = CameraTransforms[LookAtInt].position.AddZ(AspectRatioDifferences[LookAtInt].z);
            cachedTransform.rotation = CameraTransforms[LookAtInt].rotation;
            // Parallax caches the new pose before it is re-enabled.
            ParallaxScript.RecachePosition();
            ParallaxScript.enabled = true;
            StopLookat = false;

            // For these two tutorial IDs, End runs after 0.5 seconds and shows the smith screen
            // and start-game menu; otherwise the smith's random speech runs only on the blacksmith
            // view.
            if (TutorialManager.ActiveTutorialID == 5 || TutorialManager.ActiveTutorialID == 25)
            {
                EndToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_END, 0.5f, true);
            }
            else if (lookTo == LookAtTypeEnum.BlackSmith)
            {
                SmithBubbleGUI.StartSayRandom();
            }
            else
            {
                SmithBubbleGUI.StopSayRandom();
            }
        }
    }

    public enum LookAtTypeEnum
    {
        Characters,
        BlackSmith,
    };

    public override void EditorSetup()
    {
        base.EditorSetup();

        // Anchors and targets are found by object name, in Characters then BlackSmith order to
        // match the enum values.
        var objs = FindObjectsOfType<Transform>();
        LookAtTransforms = new Transform[2] { 
            objs.Find(p => (p.name == "CharactersLookAt")),
            objs.Find(p => (p.name == "BlackSmithLookAt")),
        };

        CameraTransforms = new Transform[2] { 
            objs.Find(p => p.name == "CharactersCameraPosition"),
            objs.Find(p => p.name == "BlackSmithCameraPosition"),
        };
    }

    /// <summary>
    /// A method to handle a callback message
    /// </summary>
    /// <param name="methodID">Identifies the method that received the message</param>
    /// <param name="time">The time passed from the scheduling of this message</param>
    public void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
            case MID_FADE_UP:
                FadeUp(time);
                break;
            case MID_FADE_DOWN:
                FadeDown(time);
                break;
            case MID_DEACTIVATE:
                Deactivate();
                break;
            case MID_FADE_DOWN_DELAY:
                FadeDownDelay();
                break;
            case MID_TURN:
                Turn(time);
                break;
            case MID_TURN_END:
                TurnEnd();
                break;
            case MID_END:
                End();
                break;
        }
    }

    /// <summary>
    /// A method that cancels all the token. Usually used for the non behavioral objects
    /// </summary>
    public void FreeTokens()
    {
         // Cancels every pending camera and overlay callback; OnDisable does the same.
         FadeUpToken.Cancel();
         FadeDownToken.Cancel();
         FadeDownDelayToken.Cancel();
         TurnToken.Cancel();
         EndToken.Cancel();
    }

    /// <summary>
    /// Use this method to cancel of the all active callbacks for the unity on disable stages
    /// </summary>
    public void OnDisable()
    {
         FadeUpToken.Cancel();
         FadeDownToken.Cancel();
         FadeDownDelayToken.Cancel();
         TurnToken.Cancel();
         EndToken.Cancel();
    }
}
