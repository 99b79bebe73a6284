/*
 * Shows one message or a sequence of messages over a dimmed background. Show stores the array,
 * resets the index to 0, wires InputButton to Hide and starts FadeUp. FadeUp darkens the screen,
 * can slow time to zero, fills the images and text, and opens the herps. Hide either runs
 * FadeDown, which reverses all of that and restores the alpha, or, in TutorialMode, only closes
 * input and raises OnMessageChanged. AdvanceMessage steps through the same array, so Show must run
 * before any member that reads currentMessage.
 */
using System.Collections;
using RalroRo.Attributes;
using RalroRo.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Oyuncuya bilgi ifadeleri gösterir. Kullanıcının işe odaklanması için etrafı karartır.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/MessageGUI")]
public class MessageGUI : FadeableGUI<MessageGUI>
{
    // Konuşan karakterin ve düşmanın görselleri.
    public RuntimeImage ManImage, EnemyImage;
    // İfadelerin kutusu.
    public HerpElement EnemyHerp, MessageHerp;
    // İfadenin ta kendisi.
    public Text Description;
    // Ek resmin çerçevesi.
    public RectTransform AdditionalImageFrameTransform;
    public GameObject AdditionalImageFrame;
	// Herp script kısmı.
	public HerpElement AdditionalImageHerp;
	// Ek resmin kendisi.
	public RuntimeImage AdditionalImage;
    
    // Mesajın ekrandan gelip gitme süreleri.
    public float DarknessDuration, ImageScaleDuration, DescriptionScaleDuration, HideDuration;

    // Oyun içindeki ifadeler buraya yazılıyor.
    private Message[] currentMessages;
    // Şu an gösterilen ifadenin indexi.
    private int currentMessageIndex;
    /// <summary>
    /// Each event starts with an empty delegate, so it can be raised without a null check.
    /// RalroRoAwake resets the first three; OnMessageChanged keeps its subscribers.
    /// </summary>
    public static event System.Action
        OnFadeDownStart = delegate { },
        OnFadeDownEnd = delegate { },
        OnFadeUpEnd = delegate { },
        OnMessageChanged = delegate { };

    protected override int Layer { get { return 400; } }

    // Şu an gösterilen ifade.
    private Message currentMessage
    {
        get
        {
            // Before the first Show the array is null and this throws; an index past the end
            // throws IndexOutOfRangeException.
            return currentMessages[currentMessageIndex];
        }
    }

    // Bundan sonra gösterilecek bir ifade var mı?
    bool HasNextMessage
    {
        get
        {
            // With 3 messages this is true at index 0 and 1 and false at 2.
            return currentMessageIndex < currentMessages.Length - 1;
        }
    }

    // İlk uyanma yöntemi.
    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        OnFadeDownStart = delegate { };
        OnFadeDownEnd = delegate { };
        OnFadeUpEnd = delegate { };
    }

    // Normal ifadelerin gösterilmesi için.
    public void Show(Message message, bool needInput = true)
    {
        Show(new Message[] { message }, needInput);
    }

	// Birden fazla ifadeyi gösteriyor.
    public void Show(Message[] messages, bool needInput = true)
    {
        currentMessages = messages;
        currentMessageIndex = 0;
        show();
        // Old listeners are cleared first, so a button left wired to a tutorial's Complete now
        // only calls Hide.
        InputButton.onClick.RemoveAllListeners();
        InputButton.onClick.AddListener(Hide);
        StartCoroutine(FadeUp(currentMessage, needInput));
    }

    // Forsefully hide all message GUI.
    public void ForceHide()
    {
        // Unlike Hide, this fades down even in TutorialMode.
        StartCoroutine(FadeDown());
    }

	// Üstteki fonksiyonun tutorial versiyonu.
	// Tutorial ifadelerinin yerini değiştirebiliyoruz. Bu yüzden bu fonksiyon var.
    internal void Show(TutorialElement tutorialElement, Vector3 position)
    {
        // Input is required only when there is no finger. The nested Show wires the button to
        // Hide, and the else branch below replaces that with Complete.
        Show(Tutorials.GetCachedInfo(tutorialElement.MessageID).Messages[tutorialElement.MessageIndex], !tutorialElement.HasFinger);

        if (tutorialElement.HasFinger)
        {
            HasCloseButton = false;
            InputPanel.SetActive(false);
        }
        else
        {
            HasCloseButton = true;
            InputButton.onClick.RemoveAllListeners();
            InputButton.onClick.AddListener(tutorialElement.Complete);

            // ignoreParentGroups lets the button stay clickable even when a parent CanvasGroup
            // turns interaction off.
            if (!InputButton.GetComponent<CanvasGroup>())
            {
                var cg = InputButton.gameObject.AddComponent<CanvasGroup>();
                cg.interactable = true;
                cg.ignoreParentGroups = true;
            }
        }

        if (!tutorialElement.DontMovePanel)
        {
            // Both anchors collapse to one normalized point and the offset is zero, so the panel's
            // pivot sits exactly there; for example, (0.5, 0.5) centres it. The z of position is
            // dropped.
            MessageRect.anchoredPosition = Vector3.zero;
            MessageRect.anchorMax = position;
            MessageRect.anchorMin = position;
        }
    }

    // Standart ifadelerin ortadan kaybolması fonksiyonu.
    public void Hide()
    {
        // Tutorial bölgesi hallediliyor.
        if (!TutorialMode)
        {
            StartCoroutine(FadeDown());
        }
        else
        {
            InputPanel.SetActive(false);
            HasCloseButton = false;

            // In tutorial mode nothing fades; listeners decide what happens next.
            OnMessageChanged();
        }
    }

    // Konuşma alındığı veya haberleşildiği zaman devam etmesi için.
    public void AdvanceMessage()
    {
        // The index is not range-checked here; HasNextMessage tells whether another message
        // exists.
        currentMessageIndex++;
        Description.text = currentMessage.Text.Value;
        OnMessageChanged();
    }

    // Mesajın ekrandan kaybolması.
    public System.Collections.IEnumerator FadeDown()
    {
        OnFadeDownStart();

        float t = 0f;

        MessageHerp.hide();

        // The enemy box is hidden only when this message had an enemy image, matching FadeUp,
        // which opened it only then.
        if (currentMessage.EnemyImageBundleObject.IsValid())
        {
            EnemyHerp.hide();
        }

        while (t < HideDuration)
        {
            // Unscaled time is needed because FadeUp may have set the time scale to 0, which would
            // stop a scaled timer. With HideDuration 0.5, after 0.25 s value is 0.5, so time scale
            // and alpha are both 0.5. Lerp clamps the overshoot on the last frame.
            t += Time.unscaledDeltaTime;
            var value = t / HideDuration;

            if (AllowSetTime)
            {
                GameControl.SetTimeScale(Mathf.Lerp(0f, 1f, value));
            }

            if (Group)
            {
                Group.alpha = Mathf.Lerp(1f, 0f, value);
            }

            yield return null;
        }

        if (Darkness != null)
        {
            Darkness.gameObject.SetActive(false);
        }

        InputPanel.SetActive(false);

        if (Group)
        {
            // The alpha goes back to 1 after everything is hidden, so the next FadeUp starts
            // visible.
            Group.alpha = 1f;
        }

        yield return null;
        OnFadeDownEnd();
    }

    // Mesajın ekrana gelmesi.
    public System.Collections.IEnumerator FadeUp(Message message, bool needInput)
    {
        var t = 0f;

        // Arka plan burada kararıyor.
        if (Darkness != null)
        {
            Darkness.gameObject.SetActive(true);
            Darkness.color = Darkness.color.SetAlpha(0f);

            // If DarknessDuration is 0 the loop is skipped: alpha snaps to 0.35 and the time scale
            // is left unchanged.
            while (t < DarknessDuration)
            {
                t += Time.unscaledDeltaTime;
                var denominator = t / DarknessDuration;

                if (AllowSetTime)
                {
                    GameControl.SetTimeScale(Mathf.Lerp(1f, 0f, denominator));
                }

                Darkness.color = Darkness.color.SetAlpha(Mathf.Lerp(0f, 0.35f, denominator));

                yield return null;
            }

            Darkness.color = Darkness.color.SetAlpha(0.35f);

        }

        // With a null message only the darkness and the input panel are handled.
        if (message != null)
        {
            t = 0f;

			// Level'a bağlı gelen karakterin görseli seçili ayara göre alınıyor.
            if (message.LevelDependent)
            {
                ManImage.textureObj = Images.Instance.SelectedSettingDependentSprite;
            }
            else
            {
                ManImage.textureObj = message.ManImageBundleObject;
            }

            if (TutorialManager.Tutorial_Smith_Produce || TutorialManager.Tutorial_Bow_Produce)
            {
                // The text is a format string whose placeholder gets 10 during the smith tutorial
                // and 5 during the bow tutorial.
                Description.text = string.Format(message.Text.Value, TutorialManager.Tutorial_Smith_Produce ? 10 : 5);
            }
            else
            {
                Description.text = message.Text.Value;
            }

            EnemyImage.textureObj = message.EnemyImageBundleObject;

            if (message.AdditionalImageBundleObject.IsValid()) // map gibi görsel şeyler için
            {
                AdditionalImage.textureObj = message.AdditionalImageBundleObject;
                AdditionalImage.gameObject.SetActive(true);

				// Scale depends on TutorialControl's current tutorial type; in the other case the
				// frame image is made fully transparent.
				if (RalroRoSingleton<TutorialControl>.Instance.currentTutorial.Type == TutorialTypeEnum.Usable) // Tutorial tipine göre ölçek ayarı.
				{
					AdditionalImage.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				}
				else
				{
					var frameImage = AdditionalImageFrame.GetComponent<RuntimeImage>();
					frameImage.color = frameImage.color.SetAlpha(0f);
					AdditionalImage.transform.localScale = Vector3.one;
				}
            }

            if (message.EnemyImageBundleObject.IsValid())
            {
                // The enemy box opens only after the message box has finished opening.
                MessageHerp.show(() => 
                                       {
                    EnemyHerp.show();
                });
            }
            else
            {
                MessageHerp.show();
            }

            // Reads currentMessage rather than the message parameter; from Show they are the same
            // object. GameGUI is forced visible first, and the frame is moved under it once its
            // herp finishes.
            if(currentMessage.AdditionalImageBundleObject.IsValid()) // parent değiştirme
            {
                GameGUI.Instance.ForceShow();

                AdditionalImageHerp.show(() => 
                                         {
                    AdditionalImageFrameTransform.SetParent(GameGUI.Instance.cachedTransform);
                });
            }

            yield return null;
        }
        
        if (needInput)
        {
            InputPanel.SetActive(true);
        }

        OnFadeUpEnd();
    }


    public GameObject InputPanel;
    public Button InputButton;

    public RectTransform MessageRect;

    public bool TutorialMode;

    public GameObject CloseButton;

    /// <summary>
    /// Write-only; it just toggles the CloseButton object.
    /// </summary>
    public bool HasCloseButton
    {
        set
        {
            CloseButton.SetActive(value);
        }
    }

    /// <summary>
    /// Gates the time-scale changes in both FadeUp and FadeDown.
    /// </summary>
    internal bool AllowSetTime;
}
