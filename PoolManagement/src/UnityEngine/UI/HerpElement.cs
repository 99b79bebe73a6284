/*
 * Animates a UI element in and out by driving a per-frame callback obtained from CallbackManager.
 * show and hide pick a frame-method id through currentAction, then either start a new token
 * (forward for show, inverse for hide) or reverse the running one and swap its finish id, so a
 * hide can interrupt a show and the reverse. OnCallback, the ICallbackReceiver entry point,
 * dispatches those ids to a scale, fall or anchor-slide step, and the finish ids run the stored
 * onFinish action. isVisible is the logical state and flips when show or hide begins; isOn is the
 * physical state, applied on show and cleared when a hide finishes.
 */
using System;
using CallbackManagement;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    public class HerpElement : RalroRoBehaviour, ICallbackReceiver
    {
        /// <summary>
        /// Handle of the running animation; replaced when a new run starts, and cancelled by
        /// forceStop, Hide and OnDisable.
        /// </summary>
        private JobCancellationToken token;
        [FormerlySerializedAs("Direction")]
        public Direction m_Direction;
        public int Layer;
        [SerializeField, HideInInspector]
        private bool m_State;
        /// <summary>
        /// Set by every write to isVisible, so RalroRoAwake does not replace a visibility already
        /// set by show, hide or percentage with State.
        /// </summary>
        private bool visibilityChanged;
        private bool m_isVisible;
        public bool MoveDirectionAnchorOnly;
        private const int DEFAULT_ACTION = -1;
        /// <summary>
        /// Offset handed to SetOffset by the slide steps; each step writes only one axis, so the
        /// other keeps whatever an earlier slide left there (0 on a fresh instance).
        /// </summary>
        private Vector2 cachedAnchor;
        private Action onShowFinishAction;
        private Action onHideFinishAction;
        public const int MID_CLOSEST = 0;
        public const int MID_ON_SHOW_FINISHED = 1;
        public const int MID_ON_HIDE_FINISHED = 2;
        public const int MID_SCALE = 3;
        public const int MID_FALL = 4;
        public const int MID_RIGHT = 5;
        public const int MID_LEFT = 6;
        public const int MID_UP = 7;
        public const int MID_DOWN = 8;
        [SerializeField]
        private HerpStateChangeActionEnum m_HerpStateChangeAction = HerpStateChangeActionEnum.Active;
        public Vector2 VisibleAnchor = new Vector2(0.5f, 0.5f);
        public Vector2 VisibleScale = Vector3.one;
        /// <summary>
        /// Cached result of currentAction; DEFAULT_ACTION (-1) means it is recomputed on the next
        /// read.
        /// </summary>
        private int m_currentAction = -1;
        /// <summary>
        /// Animations are started with a duration of 1 / Speed seconds, e.g. 5 gives 0.2 s.
        /// </summary>
        public float Speed = 5f;

        public Direction Direction
        {
            get { return m_Direction; }
            set
            {
                m_Direction = value;
                // Invalidate the cached action so the next animation recomputes it for the new
                // direction.
                m_currentAction = -1;
            }
        }

        public bool isOn
        {
            // Reads activeSelf whatever the change action is, so in Scale mode it stays true while
            // the element is scaled to zero.
            get { return gameObject.activeSelf; }
            set
            {
                // Any change action other than Active or Scale leaves the object untouched.
                if (HerpStateChangeAction == HerpStateChangeActionEnum.Active)
                {
                    gameObject.SetActive(value);
                }
                else if (HerpStateChangeAction == HerpStateChangeActionEnum.Scale)
                {
                    cachedTransform.localScale = value ? Vector3.one : Vector3.zero;
                }
            }
        }

        //改变显示和隐藏的动画
        public HerpStateChangeActionEnum HerpStateChangeAction
        {
            get { return m_HerpStateChangeAction; }
            set { m_HerpStateChangeAction = value; }
        }

        //初始时候是否显示
        public bool State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                OnValidate();
            }
        }

        public void OnValidate()
        {
        }

        /// <summary>
        /// Logical visibility, flipped when show or hide begins rather than when its animation
        /// ends; show and hide return early when it already has the requested value.
        /// </summary>
        private bool isVisible
        {
            get { return m_isVisible; }
            set
            {
                visibilityChanged = true;
                m_isVisible = value;
            }
        }

        public override void RalroRoAwake()
        {
            base.RalroRoAwake();
            // Apply the serialized starting state only when nothing has set visibility before this
            // component's awake.
            if (!visibilityChanged)
            {
                isVisible = State;
            }
        }

        public void SetNewDirection(Direction newDirection)
        {
            Direction = newDirection;
            m_currentAction = DEFAULT_ACTION;
        }

        /// <summary>
        /// Resolved once and cached; for Auto_ClosestEdge the parent Canvas position is measured at
        /// the first read and not again until Direction is set.
        /// </summary>
        private int currentAction
        {
            get
            {
                if (m_currentAction == DEFAULT_ACTION)
                {
                    switch (Direction)
                    {
                        case Direction.Scale:
                        case Direction.In:
                            m_currentAction = MID_SCALE;
                            break;
                        case Direction.Up:
                            m_currentAction = MID_UP;
                            break;
                        case Direction.Down:
                            m_currentAction = MID_DOWN;
                            break;
                        case Direction.Left:
                            m_currentAction = MID_LEFT;
                            break;
                        case Direction.Right:
                            m_currentAction = MID_RIGHT;
                            break;
                        case Direction.Auto_ClosestEdge:
                            Vector3 center=GetComponentInParent<Canvas>().transform.position;
                            Vector3 point = cachedTransform.position;
                            // The axis with the larger distance from the canvas centre wins, e.g.
                            // a point at (3, -5) relative to the centre has |-5| > |3| and lies
                            // below, giving MID_DOWN; a tie goes to the horizontal side.
                            if (Mathf.Abs(point.y - center.y) > Mathf.Abs(point.x- center.x))
                            {
                                if (point.y < center.y)
                                    m_currentAction = MID_DOWN;
                                else
                                    m_currentAction = MID_UP;
                            }
                            else if (point.x < center.x)
                                m_currentAction = MID_LEFT;
                            else
                                m_currentAction = MID_RIGHT;
                            break;
                        case Direction.Fall:
                        case Direction.Out:
                            m_currentAction = MID_FALL;
                            break;
                        default:
                            m_currentAction = MID_SCALE;
                            break;
                    }
                }
                return m_currentAction;
            }
        }

        public float Duration
        {
            get { return 1f / Speed; }
        }
        public float percentage
        {
            set
            {
                // Any value below 1 marks the element hidden, e.g. 0.5 sets isVisible false; the
                // value is then applied as one frame of the current animation.
                isVisible = value >= 1;
                OnCallback(currentAction, value);
            }
        }

        public bool isTransforming
        {
            get { return gameObject.activeInHierarchy && token.IsRunning; }
        }

        public Vector2 Anchor
        {
            get
            {
                return cachedRectTransform.anchorMax;
            }
            set
            {
                // With MoveDirectionAnchorOnly set, only the slide axis changes: Y for Up and
                // Down, X for every other direction, so the element keeps its anchor on the other
                // axis.
                if (MoveDirectionAnchorOnly)
                {
                    if (Direction == Direction.Down || Direction == Direction.Up)
                    {
                        cachedRectTransform.anchorMax = cachedRectTransform.anchorMax.SetY(value.y);
                        cachedRectTransform.anchorMin = cachedRectTransform.anchorMin.SetY(value.y);
                    }
                    else
                    {
                        cachedRectTransform.anchorMax = cachedRectTransform.anchorMax.SetX(value.x);
                        cachedRectTransform.anchorMin = cachedRectTransform.anchorMin.SetX(value.x);
                    }
                }
                else
                {
                    // Both corners take the same point, so the element sits on a single anchor
                    // point and its size comes from sizeDelta.
                    cachedRectTransform.anchorMax = value;
                    cachedRectTransform.anchorMin = value;
                }
            }
        }

        public void SetOffset(Vector2 offset)
        {
            // Anchors are in parent-relative units, so an offset of (1, 0) on the default
            // VisibleAnchor (0.5, 0.5) gives (1.5, 0.5), one parent width to the right.
            Anchor = VisibleAnchor + offset;
        }

        public Coroutine showCoroutine()
        {
            // Activate first, since Unity cannot start a coroutine on an inactive GameObject.
            gameObject.SetActive(true);
            return StartCoroutine(showEnumerator());
        }

        private System.Collections.IEnumerator showEnumerator()
        {
            bool finished = false;
            // The coroutine ends when the show finishes, or at once if show would return early
            // because it is disabled or already visible.
            if (!enabled || isVisible)
                yield break;
            show(() => finished = true);
            while (!finished)
                yield return null;
        }

        public virtual void show(Action onFinish)
        {
            if (!enabled)
                return;
            if (isVisible)
                return;
            isVisible = true;
            onShowFinishAction = onFinish;
            isOn = true;
            // Interrupting a running hide: reverse that token and switch its finish id to
            // show-finished instead of starting a second animation.
            if (token.IsRunning)
            {
                token.SetDelay(1f/Speed);
                token.Reverse();
                token.SetMethodIDs(currentAction, MID_ON_SHOW_FINISHED);
            }
            else
            {
                // Forward run with frame method currentAction and finish id MID_ON_SHOW_FINISHED
                // over 1 / Speed seconds.
                token =CallbackManager.PeriodicCallback(this, currentAction, MID_ON_SHOW_FINISHED, 1f/Speed);
            }
            // OnShow and OnHide run when the change begins, not when its animation finishes.
            OnShow();
        }

        public virtual void hide(Action onFinish)
        {
            if (!enabled)
                return;
            if (!isVisible)
                return;
            isVisible = false;
            onHideFinishAction = onFinish;
            // When inactive in the hierarchy no animation is started; the finish handler runs at
            // once, calling onFinish and then applying isOn = false.
            if (gameObject.activeInHierarchy)
            {
                if (token.IsRunning)
                {
                    token.SetDelay(1f/Speed);
                    token.Reverse();
                    token.SetMethodIDs(currentAction, MID_ON_HIDE_FINISHED);
                }
                else
                {
                    // Inverse counterpart of the show run, ending with MID_ON_HIDE_FINISHED.
                    token = CallbackManager.PeriodicCallbackInverse(this, currentAction, MID_ON_HIDE_FINISHED, 1f / Speed);
                }
            }
            else
            {
                OnHideFinished();
            }
            OnHide();
        }
        public void forceStop()
        {
            token.Cancel();
        }
        public void forceShow()
        {
            forceStop();
            // Setting percentage to 1 marks the element visible and applies the last frame of the
            // current animation; the cancelled token is then set to the same point.
            percentage = 1;
            token.SetPercentage(1);
            OnShow();
        }
        public void forceHide()
        {
            forceStop();
            // Mirror of forceShow: percentage 0 marks the element hidden and applies the first
            // frame.
            percentage = 0;
            token.SetPercentage(0);
            OnHide();
        }
        public virtual void show()
        {
            if (!enabled)
                return;
            if (isVisible)
                return;
            isVisible = true;
            isOn = true;
            if (token.IsRunning)
            {
                token.SetDelay(1f / Speed);
                token.Reverse();
                token.SetMethodIDs(currentAction, MID_ON_SHOW_FINISHED);
            }
            else
            {
                token = CallbackManager.PeriodicCallback(this, currentAction, MID_ON_SHOW_FINISHED, 1f / Speed);
            }
            OnShow();
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        public virtual void hide()
        {
            if (!enabled)
                return;
            if (!isVisible)
                return;
            isVisible = false;
            // Clear any callback left by an earlier hide(Action) so it does not run when this hide
            // finishes.
            onHideFinishAction = null;
            if (gameObject.activeInHierarchy)
            {
                if (token.IsRunning)
                {
                    token.SetDelay(1f / Speed);
                    token.Reverse();
                    token.SetMethodIDs(currentAction, MID_ON_HIDE_FINISHED);
                }
                else
                {
                    token = CallbackManager.PeriodicCallbackInverse(this, currentAction, MID_ON_HIDE_FINISHED, 1f / Speed);
                }
            }
            else
            {
                // No animation is started on an inactive object, so only the physical state is
                // cleared; unlike hide(Action) no finish handler is called.
                isOn = false;
            }
            OnHide();
        }

        protected virtual void OnDisable()
        {
            // Cancel the running animation whenever the component is disabled.
            token.Cancel();
        }

        private void closest(float perc)
        {
            Vector3 center = GetComponentInParent<Canvas>().transform.position;
            Vector3 point = cachedTransform.position;
            if (Mathf.Abs(point.y - center.y) > Mathf.Abs(point.x - center.x))
            {
                if (point.y < center.y)
                    m_currentAction = MID_DOWN;
                else
                    m_currentAction = MID_UP;
            }
            else if (point.x < center.x)
                m_currentAction = MID_LEFT;
            else
                m_currentAction = MID_RIGHT;
        }

        private void OnShowFinished()
        {
            if (onShowFinishAction != null)
                onShowFinishAction();
        }

        private void OnHideFinished()
        {
            if (onHideFinishAction != null)
                onHideFinishAction();
            // isOn is cleared after the callback, so onFinish still sees the element in its shown
            // physical state.
            isOn = false;
        }

        private void scale(float perc)
        {
            // Scale from zero toward VisibleScale by the Herp value computed with endpoints 0 and
            // 1 and factor 0.2.
            float berp = MathfHelper.Herp(0, 1, perc, 0.2f);
            cachedTransform.localScale = Vector3.zero.Lerp(VisibleScale, berp);
        }

        private void fall(float perc)
        {
            // Uniform scale taken straight from Herp with endpoints 10 and 1.
            float berp = MathfHelper.Herp(10, 1, perc, 0.2f);
            cachedTransform.localScale = new Vector3(berp, berp, berp);
        }

        private void right(float perc)
        {
            // Horizontal offset from Herp with endpoints 1 and 0; left, up and down differ only in
            // sign and axis.
            cachedAnchor.x = MathfHelper.Herp(1, 0, perc, 0.2f);
            SetOffset(cachedAnchor);
        }

        private void left(float perc)
        {
            cachedAnchor.x = MathfHelper.Herp(-1, 0, perc, 0.2f);
            SetOffset(cachedAnchor);
        }

        private void up(float perc)
        {
            cachedAnchor.y = MathfHelper.Herp(1, 0, perc, 0.2f);
            SetOffset(cachedAnchor);
        }

        private void down(float perc)
        {
            cachedAnchor.y = MathfHelper.Herp(-1, 0, perc, 0.2f);
            SetOffset(cachedAnchor);
        }

        public void Hide()
        {
            // Immediate hide: no animation, no OnHide and no finish callback; the object is simply
            // deactivated.
            token.Cancel();
            isVisible = false;
            gameObject.SetActive(false);
        }

        public virtual void OnCallback(int methodID, float time)
        {
            // Dispatch for the ids handed to CallbackManager; ids outside 0 to 8 are ignored.
            switch (methodID)
            {
                case MID_CLOSEST:
                    closest(time);
                    break;
                case MID_ON_SHOW_FINISHED:
                    OnShowFinished();
                    break;
                case MID_ON_HIDE_FINISHED:
                    OnHideFinished();
                    break;
                case MID_SCALE:
                    scale(time);
                    break;
                case MID_FALL:
                    fall(time);
                    break;
                case MID_RIGHT:
                    right(time);
                    break;
                case MID_LEFT:
                    left(time);
                    break;
                case MID_UP:
                    up(time);
                    break;
                case MID_DOWN:
                    down(time);
                    break;
            }
        }
    }
}
