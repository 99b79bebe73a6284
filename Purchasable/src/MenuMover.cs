/*
 * Slides the bottom menu panel between open, closed and hidden anchor positions over
 * TransitionDuration. CallbackManager delivers per-frame progress and a final end call through
 * OnCallback. Show, Close and Hide set the input blockers and starting icon alphas, then call
 * StartMove. StartMove records where the move starts and ends and replaces any move in progress.
 * During a move between closed and open, Move crossfades the up arrow and the close button.
 * MoveEnd switches off the side buttons, and the whole panel when hidden. One static Color serves
 * as scratch for all alpha changes.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo;

using CallbackManagement;

public class MenuMover : RalroRoBehaviour, ICallbackReceiver
{
    public const int MID_MOVE = 0;
    public const int MID_MOVE_END = 1;

    public Vector2 OpenAnchor;
    public Vector2 ClosedAnchor;
    public Vector2 HiddenAnchor;

    public GameObject OpenInputField;
    public GameObject CloseInputField;

    public RuntimeImage UpArrow;
    public RuntimeImage UpGreenIcon;
    public RuntimeImage CloseButton;

    public GameObject OptionsButton;
    public GameObject MissionsButton;
    public GameObject AchievementsButton;
    public GameObject SocialButton;
    public GameObject MissionGreenIcon;

    public float TransitionDuration;
    private Vector2 startAnchor;
    private Vector2 destinationAnchor;

    private StateEnum State;
    private StateEnum startState;
    private StateEnum destinationState;

    private bool hasClaimable;

    /// <summary>
    /// Sets min and max to the same point, so the panel is positioned by a single anchor. The
    /// getter reads max alone for that reason.
    /// </summary>
    public Vector2 Anchor
    {
        get { return cachedRectTransform.anchorMax; }
        set 
        {
            cachedRectTransform.anchorMax = value;
            cachedRectTransform.anchorMin = value;
        }
    }

    public void Show()
    {
        if (!cachedGameObject.activeInHierarchy) { cachedGameObject.SetActive(true); }

        hasClaimable = TinyData.HasClaimableDailMission;
        MissionGreenIcon.SetActive(hasClaimable);

        CloseInputField.SetActive(true);
        OpenInputField.SetActive(false);
        
        // Move only crossfades between Closed and Opened, so coming from Hidden the icon alphas
        // are set at once. The close button becomes opaque and the up arrow transparent.
        if (State == StateEnum.Hidden) {
            colorCache.a = 1;
            CloseButton.color = colorCache;
            if (hasClaimable) { UpGreenIcon.color = colorCache; }
            colorCache.a = 0;
            UpArrow.color = colorCache;
        }

        OptionsButton.SetActive(true);
        MissionsButton.SetActive(true);
        AchievementsButton.SetActive(true);
        // The social button is shown only when UnitySocialProxySettings allows it.
        SocialButton.SetActive(UnitySocialProxySettings.Instance.Allowed);

        StartMove(OpenAnchor, StateEnum.Opened);
    }

    public void Close()
    {
        if (!cachedGameObject.activeInHierarchy) { cachedGameObject.SetActive(true); }
        hasClaimable = TinyData.HasClaimableDailMission;
        // The mission icon object is turned off here. hasClaimable still decides whether the up
        // arrow's green overlay fades in.
        MissionGreenIcon.SetActive(false);

        CloseInputField.SetActive(false);
        OpenInputField.SetActive(true);

        if (State == StateEnum.Hidden) {
            colorCache.a = 1;
            UpArrow.color = colorCache;
            if (hasClaimable) { UpGreenIcon.color = colorCache; }
            colorCache.a = 0;
            CloseButton.color = colorCache;
        }

        StartMove(ClosedAnchor, StateEnum.Closed);
    }

    public void Hide()
    {
        if (!cachedGameObject.activeInHierarchy) { cachedGameObject.SetActive(true); }

        // All three icons become fully transparent and both input fields are turned off, so a
        // hidden panel takes no clicks.
        colorCache.a = 0;
        UpArrow.color = colorCache;
        CloseButton.color = colorCache;
        UpGreenIcon.color = colorCache;

        CloseInputField.SetActive(false);
        OpenInputField.SetActive(false);

        StartMove(HiddenAnchor, StateEnum.Hidden);
    }

    /// <summary>
    /// State switches to the destination immediately. A Show or Close made mid-move therefore
    /// checks the target state, while startState keeps the old one for choosing the crossfade. The
    /// previous periodic callback is cancelled first so only one move drives the anchor.
    /// </summary>
    private void StartMove(Vector2 anchor, StateEnum state)
    {
        startAnchor = Anchor;
        destinationAnchor = anchor;
        startState = State;
        destinationState = state;

        State = state;

        MoveToken.Cancel();
        MoveToken = CallbackManager.PeriodicCallback(this, MID_MOVE, MID_MOVE_END, TransitionDuration, false);
    }

    [CBMethod]
    private void Move(float f)
    {
        // Vector2.Lerp clamps f to 0..1. For example, f = 0.25 on an Opened to Closed move gives
        // the up arrow alpha 0.25 and the close button 0.75.
        Anchor = Vector2.Lerp(startAnchor, destinationAnchor, f);

        if (destinationState == StateEnum.Closed)
        {
            if (startState == StateEnum.Opened)
            {
                colorCache.a = f;
                UpArrow.color = colorCache;
                if (hasClaimable) { UpGreenIcon.color = colorCache; }

                colorCache.a = (1 - f);
                CloseButton.color = colorCache;
            }
        }
        else if (destinationState == StateEnum.Opened)
        {
            if (startState == StateEnum.Closed)
            {
                colorCache.a = f;
                CloseButton.color = colorCache;
                
                colorCache.a = (1 - f);
                UpArrow.color = colorCache;
                if (hasClaimable) { UpGreenIcon.color = colorCache; }
            }
        }
    }

    [CBMethod]
    private void MoveEnd()
    {
        // A hidden panel is deactivated at the end of the move, which also runs OnDisable. The
        // side buttons, switched on only by Show, stay active only when the panel ends Opened.
        if (State == StateEnum.Hidden)
        {
            if (cachedGameObject.activeInHierarchy) { cachedGameObject.SetActive(false); }
            OptionsButton.SetActive(false);
            MissionsButton.SetActive(false);
            AchievementsButton.SetActive(false);
            SocialButton.SetActive(false);
        }
        else if (!cachedGameObject.activeInHierarchy) { cachedGameObject.SetActive(true); }

        if (State != StateEnum.Opened)
        {
            OptionsButton.SetActive(false);
            MissionsButton.SetActive(false);
            AchievementsButton.SetActive(false);
            SocialButton.SetActive(false);
        }
    }

    public void OnCallback(int methodID, float time)
    {
        // Any method ID other than MID_MOVE is treated as the end of the move.
        if (methodID == MID_MOVE)
        {
            Move(time);
        }
        else
        {
            MoveEnd();
        }
    }

    public JobCancellationToken MoveToken;
    public JobCancellationToken MoveEndToken;

    public void FreeTokens()
    {
        MoveToken.Cancel();
        MoveEndToken.Cancel();
    }

    /// <summary>
    /// Pending callbacks are cancelled on disable, so Move and MoveEnd never run on an inactive
    /// panel.
    /// </summary>
    public void OnDisable()
    {
        MoveToken.Cancel();
        MoveEndToken.Cancel();
    }

    enum StateEnum
    {
        Hidden,
        Closed,
        Opened
    }

    /// <summary>
    /// Static and shared by every MenuMover. Only its alpha is changed, so the icons keep a white
    /// tint.
    /// </summary>
    private static Color colorCache = Color.white;
}
