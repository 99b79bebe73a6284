/*
 * Victory screen singleton that, once shown, sorts the level's rewards by source and plays a
 * coroutine sequence. It shows fireworks, slides in a panel with the level reward and stars, then
 * counts gold, gems and XP over to the menu stat bar. The same then happens for the enemy reward,
 * followed by an optional level-up popup, an arrow restock and finally a tutorial or the menu.
 * MenuStatGUI's Fake values stay at minus whatever is still shown here. Most waits end early on a
 * mouse press.
 */
using System;
using System.Collections;
using CallbackManagement;
using RalroRo.Attributes;
using RalroRo.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Game/VictoryGUI")]
public class VictoryGUI : FadeableGUI<VictoryGUI>, ICallbackReceiver {
    /// <summary>
    /// Progress per unit of update delta. Because it is negative, the angle falls, and one full
    /// turn needs a total delta of 10.
    /// </summary>
    const float RotationSpeed = -0.1f;
    public const int MID_ON_UPDATE = 4;

    public float DelayBeforeAnimation = 3;
    public float DelayBetweenTransition = 0.2f;
    public float ValueTransition = 1;


    public HerpElement[] Stars;
    public GameObject[] StarFills;
    public RemainingArrowGUI[] RemainingArrows;
    public Text RemainingArrowsText;
    public GameObject RefillPanel;
    public Pulse RefillPulse;
    public HerpElement RefillHerp;
    public Text RefillGemText;
    public GameObject MenuButton;
    public GameObject MenuGreenIcon;
    public GameObject SmithButton;
    public GameObject[] SmithMessage;
    public HerpElement BottomHerp;
    public Transform ShakeTransform;
    public GameObject NextLevelButton;

    public RectTransform Ray;
    public HerpElement FirstCompletitionHerp;

    public UIBehaviour[] MovingGroups;

    public UIPulsing NextDayPulse;

    private LevelStat currentStat;
    private LevelReward cachedLevelReward;
    private LevelReward cachedEnemyReward;
    private LevelReward cachedFirstLevelReward;
    private bool firstCompletition;

    private float currentRotationDelta;

    public float FireDelay = 0;

    private bool popped;

    public HerpElement MovingHerp;
    public RuntimeImage[] Flags;
    public Text FlagText;
    public GameObject StarGroup;
    public VictoryStarGUI[] BottomStars;
    private int startCount;
    #region Enemies reward
    public GameObject EnemyGroup;
    public Text SkullText;
    #endregion
    public Text XPText, GoldText;

    public GameObject GemSeparator;
    public GameObject GemGroup;
    public Text GemText;

    public float TransitionDelay;

    public HorizontalLayoutGroup StarHorizontalLayout;

    public Color VictoryColor, EnemiesColor;

    protected override int Layer {
        get { return 11; }
    }

    /// <summary>
    /// ValidateGUI runs only when the base call reports the GUI was shown, so a refused show starts
    /// nothing.
    /// </summary>
    protected override bool show(System.Action onHide = null) {
        bool show = base.show(onHide);
        if(show) { ValidateGUI(); }
        return show;
    }
    
    public JobCancellationToken OnUpdateToken;

    [CBMethod]
    void OnUpdate(float delta) {
        // Progress wraps within 0..1. For example, 0.001 plus a step of -0.0016 goes below 0 and
        // jumps to 1, which is 360 degrees, the same angle as 0.
        currentRotationDelta += delta * RotationSpeed;
        if(currentRotationDelta > 1) { currentRotationDelta = 0; }
        if(currentRotationDelta < 0) { currentRotationDelta = 1; }
        float rotation = Mathf.Lerp(0, 360, currentRotationDelta);
        Ray.rotation = Quaternion.Euler(0, 0, rotation);
    }

    void ValidateGUI() {
        cachedLevelReward = new LevelReward();
        cachedEnemyReward = new LevelReward();
        cachedFirstLevelReward = new LevelReward();
        currentStat = GameControl.CurrentStat;
        firstCompletition = false;
        var rewards = currentStat.RewardStats;
        // Each reward goes into exactly one bucket: first-completion, enemy, or the level bucket
        // for every other source type.
        for (int i = 0; i < rewards.Count; i++) {
            if(rewards[i].RewardSourceType == LevelRewardSourceType.FirstCompletition) {
                firstCompletition = true;
                rewards[i].Collect(cachedFirstLevelReward);
            } else if(rewards[i].RewardSourceType == LevelRewardSourceType.Enemy) {
                rewards[i].Collect(cachedEnemyReward);
            } else {
                rewards[i].Collect(cachedLevelReward);
            }
            
        }
        MenuStatGUI.Show(false);
        // The Fake values start at minus the total of all three buckets. RefreshStat later raises
        // them as the counts here drain.
        RalroRoSingleton<MenuStatGUI>.Instance.FakeXP = -cachedLevelReward.XP - cachedEnemyReward.XP - cachedFirstLevelReward.XP;
        RalroRoSingleton<MenuStatGUI>.Instance.FakeGold = -cachedLevelReward.Gold - cachedEnemyReward.Gold - cachedFirstLevelReward.Gold;
        RalroRoSingleton<MenuStatGUI>.Instance.FakePremium = -cachedLevelReward.Premium - cachedEnemyReward.Premium - cachedFirstLevelReward.Premium;
        gameObject.SetActive(true);
        StarFills[0].SetActive(false);
        StarFills[1].SetActive(false);
        StarFills[2].SetActive(false);
        RemainingArrows[0].MapArrow(TinyData.Instance.Arrows[0]);
        // Slots 1 and 2 show the two selected special arrows, where -1 means no selection. With
        // SameSpecialArrow set, slot 2 stays hidden.
        for (int i = 0; i < 2; i++) {
            if(TinyData.Instance.SelectedArrows[i] != -1 && (!TinyData.SameSpecialArrow || i != 1)){
                RemainingArrows[i+1].gameObject.SetActive(true);
                RemainingArrows[i+1].MapArrow(TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[i]]);
            } else {
                RemainingArrows[i+1].gameObject.SetActive(false);
            }
        }
        BottomHerp.forceHide();
        AudioManagerGenerated.Assets_Music_Oliver_Kovacs_Win_mp3.PlayOverLay(0.3f);
        // Smith messages show only when there is new content and this level is not one whose
        // post-tutorial 2 is still incomplete.
        bool hasNew = GameControl.CurrentLevel.PostTutorial != 2 || TinyData.IsTutorialCompleted(2);
        hasNew &= TinyData.HasNewContent;
        for(int i = 0; i < SmithMessage.Length; i++) {
            SmithMessage[i].SetActive(hasNew);
        }
        MenuGreenIcon.SetActive(TinyData.HasClaimableDailMission);
        NextLevelButton.SetActive(TinyData.Instance.SelectedLevelBySetting != 23);
        StartCoroutine(Transition());
    }

    IEnumerator Transition() {
        MovingHerp.forceHide();
        // Fireworks fire two thirds of the way into Herps[0]'s animation and again at its end,
        // just before the level reward is filled in.
        yield return new WaitForSeconds(Herps[0].Duration * 0.66f);
        GUIFireWork.PopRandom(2);
        yield return new WaitForSeconds(Herps[0].Duration * 0.33f);
        GUIFireWork.PopRandom(1);
        SetupLevelReward();
        MovingHerp.SetNewDirection(Direction.Down);
        MovingHerp.show();
        // SetupLevelReward and SetupEnemyReward re-enable MovingGroups. They get this one frame
        // and are then disabled while the panel slides.
        yield return null;
        for (int i = 0; i < MovingGroups.Length; i++) {
            MovingGroups[i].enabled = false;
        }
        // A press during the slide snaps MovingHerp fully in. The delay that follows needs a
        // separate press to skip.
        yield return StartCoroutine(SkipEnumerator(MovingHerp.Duration, MovingHerp.forceShow));
        yield return StartCoroutine(SkipEnumerator(DelayBeforeAnimation, null));
        // The first-completion bonus is counted in and held for three seconds before the level
        // reward is handed over.
        if (firstCompletition) {
            yield return StartCoroutine(FirstLevelRewardEnumerator());
            yield return StartCoroutine(SkipEnumerator(3, null));
        }
        yield return StartCoroutine(LevelRewardEnumerator());
        MovingHerp.SetNewDirection(Direction.Up);
        MovingHerp.hide();
        yield return StartCoroutine(SkipEnumerator(MovingHerp.Duration, MovingHerp.forceHide));
        yield return StartCoroutine(SkipEnumerator(TransitionDelay, null));
        SetupEnemyReward();
        MovingHerp.SetNewDirection(Direction.Down);
        MovingHerp.show();
        yield return null;
        for (int i = 0; i < MovingGroups.Length; i++) {
            MovingGroups[i].enabled = false;
        }
        yield return StartCoroutine(SkipEnumerator(MovingHerp.Duration, MovingHerp.forceShow));
        yield return StartCoroutine(SkipEnumerator(DelayBeforeAnimation, null));
        yield return StartCoroutine(EnemyRewardEnumerator());
        MovingHerp.SetNewDirection(Direction.Up);
        MovingHerp.hide();
        yield return StartCoroutine(SkipEnumerator(MovingHerp.Duration, MovingHerp.forceHide));
        // After a level-up, the end sequence waits for LevelUpGUI to close and passes true so the
        // arrow reward popup plays first.
        if(TinyData.DidLevelUpWithLastWin) {
            LevelUpGUI.Show(() => {
                StartCoroutine(OnEnd(true));
            });
        } else {
            StartCoroutine(OnEnd());
        }
    }

    IEnumerator FirstLevelRewardEnumerator() {
        float t = 0;
        // The ray starts spinning here. It stops only when SetupEnemyReward, FreeTokens or
        // OnDisable cancels the token.
        OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE);
        float delay = TransitionDelay;
        float f = 0;
        float denominator = 1 / delay;
        bool skipped = false;
        FirstCompletitionHerp.show(()=>AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_coin_comp_bonus_hit_wav.Play());
        // The texts count up from the level reward to level plus bonus. For example, level gold 50
        // and bonus 20 show 60 halfway through. A press jumps straight to the totals.
        while (t < delay && !skipped) {
            f = t * denominator;
            t += Time.unscaledDeltaTime;
            LoadFirstLevelValues(f);
            if(Input.GetMouseButtonDown(0)) {
                skipped = true;
            }
            yield return null;
        }
        LoadFirstLevelValues(1);
        FirstCompletitionHerp.forceShow();
    }

    void LoadFirstLevelValues(float t) {
        XPText.text = (cachedLevelReward.XP + Convert.ToInt32(cachedFirstLevelReward.XP*t)).ToStringFast();
        GoldText.text = (cachedLevelReward.Gold + Convert.ToInt32(cachedFirstLevelReward.Gold*t)).ToStringFast();
        GemText.text = (cachedLevelReward.Premium + Convert.ToInt32(cachedFirstLevelReward.Premium * t)).ToStringFast();
    }

    void SetupEnemyReward() {
        for (int i = 0; i < MovingGroups.Length; i++) {
            MovingGroups[i].enabled = true;
        }
        // Stops the ray started for the first-completion bonus. The gem group is hidden, and
        // EnemyRewardEnumerator later refreshes this phase without gems.
        OnUpdateToken.Cancel();
        EnemyGroup.SetActive(true);
        StarGroup.SetActive(false);
        XPText.text = cachedEnemyReward.XP.ToStringFast();
        GoldText.text = cachedEnemyReward.Gold.ToStringFast();
        SkullText.text = GameControl.EnemiesKilled.ToStringFast();
        GemSeparator.SetActive(false);
        GemGroup.SetActive(false);
        Flags[0].color = EnemiesColor;
        Flags[1].color = EnemiesColor;
        FlagText.text = LanguageManager.Get("enemies_defeated");
        FirstCompletitionHerp.gameObject.SetActive(false);
    }



    void SetupLevelReward() {
        for (int i = 0; i < MovingGroups.Length; i++) {
            MovingGroups[i].enabled = true;
        }
        EnemyGroup.SetActive(false);
        StarGroup.SetActive(true);

        // Stars earned are 3 minus the enemies still on the tower. For example, one enemy gives
        // startCount 2: stars 0 and 1 join the layout and star 2 is hidden.
        startCount = 3 - GameControl.Instance.EnemiesOnTower.Count;
        for (int i = 0; i < startCount; i++) {
            BottomStars[i].cachedGameObject.SetActive(true);
            BottomStars[i].cachedTransform.SetParent(StarHorizontalLayout.transform);
        }
        for (int i = startCount; i < 3; i++) {
            BottomStars[i].cachedGameObject.SetActive(false);
        }
        XPText.text = cachedLevelReward.XP.ToStringFast();
        GoldText.text = cachedLevelReward.Gold.ToStringFast();
        GemText.text = cachedLevelReward.Premium.ToStringFast();
        GemSeparator.SetActive(true);
        GemGroup.SetActive(true);
        Flags[0].color = VictoryColor;
        Flags[1].color = VictoryColor;
        FlagText.text = string.Format(LanguageManager.Get("day_completed"), TinyData.Instance.SelectedLevelBySetting + 1);
    }

    /// <summary>
    /// Waits in scaled time, unlike the count-downs, which use unscaled time. The frame of a press
    /// ends with a yield, so one click cannot also skip the next stage. onSkip lets the caller snap
    /// an animation to its end.
    /// </summary>
    IEnumerator SkipEnumerator(float duration, Action onSkip) {
        float t = 0;
        bool skipped = false;
        while(t < duration && !skipped) {
            if (Input.GetMouseButtonDown(0)) { skipped = true; }
            t += Time.deltaTime;
            yield return null;
        }
        if(skipped && onSkip != null) { onSkip(); }
    }

    IEnumerator LevelRewardEnumerator() {
        float t = 0f;
        float f = 0;
        float denominator = 1/TransitionDelay;
        float travelTime = TransitionDelay / 2;
        bool skipped = false;
        // starSetOff counts the stars already launched. Star 1 leaves after FireDelay and star 2
        // after twice that, and each flies for half of TransitionDelay. Only star 0 carries
        // EndStarEffect.
        int starSetOff = 1;
        popped = false;
        BottomStars[0].Reparent();
        BottomStars[1].Reparent();
        BottomStars[2].Reparent();
        BottomStars[0].StartMove(travelTime, EndStarEffect);
        while (t < TransitionDelay && !skipped) {
            f = t * denominator;
            t += Time.unscaledDeltaTime;
            // Counts the level reward down from full to 0 while the stat bar still treats the
            // enemy reward as pending.
            RefreshStat(1 - f, cachedLevelReward, true, cachedEnemyReward);
            if(starSetOff == 1 && FireDelay < t) {
                BottomStars[1].StartMove(travelTime);
                starSetOff++;
            }
            if(starSetOff == 2 && FireDelay*2 < t) {
                BottomStars[2].StartMove(travelTime);
                starSetOff++;
            }
            if (Input.GetMouseButtonDown(0)) {
                skipped = true;
            }
            yield return null;
        }
        // Stars still in flight are snapped to their targets, so all of them have landed before
        // the final values are set.
        BottomStars[0].ForceFinish();
        BottomStars[1].ForceFinish();
        BottomStars[2].ForceFinish();
        RefreshStat(0, cachedLevelReward, true, cachedEnemyReward);
    }

    void EndStarEffect() {
        // popped limits the fireworks to one set per level-reward phase. Each star earned beyond
        // the first adds a PopRandom call with 0.3 or 0.6 as its second argument.
        if(!popped) {
            GUIFireWork.PopRandom(2);
            if(startCount > 1) {
                GUIFireWork.PopRandom(2, 0.3f);
            }
            if (startCount > 2) {
                GUIFireWork.PopRandom(2, 0.6f);
            }
            popped = true;
        }
        StartCoroutine(ShakeTransform.Shake(1f, 10, 10));
        AudioManagerGenerated.Assets_SoundSFX_EXPLOSION_Short_Kickback_Crackle_stereo_wav.Play();
    }

    IEnumerator EnemyRewardEnumerator() {
        float t = 0f;
        float f = 0;
        float denominator = 1/TransitionDelay;
        bool skipped = false;
        while (t < TransitionDelay && !skipped) {
            f = t * denominator;
            t += Time.unscaledDeltaTime;
            RefreshStat(1 - f, cachedEnemyReward, false);
            if (Input.GetMouseButtonDown(0)) {
                skipped = true;
            }
            yield return null;
        }
        RefreshStat(0, cachedEnemyReward, false);
    }

    /// <summary>
    /// f is the share of the reward still shown here, falling from 1 to 0. For example, Gold 100 at
    /// f 0.25 shows 25 and sets FakeGold to -25 minus the additional reward's gold. With allowGem
    /// false, the gem text and FakePremium are left unchanged.
    /// </summary>
    void RefreshStat(float f, LevelReward reward, bool allowGem, LevelReward additionalReward = null) {
        int rounded = Mathf.RoundToInt(reward.Gold * f);
        RalroRoSingleton<MenuStatGUI>.Instance.FakeGold = -rounded - (additionalReward != null ? additionalReward.Gold : 0);
        GoldText.text = rounded.ToString();
        if(allowGem) {
            rounded = Mathf.RoundToInt(reward.Premium * f);
            RalroRoSingleton<MenuStatGUI>.Instance.FakePremium = -rounded - (additionalReward != null ? additionalReward.Premium : 0);
            GemText.text = rounded.ToString();
        }
        rounded = Mathf.RoundToInt(reward.XP * f);
        RalroRoSingleton<MenuStatGUI>.Instance.FakeXP = -rounded - (additionalReward != null ? additionalReward.XP : 0);
        XPText.text = rounded.ToString();
    }

    IEnumerator OnEnd(bool levelUpped = false) {
        if (levelUpped) {
            BaseSingleton<ArrowRewardGUI>.Instance.Show();
            yield return new WaitForSeconds(BaseSingleton<ArrowRewardGUI>.Instance.Herp.Duration);
            yield return StartCoroutine(SkipEnumerator(DelayBeforeAnimation, null));
            BaseSingleton<ArrowRewardGUI>.Instance.Hide();
        }
        RemainingArrows[0].MapArrow(TinyData.Instance.Arrows[0]);
        int[] selected = TinyData.Instance.SelectedArrows;
        if(selected[0] != -1 || TinyData.SameSpecialArrow) {
            RemainingArrows[1].MapArrow(TinyData.Instance.Arrows[selected[0]]);
        }
        if (selected[1] != -1 && !TinyData.SameSpecialArrow) {
            RemainingArrows[2].MapArrow(TinyData.Instance.Arrows[selected[1]]);
        }
        RemainingArrowsText.text = LanguageManager.Get("restock");
        float t = 0;
        float f = 0;
        float denominator = 1 / TransitionDelay;
        bool skipped = false;
        // Restock animation: each arrow slot is given f rising from 0 toward 1. This loop cannot
        // be skipped.
        while (t < TransitionDelay && !skipped) {
            f = t * denominator;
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
        // Refill is offered only when no tutorial will follow.
        if (Store.CanRefill && !WillShowTutorial) {
            RefillGemText.text = Store.RefillPrice.ToStringFast();
            RefillHerp.show(()=>RefillPulse.enabled = true);
        }
        bool block = true;
        // Polls until BottomHerp's show callback clears block, so OnFinish runs only after the
        // bottom panel has finished showing.
        BottomHerp.show(() => block = false);
        while (block) { yield return null; }
        OnFinish();
    }

    /// <summary>
    /// Uses the same three conditions as OnFinish's tutorial branches, in the same order, so the
    /// two must be kept in step.
    /// </summary>
    bool WillShowTutorial {
        get {
            return (
                GameControl.CurrentLevel.PostTutorial == 2 && !TinyData.IsTutorialCompleted(2)) || TinyData.PlaySpecialArrowTutorial || TinyData.NewArrowIndex > -1;
        }
    }

    /// <summary>
    /// The first matching branch wins: post-level tutorial 2, then the special-arrow tutorial, then
    /// the new-arrow tutorial. Each adds a step-0 TutorialElement to its button, starts the
    /// sequence and pauses its advance. Only when there is no tutorial do the next-day pulse, the
    /// stat bar and the interstitial run.
    /// </summary>
    void OnFinish() {
        if(GameControl.CurrentLevel.PostTutorial == 2 && !TinyData.IsTutorialCompleted(2)){
            TutorialElement element = MenuButton.AddComponent<TutorialElement>();
            element.Step = 0;
            element.SequenceID = GameControl.CurrentLevel.PostTutorial;
            TutorialManager.StartSequence(element.SequenceID);
            TutorialManager.PauseAdvance();
        } else if(TinyData.PlaySpecialArrowTutorial) {
            TutorialElement element = SmithButton.AddComponent<TutorialElement>();
            element.Step = 0;
            element.SequenceID = 5;
            TutorialManager.StartSequence(element.SequenceID);
            TutorialManager.PauseAdvance();
        } else if(TinyData.NewArrowIndex > -1) {
            TutorialElement element = SmithButton.AddComponent<TutorialElement>();
            element.Step = 0;
            element.SequenceID = 25;
            TutorialManager.StartSequence(element.SequenceID,true);
            TutorialManager.PauseAdvance();
            // Points sequence 25's second message at the new arrow's tutorial text key.
            Tutorials.GetCachedInfo(25).Messages[1].Text.Key = Loader<ArrowDatabase>.Instance.Arrows[TinyData.NewArrowIndex].TutorialMessage.Key;
        } else {
            NextDayPulse.enabled = true;
            RalroRoSingleton<MenuStatGUI>.Instance.ActivateGUI(1, true);
            TinyAds.ShowInterstitial();
        }
    }

    public void OnMenuButton() {
        CommonButtonActions.OnMenuButton(true);
    }

    public void OnRestartButton() {
        CommonButtonActions.OnRestartButton();
    }

    public void OnSmithButton() {
        // The level is advanced before the smith is opened.
        CommonButtonActions.AdvanceLevel();
        CommonButtonActions.OnSmithButton();
    }

    public void OnNextLevelButton() {
        CommonButtonActions.OnNextLevelButton();
    }

    public void OnTryToRefill() {
        // Arrow slots are re-queried only when the refill succeeds.
        if(CommonButtonActions.OnTryToRefill()) {
            RefillAll();
        }
    }

    public void RefillAll() {
        RefillPanel.SetActive(false);
        RemainingArrows[0].RequeryArrow();
        RemainingArrows[1].RequeryArrow();
        RemainingArrows[2].RequeryArrow();
    }

    /// <summary>
    /// Base callbacks are handled first. MID_ON_UPDATE then drives the ray.
    /// </summary>
    public sealed override void OnCallback(int methodID, float time) {
        base.OnCallback(methodID, time);
        if (methodID == MID_ON_UPDATE) {
            OnUpdate(time);
        }
    }

    public sealed override void FreeTokens() {
        base.FreeTokens();
        OnUpdateToken.Cancel();
    }

    /// <summary>
    /// Cancels only this class's token, leaving base tokens untouched.
    /// </summary>
    public void FreeTokensVictoryGUI() {
        OnUpdateToken.Cancel();
    }

    public sealed override void OnDisable() {
        base.OnDisable();
        OnUpdateToken.Cancel();
    }
}
