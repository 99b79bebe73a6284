using UnityEngine;

/// <summary>
/// Endless-mode side challenges that pay normal arrows (GameControl.GameArrows[0]).
/// Hit challenge: hit enemies HitCountMax times before HitTimeLeft runs out (SurvivalHitGUI).
/// Pattern challenge: every arrow shot while the pattern clock runs must hit the marked body part
/// (0 head, 1 chest, 2 leg); one dot per arrow, a wrong part fails it (SurvivalPatternGUI).
/// The GUIs run the clocks and ask for the next challenge when one ends.
/// </summary>
public static class SurvivalMode
{
    public const int MinHitCount = 3;
    public const int MaxHitCount = 6;
    public const float SecondsPerHit = 4f;
    public const float SecondsPerPatternArrow = 5f;
    /// <summary>
    /// Arrows paid per required hit / per pattern arrow.
    /// </summary>
    public const int HitRewardPerHit = 2;
    public const int PatternRewardPerArrow = 3;

    public static int HitRewardQuantity;
    public static int HitCountCurrent;
    public static int HitCountMax;
    public static float HitTimeLeft;

    public static int PatternRewardQuantity;
    public static float PatternTimeLeft;
    public static int PatternTarget;
    public static int PatternIndex;
    public static int PatternLength;
    /// <summary>
    /// Arrows spawned while this is set count toward the pattern (Arrow.Initialize copies it).
    /// </summary>
    public static bool IsArrowsCountAsPattern;

    public static void Initialize()
    {
        IsArrowsCountAsPattern = false;
        GenerateNewHit();
        GenerateNewPattern();
    }

    public static void GenerateNewHit()
    {
        HitCountMax = Random.Range(MinHitCount, MaxHitCount + 1);
        HitCountCurrent = 0;
        HitTimeLeft = HitCountMax * SecondsPerHit;
        HitRewardQuantity = HitCountMax * HitRewardPerHit;
        RalroRoSingleton<SurvivalHitGUI>.Instance.Initialize();
    }

    public static void GenerateNewPattern()
    {
        IsArrowsCountAsPattern = false;
        PatternTarget = Random.Range(0, 3);
        PatternIndex = 0;
        PatternLength = RalroRoSingleton<SurvivalPatternGUI>.Instance.Signals.Length;
        PatternTimeLeft = PatternLength * SecondsPerPatternArrow;
        PatternRewardQuantity = PatternLength * PatternRewardPerArrow;
        RalroRoSingleton<SurvivalPatternGUI>.Instance.Initialize(PatternTarget);
    }

    /// <summary>
    /// Called by HitEvent for every arrow that hits an enemy in endless mode.
    /// </summary>
    public static void Evaluate(BaseEnemy enemy, HitTypeEnum hitType, bool isPattern)
    {
        if (HitTimeLeft > 0 && HitCountCurrent < HitCountMax)
        {
            HitCountCurrent++;
            RalroRoSingleton<SurvivalHitGUI>.Instance.Refresh();
            if (HitCountCurrent == HitCountMax)
            {
                RalroRoSingleton<SurvivalHitGUI>.Instance.StartAward();
            }
        }

        if (!isPattern || !IsArrowsCountAsPattern || PatternTimeLeft <= 0 || PatternIndex >= PatternLength)
        {
            return;
        }

        if (BodyPart(hitType) == PatternTarget)
        {
            RalroRoSingleton<SurvivalPatternGUI>.Instance.MarkSuccess(PatternIndex);
            PatternIndex++;
            if (PatternIndex == PatternLength)
            {
                IsArrowsCountAsPattern = false;
                RalroRoSingleton<SurvivalPatternGUI>.Instance.StartAward();
            }
        }
        else
        {
            IsArrowsCountAsPattern = false;
            RalroRoSingleton<SurvivalPatternGUI>.Instance.ColorizeTarget(PatternTarget, false);
            RalroRoSingleton<SurvivalPatternGUI>.Instance.MarkFail(PatternIndex);
            PatternIndex = PatternLength;
        }
    }

    /// <summary>
    /// 0 head, 1 chest, 2 leg (both sides), -1 for shields and the rest.
    /// </summary>
    static int BodyPart(HitTypeEnum hitType)
    {
        switch (hitType)
        {
            case HitTypeEnum.Head:
                return 0;
            case HitTypeEnum.Chest:
                return 1;
            case HitTypeEnum.LegLeft:
            case HitTypeEnum.LegRight:
                return 2;
            default:
                return -1;
        }
    }
}
