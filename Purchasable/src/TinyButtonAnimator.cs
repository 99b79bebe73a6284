/*
 * Adds press feedback to a UI element: a click sound on pointer down and a selection pulse. The
 * pulse scales this transform, or ReferenceTransform, plus any AdditionalTranforms, between their
 * Awake scale and 1.05 times that. Selecting starts popState; deselecting, enabling, or losing
 * canvas-group interaction starts normalState. DoStateTransition stops the running coroutine
 * first, so only one coroutine drives m_Scale at a time. UIGrayscaleImage swaps in a grayscale
 * material and sets its alpha from the product of the canvas-group alphas above it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

using System.Collections;
using RalroRo;

public class TinyButtonAnimator : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    #region Static

    /// <summary>
    /// Full-selection scale relative to the Awake scale; a localScale of (2,2,2) targets
    /// (2.1,2.1,2.1).
    /// </summary>
    private const float SCALE_FACTOR = 1.05f;

    /// <summary>
    /// Kept so PlayClick can tell whether the previous click sound is still playing.
    /// </summary>
    private AudioSourceComp m_currentAudion;

    #endregion

    #region Static methods

    #endregion

    #region Properties

    /// <summary>
    /// GetComponent runs only once. A missing Button is remembered too, so a Button added later is
    /// not seen.
    /// </summary>
    private Button cachedButton
    {
        get
        {
            if (!isButtonCached)
            {
                isButtonCached = true;
                m_cachedButton = GetComponent<Button>();
            }

            return m_cachedButton;
        }
    }

    #endregion

    #region Engine methods

    /// <summary>
    /// Tracks whether parent canvas groups allow interaction; losing it shrinks the element back to
    /// its rest scale.
    /// </summary>
    protected override void OnCanvasGroupChanged()
    {
        var shouldBeEnabled = transform.IsCanvasGroupInteractable();
        if (shouldBeEnabled != m_GroupsAllowInteraction)
        {
            m_GroupsAllowInteraction = shouldBeEnabled;

            if (!m_GroupsAllowInteraction)
            {
                DoStateTransition(normalState());
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // When ReferenceTransform is set, it is scaled instead of this transform.
        if (ReferenceTransform != null)
        {
            cachedTransform = ReferenceTransform;
        }
        else
        {
            cachedTransform = this.transform;
        }

        // Scales captured here serve as the rest and target sizes for the life of the component.
        originalScale = cachedTransform.localScale;

        targetSize = cachedTransform.localScale * SCALE_FACTOR;

        if (AdditionalTranforms != null)
        {
            Entries = new List<Entry>();
            for (int i = 0; i < AdditionalTranforms.Length; i++)
            {
                Entries.Add(new Entry
                {
                    Transform = AdditionalTranforms[i],
                    OriginalScale = AdditionalTranforms[i].localScale,
                    TargetScale = AdditionalTranforms[i].localScale * SCALE_FACTOR
                });
            }
        }
    }

    #endregion

    #region Event methods

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Without a Button the interactable check is skipped, so non-button elements still play
        // the click.
        if (!m_GroupsAllowInteraction || ((cachedButton) && cachedButton.interactable == false))
        {
            return;
        }

        // Plays only for pointer-downs that the event system still treats as click candidates.
        if (eventData.eligibleForClick)
            PlayClick();
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (!m_GroupsAllowInteraction || ((cachedButton) && cachedButton.interactable == false))
        {
            return;
        }

        // Clearing the selected object makes the event system deselect it, which runs its
        // OnDeselect and shrinks it before ButtonGroup.SetActiveLast is called.
        SharedEventSystem.Instance.current.SetSelectedGameObject(null);
        ButtonGroup.SetActiveLast();
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (!m_GroupsAllowInteraction || ((cachedButton) && cachedButton.interactable == false))
        {
            return;
        }

        DoStateTransition(popState());

        // Tells the nearest parent ButtonGroup, if there is one, which object is now selected.
        if (GetComponentInParent<ButtonGroup>())
            GetComponentInParent<ButtonGroup>().Select(this.gameObject);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        // Checks only the canvas-group flag, so a button made non-interactable while selected
        // still shrinks back.
        if (!m_GroupsAllowInteraction)
        {
            return;
        }

        DoStateTransition(normalState());
    }

    #endregion

    #region Helper methods

    private void PlayClick()
    {
        // Starts a new sound only when this button's previous one has stopped, so rapid taps do
        // not stack clicks.
        if (m_currentAudion == null || !m_currentAudion.isPlaying)
        {
            m_currentAudion = AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_button_button_click_wav.Play();
        }
    }

    #endregion

    #region Data

    /// <summary>
    /// When true, DoStateTransition ignores every request and the scale stays where it is.
    /// </summary>
    public bool ScaleOff;

    private IEnumerator selectedTransition;

    private bool m_GroupsAllowInteraction = true;


    private Vector3 originalScale;

    private Vector3 targetSize;

    private Vector3 currentScale;

    /// <summary>
    /// Interpolation factor: 0 is the Awake scale and 1 the enlarged scale. popState later swings
    /// it between 0.8 and 1.2.
    /// </summary>
    private float m_Scale;

    private Transform cachedTransform;

    public Transform ReferenceTransform;

    private bool isButtonCached = false;

    private Button m_cachedButton;

    public Transform[] AdditionalTranforms;

    /// <summary>
    /// Built in Awake only when AdditionalTranforms is set; SetScale skips it while null.
    /// </summary>
    private List<Entry> Entries;

    /// <summary>
    /// For each extra transform, the rest and enlarged scales recorded in Awake.
    /// </summary>
    public class Entry
    {
        public Transform Transform;
        public Vector3 OriginalScale;
        public Vector3 TargetScale;
    }

    #endregion

    #region Transitions

    protected void DoStateTransition(IEnumerator enumeratorState)
    {
        if (ScaleOff) return;

        // Coroutines cannot start on inactive objects, so requests made while hidden are dropped
        // and OnEnable issues a fresh one.
        if (this.gameObject.activeInHierarchy)
        {
            // The previous transition is stopped first; otherwise it and the new one would both
            // write m_Scale.
            if (selectedTransition != null)
                StopCoroutine(selectedTransition);

            selectedTransition = enumeratorState;
            StartCoroutine(selectedTransition);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (SharedEventSystem.Instance.current && SharedEventSystem.Instance.current.currentSelectedGameObject == this.gameObject)
        {
            // reselect the game object to ensure that the normal state is saved and resume the correct state.
            SharedEventSystem.Instance.current.SetSelectedGameObject(null);
            SharedEventSystem.Instance.current.SetSelectedGameObject(this.gameObject);

            DoStateTransition(popState());
        }
        else
        {
            // Not the selected object, so the element eases back toward its rest scale from
            // wherever m_Scale currently stands.
            DoStateTransition(normalState());
        }
    }

    private IEnumerator normalState()
    {
        while (m_Scale > 0)
        {
            // Each frame removes up to 0.2 of the range using unscaled time, so the animation also
            // runs while Time.timeScale is 0. At 60 fps the step is about 0.167, so shrinking from
            // 1 takes six frames.
            m_Scale -= Mathf.Min(0.2f, Time.unscaledDeltaTime * 10);
            SetScale(m_Scale);
            yield return null;
        }

        // Snaps to exactly 0 because the last step can overshoot below it.
        m_Scale = 0;
        currentScale = originalScale;
        SetScale(m_Scale);
    }

    private void SetScale(float time)
    {
        // Reads the field m_Scale. currentScale is reused for each extra entry and ends holding
        // the last entry's value.
        currentScale = Vector3Extension.Lerp(originalScale, targetSize, m_Scale);

        if (cachedTransform != null)
        {
            cachedTransform.localScale = currentScale;
        }

        if (Entries != null)
        {
            for (int i = 0; i < Entries.Count; i++)
            {
                currentScale = Vector3Extension.Lerp(Entries[i].OriginalScale, Entries[i].TargetScale, m_Scale);
                Entries[i].Transform.localScale = currentScale;
            }
        }
    }

    private IEnumerator popState()
    {
        while (m_Scale < 1.0f)
        {
            // Mirrors normalState's step upward. Once full size is reached, the method falls
            // through to the pulse.
            m_Scale += Mathf.Min(0.2f, Time.unscaledDeltaTime * 10);
            SetScale(m_Scale);
            yield return null;
        }

        m_Scale = 1.0f;
        SetScale(m_Scale);

        float startTime = Time.realtimeSinceStartup;
        while (true)
        {
            // Swings m_Scale between 0.8 and 1.2 on real time, with a period of about 0.63 s
            // (2π/10). The loop never ends; only the next DoStateTransition stops it.
            m_Scale = 1.0f + Mathf.Sin((Time.realtimeSinceStartup - startTime) * 10) * 0.2f;
            SetScale(m_Scale);
            yield return null;
        }
    }

    #endregion
}

#region UIGrayscaleImage Class

/// <summary>
/// Image that can switch to the grayscale material while keeping its canvas-group fade.
/// </summary>
public class UIGrayscaleImage : UnityEngine.UI.Image
{
    private bool isGray;

    public bool IsGray
    {
        get
        {
            return isGray;
        }
        set
        {
            isGray = value;

            // Null returns the Image to its default material.
            material = value ? ScriptableObjectBase<Images>.Instance.GrayscaleMaterial : null;

            // Applies the current canvas-group alpha right away instead of waiting for the next
            // canvas-group change.
            if (IsGray)
            {
                OnCanvasGroupChanged();
            }
        }
    }

    protected override void OnCanvasGroupChanged()
    {        
        base.OnCanvasGroupChanged();

        float alpha = 1;
        Transform t = transform;
        var list = RalroRo.Helpers.ListPool<Component>.Get();
        // Walks up the hierarchy multiplying every CanvasGroup alpha. A level with
        // ignoreParentGroups is still included, and then the walk stops. For example, 0.5 on the
        // parent and 0.8 on the grandparent give 0.4.
        while (t != null)
        {
            t.GetComponents(typeof(CanvasGroup), list);
            bool ignoreParentGroups = false;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                alpha *= ((CanvasGroup)list[i]).alpha;
                if (((CanvasGroup)list[i]).ignoreParentGroups)
                {
                    ignoreParentGroups = true;
                }
            }
            if (ignoreParentGroups)
                break;

            t = t.parent;
        }
        RalroRo.Helpers.ListPool<Component>.Release(list);

        // Only a material named GrayscaleMaterial receives the alpha. With IsGray off or another
        // material, nothing is written.
        if (isGray && material.name == "GrayscaleMaterial")
        {
            // The source image is the CanvasGroup applied! 
            // We base our calculation on that.
            material.color = material.color.SetAlpha(Mathf.Clamp01(alpha));
        }
    }
}
#endregion
