/*
 * Game-over screen. show first prepares the panel (music, enemy reward totals, arrow slots,
 * notification icons) and starts a coroutine chain before the base fade runs. Transition waits for
 * the first Herp, slides MovingHerp in, counts the enemy reward down into the menu stats, slides
 * it out, then may show LevelUpGUI before OnEnd. OnEnd animates the arrow restock, offers a refill
 * when the store allows one, waits for BottomHerp, then starts an arrow tutorial or opens the menu
 * stats and an interstitial. Most waits can be cut short by a click.
 */
using UnityEngine;
using System.Collections;
using RalroRo.Attributes;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

[RalroRoSingleton(LoadFromPrefab=true, PrefabName = "GUI/Game/GameOverGUI")]
public class GameOverGUI : FadeableGUI<GameOverGUI>
{
	public GameObject RefillPanel;
	public Pulse RefillPulse;
	public HerpElement RefillHerp,
					   BottomHerp;
	public RemainingArrowGUI[] RemainingArrows;
	public Text RemainingArrowsText;
	public GameObject MenuGreenIcon;

	public Text RefillGemText;
	public float TransitionDelay,
				 RestockingDelay,
				 DelayBeforeAnimation=3f;

	private LevelReward  cachedEnemyReward;

	private LevelStat currentStat;

	protected override bool show(Action onHide=null)
	{
		// ValidateGUI runs first and activates the GameObject, so StartCoroutine has an active
		// object before base.show reparents it.
		ValidateGUI();

		return base.show(onHide);
	}

	private void ValidateGUI()
	{
		AudioManagerGenerated.Assets_Music_Oliver_Draralor_Game_Over_mp3 .PlayOverLay(0.3f);

		cachedGameObject.SetActive(true);

		cachedEnemyReward = new LevelReward();
		currentStat = GameControl.CurrentStat;
		// Only rewards whose source is Enemy are added to cachedEnemyReward; other sources stay
		// out of the counted display.
		for(int i=0, imax =  currentStat.RewardStats.Count; i < imax;++i)
		{
			if(currentStat.RewardStats[i].RewardSourceType == LevelRewardSourceType.Enemy)
			{
				currentStat.RewardStats[i].Collect(cachedEnemyReward, LevelRewardType.Normal);
			}
		}

		MenuStatGUI.Show(false);

		// The menu stats start at minus the enemy totals; RefreshStat moves these offsets back to
		// zero as the count runs.
		RalroRoSingleton<MenuStatGUI>.Instance.FakeXP = -cachedEnemyReward.XP;
		RalroRoSingleton<MenuStatGUI>.Instance.FakeGold = -cachedEnemyReward.Gold;

		RemainingArrowsText.text = LanguageManager.Get("arrows_remaining");

		MenuGreenIcon.SetActive(TinyData.HasClaimableDailMission);

		// The new-content notice shows outside endless mode when TinyData reports new content,
		// unless the level's PostTutorial is 2 and tutorial 2 is not yet completed.
		bool hasNew = !GameControl.IsEndlessMode && ((GameControl.CurrentLevel.PostTutorial != 2 || TinyData.IsTutorialCompleted(2)) && TinyData.HasNewContent);
		for(int i=0; i < SmithMessage.Length;++i)
		{
			SmithMessage[i].SetActive(hasNew);
		}

		RefillHerp.gameObject.SetActive(false);
		RefreshRemainingGameArrows();

		StartCoroutine(Transition());
	}

	private IEnumerator Transition()
	{
		if(Herps.Length > 0)
		{
			// Waits the first Herp's Duration so the show animation finishes before the reward
			// panel slides in.
			yield return new WaitForSeconds(Herps[0].Duration);
		}
		
		SetupEnemyReward();
		MovingHerp.SetNewDirection(Direction.Left);
		MovingHerp.show();
		
		// A click during the slide calls forceShow to snap MovingHerp into place.
		yield return StartCoroutine(SkipEnumerator(MovingHerp.Duration, MovingHerp.forceShow));
		yield return StartCoroutine(SkipEnumerator(DelayBeforeAnimation, null));

		yield return StartCoroutine(EnemyRewardEnumerator());

		MovingHerp.SetNewDirection(Direction.Right);
		MovingHerp.hide();

		yield return StartCoroutine(SkipEnumerator(MovingHerp.Duration, MovingHerp.forceHide));

		if(TinyData.DidLevelUpWithLastWin)
		{
			// After a level-up, OnEnd(true) starts only from LevelUpGUI's close callback.
			LevelUpGUI.Show(delegate{
				StartCoroutine(OnEnd(true));
			});
		}
		else
		{
			StartCoroutine(OnEnd(false));
		}
    }

    private IEnumerator OnEnd(bool levelUpped=false)
    {
		RemainingArrowsText.text = LanguageManager.Get("restock");
        if(levelUpped)
		{
			BaseSingleton<ArrowRewardGUI>.Instance.Show();
			yield return new WaitForSeconds(BaseSingleton<ArrowRewardGUI>.Instance.Herp.Duration);
			yield return StartCoroutine(SkipEnumerator(DelayBeforeAnimation, null));
			BaseSingleton<ArrowRewardGUI>.Instance.Hide();
		}
        
		// Restock progress is f = t / RestockingDelay; with RestockingDelay 2 and t 0.5, f is
		// 0.25. f is taken before t advances, so the last tick shown is below 1, and
		// ShowRealQuantity sets the final values afterwards.
		float t = 0,
			 denominator = 1f/RestockingDelay;

		bool skipped = false;
		while(t < RestockingDelay && !skipped)
        {
			float f = t * denominator;
			
			t += Time.unscaledDeltaTime;
			RemainingArrows[0].SetQuantity(f);
			RemainingArrows[1].SetQuantity(f);
			RemainingArrows[2].SetQuantity(f);
			yield return null;

        }

        RemainingArrows[0].ShowRealQuantity();
        RemainingArrows[1].ShowRealQuantity();
        RemainingArrows[2].ShowRealQuantity();
        RemainingArrowsText.text = LanguageManager.Get("arrows_remaining");

		if(Store.CanRefill)
		{
			RefillGemText.text = Store.RefillPrice.ToStringFast();
			RefillHerp.show(delegate
			{
				// The pulse starts only after the refill panel's show animation completes.
				RefillPulse.enabled = true;
			});
		}

		// BottomHerp's show-complete callback clears block, and the loop polls each frame until
		// then, so OnFinish runs only after the bottom bar is in place.
		bool block = true;
		BottomHerp.show(delegate
		{
		    block = false;
			
	    });

		while(block)
		{
			yield return null;
		}

		OnFinish();
	}

	private void OnFinish ()
	{
		// The special-arrow case starts sequence 5. Otherwise a new arrow index starts sequence 25
		// and sets its second message key to that arrow's TutorialMessage key. Both anchor a
		// TutorialElement on SmithButton at step 0 and pause advancing. Only when neither applies
		// are the menu stats activated and an interstitial shown.
		if(TinyData.PlaySpecialArrowTutorial)
		{
			TutorialElement element = SmithButton.AddComponent<TutorialElement>();
			element.Step = 0;
			element.SequenceID = 5;

			TutorialManager.StartSequence(element.SequenceID);
			TutorialManager.PauseAdvance();
		}
		else if(TinyData.NewArrowIndex > -1)
		{
			TutorialElement element = SmithButton.AddComponent<TutorialElement>();
			element.Step = 0;
			element.SequenceID = 25;

			TutorialManager.StartSequence(element.SequenceID, true);
			TutorialManager.PauseAdvance();

			Tutorials.GetCachedInfo(25).Messages[1].Text.Key = Loader<ArrowDatabase>.Instance.Arrows[TinyData.NewArrowIndex].TutorialMessage.Key;
		}
		else
		{
			RalroRoSingleton<MenuStatGUI>.Instance.ActivateGUI(1, true);
			TinyAds.ShowInterstitial();
		}
	}

	public GameObject[] SmithMessage;

	private void RefreshRemainingGameArrows()
	{
		// Slot 0 always maps arrow 0, and slots 1 and 2 map the two selected arrows. A slot is
		// deactivated when its selection is -1, and slot 2 also when SameSpecialArrow is set.
		RemainingArrows[0].MapArrow(TinyData.Instance.Arrows[0], -1);

		for(int i = 0; i < 2; ++i)
		{
			if(TinyData.Instance.SelectedArrows[i] != -1 && (!TinyData.SameSpecialArrow || i != 1))
			{
				RemainingArrows[i+1].MapArrow(TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[i]], -1);
			}
			else
			{
				RemainingArrows[i+1].Deactivate();
			}
		}
	}

	public void RefillAll()
	{
		RefillPanel.SetActive(false);
		RemainingArrows[0].RequeryArrow();
		RemainingArrows[1].RequeryArrow();
		RemainingArrows[2].RequeryArrow();
	}

	/// <summary>
	/// Waits duration seconds of scaled time or until a left click. onSkip runs only when a click
	/// cut the wait short.
	/// </summary>
	private IEnumerator SkipEnumerator(float duration, Action onSkip)
	{
		float t = 0;
		bool skipped=false;
		while(t < duration && !skipped)
		{
			if(Input.GetMouseButtonDown(0))
			{
				skipped = true;
			}
			t += Time.deltaTime;
			yield return null;
		}

		if(skipped && onSkip != null)
		{
			onSkip();
		}
	}

	public GameObject SmithButton;
	public Text SkullText;

	public Text XPText,
				GoldText;

	private void SetupEnemyReward()
	{
		XPText.text = cachedEnemyReward.XP.ToStringFast();
		GoldText.text = cachedEnemyReward.Gold.ToStringFast();
		
		SkullText.text = GameControl.EnemiesKilled.ToStringFast();
	}

	public HerpElement MovingHerp;

	private IEnumerator EnemyRewardEnumerator()
	{
		float t = 0,
		f,
		denominator = 1f/TransitionDelay;

		bool skipped = false;
		// Displayed values fall from the full reward to zero as 1 - f; with Gold 200,
		// TransitionDelay 2 and t 1, it shows 100. A click ends the loop, and the final
		// RefreshStat(0) shows zero.
		while(t < TransitionDelay && !skipped)
		{
			f = t * denominator;

			t += Time.unscaledDeltaTime;
			RefreshStat(1f - f, cachedEnemyReward);

			if(Input.GetMouseButtonDown(0))
			{
				skipped = true;
			}
			
			yield return null;   
		}

		RefreshStat(0, cachedEnemyReward);
    }

	private void RefreshStat(float f, LevelReward reward)
	{
		int value = Mathf.RoundToInt(reward.Gold * f);
		// FakeGold is the shown count negated, so the menu offset shrinks to zero together with
		// the displayed value.
		RalroRoSingleton<MenuStatGUI>.Instance.FakeGold = -value;
		GoldText.text = value.ToString();

		value = Mathf.RoundToInt(reward.XP* f);
		RalroRoSingleton<MenuStatGUI>.Instance.FakeXP = -value;
		XPText.text = value.ToString();
	}

	public void OnMenuButton()
	{
		CommonButtonActions.OnMenuButton(true);
	}

	public void OnRestartButton()
	{
		CommonButtonActions.OnRestartButton();
	}

	public void OnSmithButton()
	{
		CommonButtonActions.OnSmithButton();
	}
	public void OnNextLevelButton()
	{
		CommonButtonActions.OnNextLevelButton();
	}

	public void OnTryToRefill()
	{
		// Arrows are requeried only when the refill succeeded.
		if(CommonButtonActions.OnTryToRefill())
		{
			RefillAll();
		}
	}
}
