/*
 * A production-queue slot button on the smith screen. SmithGUI assigns its image, quantity and
 * OnClickCallback, and for the first slot calls StartCountDown, whose coroutine fills the progress
 * bar and calls the progress and finish actions it was given. Pressing the button clicks once,
 * then keeps clicking through an accelerating coroutine until release, and each click stops the
 * countdown before running the callback.
 */
using RalroRo.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SmithProductionItemGUI : Button
{
    public RuntimeImage ItemImage, ProgressBarImage;
    public Text QuantityText;
    public GameObject[] Children;
    public int ArrowType; 
    public Action OnClickCallback;
    private IEnumerator CountDownEnumerator;
    private SpecialArrow currentJob;
    private Action onProgress;
    private Action onFinish;
    private IEnumerator ReclickEnumeratorCache;

    /// <summary>
    /// Interactivity follows the parent canvas groups; OnEnable rechecks it.
    /// </summary>
    protected override void OnCanvasGroupChanged()
    {
        enabled = transform.IsCanvasGroupInteractable();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnCanvasGroupChanged();
    }

    /// <summary>
    /// Callbacks are stored even during production tutorials, but no coroutine starts there, so the
    /// bar does not move.
    /// </summary>
    public void StartCountDown(SpecialArrow job, Action progress, Action finish)
    {
        if (CountDownEnumerator != null) StopCoroutine(CountDownEnumerator);
        currentJob = job;
        onFinish = finish;
        onProgress = progress;

        if(TutorialManager.Tutorial_Smith_Produce || TutorialManager.Tutorial_Bow_Produce)
        {
            return;
        }

        StartCoroutine(CountDownEnumerator = CountDown());
    }

    private IEnumerator CountDown()
    {
        long startTick = currentJob.StartTick;
        long endTick = currentJob.EndTick;
        long currentTick = DateTime.UtcNow.Ticks;

        while (currentTick < endTick)
        {
            // Fill is elapsed time over total time: start 0, end 100 and now 25 give 1 - 75/100 =
            // 0.75. EndTick is reread each frame, so a moved end time is picked up.
            ProgressBarImage.fillAmount = 1 - (endTick - currentTick) / (float)(endTick - startTick);
            onProgress();
            currentTick = DateTime.UtcNow.Ticks;
            endTick = currentJob.EndTick;
            yield return null;
        }

        // While a production tutorial runs with a single job queued, finishing is held back.
        while (TinyData.Instance.SmithJobs.Count == 1 && (TutorialManager.Tutorial_Smith_Produce || TutorialManager.Tutorial_Bow_Produce))
        {
            yield return null;
        }

        onFinish();
    }

    public void SetActiveChildren(bool active)
    {
        for (int i = 0, ni = Children.Length; i < ni; i++)
        {
            Children[i].SetActive(active);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        Click();
        if (gameObject.activeInHierarchy)
        {
            if (ReclickEnumeratorCache != null) StopCoroutine(ReclickEnumeratorCache);
            // The delays match SmithGUI's PeriodicStartDelay, PeriodicEndDelay and
            // PeriodicDecrease; any earlier repeat is stopped so only one runs.
            StartCoroutine(ReclickEnumeratorCache = EnumeratorExtension.PeriodicAcceleratingEnumerator(0.2f, 0.01f, 0.01f, Click));
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        StopCoroutine(ReclickEnumeratorCache);
        ReclickEnumeratorCache = null;
    }

    public void Click()
    {
        // The countdown stops first because the callback redraws the queue, and SmithGUI then
        // restarts it on slot 0 with the updated first job.
        if (CountDownEnumerator != null)
        {
            StopCoroutine(CountDownEnumerator);
        }

        if(OnClickCallback != null)
        {
            OnClickCallback();
        }
    }
}
