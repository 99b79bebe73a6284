/*
 * A Button for one arrow in the smith view. Setup shows either an unlocked arrow, with its price,
 * remaining quantity and a click action that queues that arrow type at the smith, or a grayscale
 * locked view with its level requirement. A press clicks once at once and then starts an
 * accelerating repeat coroutine that calls Click until pointer up, a canvas group change or
 * re-enable stops it. Click also enforces tutorial limits: at 5 smith jobs in the bow tutorial or
 * 10 in the smith tutorial it stops repeating, blocks further repeats until the next Setup,
 * completes the tutorial step and sends itself a pointer up. The first click on an unseen unlocked
 * arrow marks it seen, refreshes the green icon and saves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SmithArrowItemGUI : Button, IPointerUpHandler, IEditorSetup
{
    public RuntimeImage ItemImage;
    public Text QuantityText;
    public Text PriceText;

    /// <summary>
    /// Set only for unlocked arrows; a locked Setup leaves the previous value.
    /// </summary>
    public int InternalType;
    public System.Action OnClickCallback;

    public RuntimeImage QuantityBackground;

    public GameObject QuantityPanel;
    public GameObject PricePanel;
    public GameObject InfoPanel;
    public GameObject LockPanel;
    public Text LockText;

    public GameObject GreenIcon;

    /// <summary>
    /// Handle of the running repeat coroutine, or null when none runs.
    /// </summary>
    Coroutine ReclickCoroutineCache;
    SpecialArrow currentArrow;

    /// <summary>
    /// Set by the tutorial limits and cleared by Setup; while set, a press still clicks once but
    /// does not repeat.
    /// </summary>
    bool ForceDisableEnumerator;

    /// <summary>
    /// Static, so it holds the frame of the latest press on any instance.
    /// </summary>
    static public int ReferenceFrameCount;

    protected override void OnCanvasGroupChanged()
    {
        // The button stays enabled only while its canvas group allows interaction, and any repeat
        // in progress is stopped on each change.
        enabled = transform.IsCanvasGroupInteractable();
        SafeStopCoroutine();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnCanvasGroupChanged();
    }

    void SafeStopCoroutine()
    {
        if (ReclickCoroutineCache != null)
        {
            StopCoroutine(ReclickCoroutineCache);
        }
        ReclickCoroutineCache = null;
    }

    public void Setup(SpecialArrow arrow)
    {
        ForceDisableEnumerator = false;
        currentArrow = arrow;

        // InternalType indexes the arrow database directly, so it has to be a valid index into
        // Arrows.
        ArrowData arrowData = Loader<ArrowDatabase>.Instance.Arrows[arrow.InternalType];

        ItemImage.textureObj = arrowData.Image;

        if (arrow.IsEnabled)
        {
            InternalType = arrow.InternalType;
            SetActiveChildren(true);
            PriceText.text = arrowData.PriceInt.ToStringFast();
            ItemImage.material = null;
            OnClickCallback = () => RalroRoSingleton<SmithGUI>.Instance.TryAddToQueue(arrow.InternalType);
            // The shield color index is 1 when arrows remain after equipping and 0 otherwise; for
            // example 3 remaining picks ShieldColor[1], 0 picks ShieldColor[0].
            QuantityBackground.color = ScriptableObjectBase<Images>.Instance.ShieldColor[arrow.RemainingQuantityAfterEquip > 0 ? 1 : 0];
            QuantityText.text = arrow.RemainingQuantityAfterEquip.ToStringFast();
        }
        else
        {
            ItemImage.material = ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;
            SetActiveChildren(false);
            // With no callback, Click on a locked arrow queues nothing.
            OnClickCallback = null;

            LockText.text = arrowData.LevelRequirementString;
        }

        Refresh();
    }

    public void Refresh()
    {
        // The green icon marks unlocked arrows that have not been seen yet.
        GreenIcon.SetActive(currentArrow.IsEnabled && !currentArrow.Seen);
    }

    public void SetActiveChildren(bool active)
    {
        QuantityPanel.SetActive(active);
        PricePanel.SetActive(active);
        LockPanel.SetActive(!active);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        ReferenceFrameCount = Time.frameCount;       
        Click();

        SafeStopCoroutine();
        if (!ForceDisableEnumerator)
        {
            // The previous coroutine was stopped just above, so only one repeat runs per button.
            ReclickCoroutineCache = StartCoroutine(EnumeratorExtension.PeriodicAcceleratingEnumerator(0.2f, 0.01f, 0.01f, Click));
        }           
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        SafeStopCoroutine();
        ReclickCoroutineCache = null;
    }

    void Click()
    {
        if (OnClickCallback != null)
        {
            OnClickCallback();
        }

        if (TutorialManager.Tutorial_Bow_Produce)
        {
            // The check runs after the callback, so the count includes any job that click added;
            // at exactly 5 both blocks run, and at 6 or more only the second stops repeating.
            if (TinyData.Instance.SmithJobs.Count == 5)
            {
                SafeStopCoroutine();
                ForceDisableEnumerator = true;
                TutorialManager.CompleteCurrentElement();

                var pedata = new PointerEventData(RalroRoSingleton<SharedEventSystem>.Instance.current);
                // Executing the pointer-up handler on this object reaches OnPointerUp, ending the
                // press as if the finger were lifted.
                ExecuteEvents.Execute(gameObject, pedata, ExecuteEvents.pointerUpHandler);
            }
            if (TinyData.Instance.SmithJobs.Count >= 5)
            {
                SafeStopCoroutine();
                ForceDisableEnumerator = true;
            }
        }

        if (TutorialManager.Tutorial_Smith_Produce)
        {
            // Same pattern as the bow tutorial, with a limit of 10 jobs.
            if (TinyData.Instance.SmithJobs.Count == 10)
            {
                SafeStopCoroutine();
                ForceDisableEnumerator = true;
                TutorialManager.CompleteCurrentElement();
                
                var pedata = new PointerEventData(RalroRoSingleton<SharedEventSystem>.Instance.current);
                ExecuteEvents.Execute(gameObject, pedata, ExecuteEvents.pointerUpHandler);
            }
            if (TinyData.Instance.SmithJobs.Count >= 10)
            {
                SafeStopCoroutine();
                ForceDisableEnumerator = true;
            }
        }

        if (currentArrow.IsEnabled)
        {
            if (!currentArrow.Seen)
            {
                currentArrow.Seen = true;
                Refresh();
                // Saving happens only on the first click that flips Seen, not on every repeat.
                TinyData.Save(false);
            }
        }
    }

    public void EditorSetup()
    {
        // Includes inactive children; the first two are matched by exact name, the green icon by a
        // name containing "BottomGreen".
        LockText = GetComponentsInChildren<Transform>(true).Find(p => p.name == "LockText").GetComponent<Text>();
        QuantityBackground  = GetComponentsInChildren<Transform>(true).Find(p => p.name == "QuantityBackground").GetComponent<RuntimeImage>();

        GreenIcon = GetComponentsInChildren<Transform>(true).Find(p => p.name.Contains("BottomGreen")).gameObject;
    }
}
