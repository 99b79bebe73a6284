using System.Collections;
using RalroRo.Attributes;
using RalroRo;
using RalroRo.Extensions;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;
using CallbackManagement;

/// <summary>
/// Menü içindeki sol üst ve sağ üst altın, elmas, deneyim ve skor arayüzü.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/MenuStatGUI")]
public class MenuStatGUI : RalroRoSingleton<MenuStatGUI>, ICallbackReceiver
{
	public const int MID_START_REWARD_ANIMATION = 0;
	public const int MID_ON_REWARD_ANIMATION = 1;
	public const int MID_ON_REWARD_ANIMATION_END = 2;
	public const int MID_REWARD_CALLBACK = 3;


	// Tüm aktif canvaslarda GUI'yi gösterebilmek için ödül animasyonu gibi kısımlarda canvasın yer değiştirmesi gerekiyor.
	public Canvas DefaultCanvas;
	// Canvasın referansı.
	private Canvas m_canvas;

	public Text GoldText, PremiumText, StatText;
	public Text LevelLevelText, LevelNumberText, LevelMaxNumberText;
	public RuntimeImage LevelPercentage;

	public HerpElement[] LeftHerps, RightHerps;
	// Menü sol üst kısmında gözüküyor mu?
	bool LeftVisible = false;
	public Button[] LeftButtons;
	public TinyButtonAnimator[] LeftAnimators;

	// Menü sağ üst kısmında gözüküyor mu?
	bool RightVisible = false;
	public Button[] RightButtons;
	public TinyButtonAnimator[] RightAnimators;

	// Herp animasyonları sırasında animasyonların üst üste binme ihtimaline karşı koyuyor.
	private bool isTransitioning = false;

	// Burada değişkenlerin neden 'Fake' olduğu(sahte) anlatılıyor...
	// Ödül GUI'si açıladığı zaman TinyData'dan hatalı değerler çekebiliyor, bu da verileri bozuyor. Bunu önlemek için elmas, altın, tecrübe ve toplam clear sayısı için
	// ayrı skorlar tutuyoruz. GUI üzerindeki hareketlerde bunu kullanıyoruz. Daha sonra düzeltip(genelde reward sonucu arttırması gerekiyor, burada olduğu gibi azalttığımız
	// için FakeX = Current + FakeX; X = Current + X; işlemi uyguluyoruz) XYZ değerlerinde gösteriyoruz.
	private int fakeGold, fakePremium, fakeKillCount, fakeXP;

	public int FakeGold
	{
		get
		{
			return this.fakeGold;
		}
		set
		{
			this.fakeGold = value;
			this.RepaintGold(TinyData.Instance.Gold);
		}
	}

	public int FakePremium
	{
		get
		{
			return this.fakePremium;
		}
		set
		{
			this.fakePremium = value;
			this.RepaintPremium(TinyData.Instance.Premium);
		}
	}

	public int FakeKillCount
	{
		get
		{
			return this.fakeKillCount;
		}
		set
		{
			this.fakeKillCount = value;
			this.RepaintStat();
		}
	}

	public int FakeXP
	{
		get
		{
			return this.fakeXP;
		}
		set
		{
			this.fakeXP = value;
			this.RepaintLevel();
		}
	}

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();

		// Runs once the singleton is set up, so the herps always start hidden and both visibility
		// flags and the transition guard start false. ShowRewardAnimation relies on these flags to
		// decide whether it must open a side first.
		for (int i = 0, length = Instance.LeftHerps.Length; i < length; i++)
		{
			Instance.LeftHerps[i].forceHide();
		}

		for (int i = 0, length = Instance.RightHerps.Length; i < length; i++)
		{
			Instance.RightHerps[i].forceHide();
		}

		isTransitioning = false;
		LeftVisible = false;
		RightVisible = false;
	}

	// Canvas bütün GUI'nin aktif olduğu canvas olması için simple GUI'ler gibi yapıldı.
	protected Canvas GUICanvas
	{
		get
		{
			if (m_canvas == null && DefaultCanvas != null)
			{
				m_canvas = DefaultCanvas;
			}

			if (m_canvas == null)
			{
				m_canvas = ScreenSpaceCanvas.Get(1000, false);
			}

			return m_canvas;
		}
	}

	// Bu bilgiler MenuGUI daha kapalı olsa bile gösterilmesi için bağımsız koyuldu.
	public void RepaintGold(int gold)
	{
		// The shown value is the stored total plus the offset. While a reward animation runs the
		// offset is negative, so with 500 stored gold and a 100 reward the text starts at 400 and
		// climbs to 500.
		GoldText.text = (gold + fakeGold).ToString();
	}

	public void RepaintPremium(int premium)
	{
		PremiumText.text = (premium + fakePremium).ToString();
	}

	public void RepaintLevel()
	{
		// The offset is added before the level is worked out, so an XP reward can move the level
		// text back and then forward during the animation.
		var level = TinyData.LevelForXP(TinyData.Instance.XP + fakeXP);
		LevelLevelText.text = (level + 1).ToStringFast();

		var neededXP = TinyData.XPForLevel(level);
		var totalLevel = 0;
		// Level 0 has no finished levels below it, so nothing is subtracted. For higher levels,
		// progress is counted from the total XP of the levels already finished.
		if (level > 0)
		{
			totalLevel = TinyData.TotalXPForLevel(level - 1);
		} 

		var currentXP = TinyData.Instance.XP + fakeXP - totalLevel;
		LevelNumberText.text = currentXP.ToString();
		LevelMaxNumberText.text = neededXP.ToString();

		// This gives the fraction filled within the current level. For example, 30 XP into a level
		// that needs 120 fills the bar to 0.25.
		LevelPercentage.fillAmount = (float)currentXP / neededXP;
	}

	public void RepaintStat()
	{
		var stat = TinyData.Instance.EnemiesKilledCount;
		StatText.text = (stat + fakeKillCount).ToString();
	}

	// Sırayla MenuGUI'yi ve ExperienceGUI'yi kapatıp açıyor.
	public void ShowExperience()
	{
		// A new transition is refused while either this bar or the target GUI is still animating,
		// so their show and hide callbacks cannot overlap.
		if (isTransitioning || RalroRoSingleton<ExperienceGUI>.Instance.IsTransitioning)
		{
			return;
		}

		Hide();
		MenuGUI.HideAll();
		ExperienceGUI.Instance.Show(() =>
		                            {
			// The bar is brought back only from the completion callback, after the experience
			// screen has finished its own transition.
			Show(true);
			MenuGUI.ShowAll();
		});
	}

	// Sırayla MenuGUI'yi ve StatGUU'yi kapatıp açıyor.
	public void ShowStatistic()
	{
		if (isTransitioning || RalroRoSingleton<StatGUI>.Instance.IsTransitioning)
		{
			return;
		}

		Hide();
		MenuGUI.HideAll();
		StatGUI.Instance.Show(() =>
		                      {
								Show(true);
								MenuGUI.ShowAll();
		});
	}

	// Altının olduğu yere tıklandığında Shop'u açıyor.
	public void ShowGold()
	{
		ShopGUI.Instance.ShowGold();
	}

	// Elmasın olduğu yere tıklandığında Shop'u açıyor.
	public void ShowGem()
	{
		ShopGUI.Instance.ShowGem();
	}

	// Settings'in olduğu yere tıklandığında herple beraber çağırılır.
	public static void ShowLeft()
	{
		Show(0);
	}

	// Help'in olduğu yere tıklandığında herple beraber çağırılır.
	public static void ShowRight()
	{
		Show(1);
	}

	// MenuGUI çağırıldığında çağırılır.
	public static void Show(bool interactable = true)
	{
		// Until tutorials 0 and 1 are both completed, this public Show does nothing, so the top
		// bars stay hidden during the early tutorial.
		if (!TinyData.IsTutorialCompleted(0) || !TinyData.IsTutorialCompleted(1))
		{
			return;
		}

		// Direction 0 is left, 1 is right and 2 is both. The same codes are used by Hide and
		// ActivateGUI.
		Show(2, interactable);
	}

	public override void Start()
	{
		// The base Start runs only while the tutorials are unfinished. Once both are completed it
		// is skipped.
		if (!TinyData.IsTutorialCompleted(0) || !TinyData.IsTutorialCompleted(1))
		{
			base.Start();
		}
	}

	// Ana göstermek-gizlemek yöntemi.
	private static void Show(int direction, bool interactable = true)
	{
		Instance.RepaintGold(TinyData.Instance.Gold);
		Instance.RepaintPremium(TinyData.Instance.Premium);
		Instance.RepaintLevel();
		Instance.RepaintStat();

		// Only the left herps get a CanvasGroup here; a non-interactable show turns it off and an
		// interactable show sets it back to true.
		for (int i = 0; i < RalroRoSingleton<MenuStatGUI>.Instance.LeftHerps.Length; i++)
		{
			RalroRoSingleton<MenuStatGUI>.Instance.LeftHerps[i].gameObject.CastOrGetOrAddComponent<CanvasGroup>().interactable = interactable;
		}

		SetCanvas();

		Instance.StartCoroutine(GUIActivator(direction, interactable));
	}
	// Frame atladıktan sonor aktive ediliyor çünkü yeni değerlerin canvastaki yere göre uyum sağlaması gerekiyor.
	private static IEnumerator GUIActivator(int direction, bool isInteractable = true)
	{
		yield return EnumeratorExtension.WaitForEndOfFrame;

		// The guard is set after the frame wait, so for one frame after Show is called,
		// isTransitioning is still false.
		Instance.isTransitioning = true;

		Instance.ActivateGUI(direction, isInteractable);

		if (direction == 0 || direction == 2)
		{
			// Sol üstteki herpin ve elementlerin gösterilmesi.
			int i = 0, count = Instance.LeftHerps.Length;
			while (i < count)
			{
				Instance.LeftHerps[i].show(() =>
				                   {
					Instance.LeftVisible = true;
					// Each herp's callback clears the guard, so the first herp to finish ends the
					// transition, even if others are still animating.
					Instance.isTransitioning = false;
				});
				++i;
			}
		}

		if (direction == 1 || direction == 2)
		{
			// Sağ üstteki herpin ve elementlerin gösterilmesi.
			int i = 0, count = Instance.RightHerps.Length;
			while (i < count)
			{
				Instance.RightHerps[i].show(() =>
				                            {
					Instance.RightVisible = true;
					Instance.isTransitioning = false;
				});
				++i;
			}
		}
	}


    public void ActivateGUI(int direction, bool isInteractable = true)
    {
        if (direction == 0 || direction == 2)
        {
			// Exactly two buttons and two animators are expected on each side. Shorter arrays
			// would throw.
			for (int i = 0; i < 2; ++i)
			{
				if (LeftButtons[i].interactable != isInteractable)
				{
					LeftButtons[i].interactable = isInteractable;
					LeftAnimators[i].enabled = isInteractable;
				}
			}
        }

        if (direction == 1 || direction == 2)
        {
			for (int i = 0; i < 2; ++i)
			{
				if (RightButtons[i].interactable != isInteractable)
				{
					RightButtons[i].interactable = isInteractable;
					RightAnimators[i].enabled = isInteractable;
				}
			}
        }
    }

    // Canvasa kendimizi gönderiyoruz.
    private static void SetCanvas()
    {
        // The false argument keeps local layout values rather than world position when the bar
        // moves to the active canvas.
        Instance.cachedTransform.SetParent(Instance.GUICanvas.transform, false);
    }

    // Aşağıdakiler hem MenuGUI hem de herplerinin kapatılması için ayrı ayrı çağırılıyor.
	public static void HideLeft()
	{
		Hide(0);
	}

	public static void HideRight()
	{
		Hide(1);
	}

	public static void Hide()
	{
		Hide(2);
	}

    // Ana gizlememe-gösterme yöntemi.
    private static void Hide(int direction)
    {
        Instance.isTransitioning = true;

        if (direction == 0 || direction == 2)
        {
            for (int i = 0, length = Instance.LeftHerps.Length; i < length; ++i)
            {
                Instance.LeftHerps[i].hide(() =>
                                           {
                    Instance.LeftVisible = false;
                    Instance.isTransitioning = false;
                });
            }
        }

        if (direction == 1 || direction == 2)
        {
            for (int i = 0, length = Instance.RightHerps.Length; i < length; ++i)
            {
                Instance.RightHerps[i].hide(() =>
                                            {
                    Instance.RightVisible = false;
                    Instance.isTransitioning = false;
                });
            }
        }
    }

    private bool needHide;
    private bool pendingHide;
    private CurrencyType pendingHideType;
    private static CurrencyType AnimationCurrencyType;
    private static int AnimationAmount;
    private static bool IsFromRewardGUI;
    public void ShowRewardAnimation(CurrencyType type, int amount, bool isFromRewardGUI)
    {
        AnimationCurrencyType = type;
        AnimationAmount = amount;

        IsFromRewardGUI = isFromRewardGUI;

        // The offset is set to minus the reward so the number shown starts at the old total while
        // the stored value already holds the new one.
        var currentValue = -AnimationAmount;

        switch (AnimationCurrencyType)
        {
            case CurrencyType.Gem:
                FakePremium = currentValue;
                break;
            case CurrencyType.Gold:
                FakeGold = currentValue;
                break;
            case CurrencyType.XP:
                FakeXP = currentValue;
                break;
        }

        // XP is shown on the left bar, and gold and gems on the right. needHide remembers whether
        // that side was opened only for this animation.
        if (AnimationCurrencyType == CurrencyType.XP)
        {
            needHide = !LeftVisible;
            if (!LeftVisible)
            {
                Show(0, false);
            }
        }
        else
        {
            needHide = !RightVisible;
            if (!RightVisible)
            {
                Show(1, false);
            }
        }

        if (needHide)
        {
            // When the side had to be opened, the count-up waits one second so the herp show can
            // finish first.
            DelayedRewardAnimation();
        }
        else
        {
            StartRewardAnimation();
        }

        if (pendingHide && (pendingHideType == CurrencyType.XP) == (AnimationCurrencyType == CurrencyType.XP))
        {
            pendingHide = false;
            needHide = true;
        }
    }

    public CallbackManagement.JobCancellationToken OnRewardAnimationToken;

    private void DelayedRewardAnimation()
    {
        OnRewardAnimationToken = CallbackManager.DelayedCallback(this, MID_START_REWARD_ANIMATION, 1f);
    }

    private void DelayedRewardCallback()
    {
        OnRewardAnimationToken = CallbackManager.DelayedCallback(this, MID_REWARD_CALLBACK, 1f);
    }

	[CBMethod(false)]
    private void StartRewardAnimation()
    {
        OnRewardAnimationToken = CallbackManager.PeriodicCallback(this,
                                                                  MID_ON_REWARD_ANIMATION,
                                                                  MID_ON_REWARD_ANIMATION_END,
                                                                  1f);

    }


	[CBMethod]
    private void OnRewardAnimation(float percentage)
    {
        // The offset moves from minus the amount to 0 as the percentage goes from 0 to 1. With an
        // amount of 100 at 0.5, the offset is -50.
        var x = MathfHelper.LerpUnClamped(-AnimationAmount, 0, percentage);

        switch (AnimationCurrencyType)
        {
            case CurrencyType.Gem:
                FakePremium = x;
                break;
            case CurrencyType.Gold:
                FakeGold = x;
                break;
            case CurrencyType.XP:
                FakeXP = x;
                break;
        }
    }


	[CBMethod(false)]
    private void OnRewardAnimationEnd()
    {
        if (IsFromRewardGUI)
        {
            RewardGUI.Instance.OnRewardAnimationFinished();
        }

        // The bar is hidden one second after the count-up ends, so the final value stays visible
        // for a moment.
        pendingHideType = AnimationCurrencyType;
        pendingHide = needHide;
        DelayedRewardCallback();
    }

	[CBMethod(false)]
    private void RewardCallback()
    {
        if (pendingHide)
        {
            pendingHide = false;
            if (pendingHideType == CurrencyType.XP)
            {
                HideLeft();
            }
            else
            {
                HideRight();
            }
        }
    }

    public void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
            case MID_START_REWARD_ANIMATION:
                StartRewardAnimation();
                break;

            case MID_ON_REWARD_ANIMATION:
                OnRewardAnimation(time);
                break;

            case MID_ON_REWARD_ANIMATION_END:
                OnRewardAnimationEnd();
                break;

            case MID_REWARD_CALLBACK:
                RewardCallback();
                break;
        }
    }

    public void FreeTokens()
    {
        // Cancelling the shared token stops whichever reward step is pending, because each step
        // overwrites the same token.
        OnRewardAnimationToken.Cancel();
    }

    public void OnDisable()
    {
        OnRewardAnimationToken.Cancel();
    }
}
