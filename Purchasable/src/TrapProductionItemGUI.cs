/*
 * A queue slot that shows one job's progress and forwards clicks to its parent TrapGUI as method
 * IDs. StartCountDown runs a per-frame coroutine that fills the bar and reports the progress ID
 * until the job ends, then reports the finish ID. Holding the pointer repeats Click through an
 * accelerating coroutine until release. Each click first stops the countdown.
 */
using RalroRo;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrapProductionItemGUI : UIBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public RuntimeImage ItemImage;

    public RuntimeImage ProgressBarImage;

    public Text QuantityText;

    [HierarchyResolve(SearchType = HierarchySerachTypeEnum.ParentType)]
    public TrapGUI Traps;

    [NonSerialized]
    public int OnClickCallback = -1;

    private int onProgress = -1;

    private int onFinish = -1;

    private IEnumerator CountDownEnumerator;

    private TrapJob currentJob;

    private IEnumerator ReclickEnumeratorCache;

    public static int ReferenceFrameCount;

    protected override void OnCanvasGroupChanged()
    {
        base.enabled = this.transform.IsCanvasGroupInteractable();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this.OnCanvasGroupChanged();
    }

    public void StartCountDown(TrapJob job, int progress, int finish)
    {
        if (this.CountDownEnumerator != null)
        {
            // Stopping the previous countdown keeps a single coroutine reporting for this slot.
            this.StopCoroutine(this.CountDownEnumerator);
        }
        this.currentJob = job;
        this.onFinish = finish;
        this.onProgress = progress;
        this.StartCoroutine(this.CountDownEnumerator = this.CountDown());
    }

    private IEnumerator CountDown()
    {
        long startTick = this.currentJob.StartTick;
        long endTick = this.currentJob.EndTick;
        long currentTick = DateTime.UtcNow.Ticks;
        while (currentTick < endTick)
        {
            // The fill is the elapsed share: with start 0, end 100 and now 25, it is 1 - 75/100 =
            // 0.25.
            ProgressBarImage.fillAmount = 1f - (endTick - currentTick) / (float)(endTick - startTick);
            Traps.OnCallback(onProgress, 0f);
            currentTick = DateTime.UtcNow.Ticks;
            // The end is reread every frame, so a job whose EndTick changes finishes on the new
            // time.
            endTick = currentJob.EndTick;
            yield return null;
        }
        Traps.OnCallback(onFinish, 0f);
        yield break;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The press frame lets TrapGUI show the store-full notice once per press.
        TrapProductionItemGUI.ReferenceFrameCount = Time.frameCount;
        this.Click();
        // Coroutines cannot start on an inactive object, and the click may have hidden this slot.
        if (base.gameObject.activeInHierarchy)
        {
            if (this.ReclickEnumeratorCache != null)
            {
                this.StopCoroutine(this.ReclickEnumeratorCache);
            }
            this.StartCoroutine(this.ReclickEnumeratorCache = EnumeratorExtension.PeriodicAcceleratingEnumerator(0.2f, 0.01f, 0.01f, new Action(this.Click)));
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (this.ReclickEnumeratorCache != null)
        {
            this.StopCoroutine(this.ReclickEnumeratorCache);
        }
        this.ReclickEnumeratorCache = null;
    }

    public void Click()
    {
        if (this.CountDownEnumerator != null)
        {
            this.StopCoroutine(this.CountDownEnumerator);
        }
        this.Traps.OnCallback(this.OnClickCallback, 0f);
    }
}
