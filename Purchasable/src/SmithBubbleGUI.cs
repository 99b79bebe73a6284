/*
 * A singleton speech bubble that shows either a tutorial message through Draw or a cycle of random
 * smith lines. SayRandom shows a random line and schedules a hide after ShowDuration; Hide hides
 * the bubble and schedules the next line after HideDuration; OnCallback routes both ids back into
 * these two methods. StartSayRandom and StopSayRandom set canDraw and start or cancel the cycle,
 * and each token is cancelled before it is replaced, so at most one call of each kind stays
 * pending.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using CallbackManagement;

public class SmithBubbleGUI : BaseSingleton<SmithBubbleGUI>, CallbackManagement.ICallbackReceiver, IMessageDrawer
{
    /// <summary>
    /// Method ids passed to the callback manager and matched in OnCallback.
    /// </summary>
    public const int MID_SAY_RANDOM = 0;
    public const int MID_HIDE = 1;

    public GameObject AdditionalImageObject;
    public RuntimeImage AdditionalImage;
    public GameObject Fill;
    public Text MessageText;
    public HerpElement Herp;
    public float ShowDuration;
    public float HideDuration;

    /// <summary>
    /// Set by StartSayRandom and cleared by StopSayRandom; OnDisable reads it to decide whether to
    /// schedule the next line.
    /// </summary>
    private bool canDraw;

    public JobCancellationToken SayRandomToken;
    public JobCancellationToken HideToken;

    public void Draw(TutorialElement element)
    {
        // Cancelling pending callbacks first keeps the random cycle from replacing or hiding the
        // tutorial message.
        FreeTokens();

        var message = Tutorials.GetCachedInfo(element.MessageID).Messages[element.MessageIndex];

        // The extra image and its Fill show only when the bundle object exists and has a non-empty
        // GUID.
        if (message.AdditionalImageBundleObject != null &&
            !string.IsNullOrEmpty(message.AdditionalImageBundleObject.GUID))
        {
            AdditionalImage.textureObj = message.AdditionalImageBundleObject;
            Fill.gameObject.SetActive(true);
            AdditionalImageObject.gameObject.SetActive(true);
        }
        else
        {
            Fill.gameObject.SetActive(false);
            AdditionalImageObject.gameObject.SetActive(false);
        }

        MessageText.text = message.Text.Value;
        Herp.show();
    }

    [CBMethodAttribute]
    public void SayRandom()
    {
        if (Herp == null)
        {
            return;
        }

        Herp.forceHide();

        // Random lines never show the extra image, which Draw may have left visible.
        Fill.gameObject.SetActive(false);
        AdditionalImageObject.gameObject.SetActive(false);
        MessageText.text = LanguageManager.GetPattern("smith_message").Random();

        Herp.show();

        HideToken.Cancel();
        HideToken = CallbackManager.DelayedCallback(this, MID_HIDE, ShowDuration);
    }

    [CBMethodAttribute]
    public void Hide()
    {
        if (Herp == null)
        {
            return;
        }

        Herp.hide();

        SayRandomToken.Cancel();
        SayRandomToken = CallbackManager.DelayedCallback(this, MID_SAY_RANDOM, HideDuration);
    }

    public void Close()
    {
        Herp.hide();
    }

    void OnDisable()
    {
        FreeTokens();

        if (canDraw)
        {
            // After cancelling, a new random line is scheduled while the cycle is on, using
            // HideDuration as the delay.
            SayRandomToken = CallbackManager.DelayedCallback(this, MID_SAY_RANDOM, HideDuration);
        }
    }

    void OnDestroy()
    {
        FreeTokens();
    }

    public static void StartSayRandom()
    {
        if (HasInstance)
        {
            Instance.canDraw = true;
            Instance.SayRandom();
        }
    }

    public static void StopSayRandom()
    {
        if (HasInstance)
        {
            Instance.canDraw = false;
            Instance.FreeTokens();
        }
    }

    public void OnCallback(int methodID, float time)
    {
        if (methodID == MID_SAY_RANDOM)
        {
            SayRandom();
        }
        else
        {
            // Any id other than MID_SAY_RANDOM, including MID_HIDE, leads to Hide.
            Hide();
        }
    }

    public void FreeTokens()
    {
        SayRandomToken.Cancel();
        HideToken.Cancel();
    }
}
