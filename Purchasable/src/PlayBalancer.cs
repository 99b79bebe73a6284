/*
 * Derives difficulty factors from TinyData.BalanceModifier, which is kept in 0..100. Evaluate
 * raises it after a loss and lowers it after a win. Each property scales the modifier by 0.01 and
 * a maximum, so a higher modifier gives lower speed, particle-tick and cooldown factors and longer
 * delays.
 */
using System;
using DrasaNex;
using UnityEngine;

public static class PlayBalancer
{
    public const int MODIFIERS_MIN       = 0;
    public const int MODIFIERS_MAX       = 100;
    public const float MODIFIER          = 0.01f;
    public const float HighestEnemySpeedModifier       = 0.2f;
    public const float HighestAdditionalDelayModifier  = 1f;
    public const float HighestThrowableDelayModifier   = 2f;
    public const float MaxParticleDamageModifier       = 0.3f;
    public const float MaxCooldownReduction            = 0.3f;
    private const int  LooseModifier                   = 6;

    /// <summary>
    /// At BalanceModifier 50: speed 0.9, delay 0.5, throwing delay 1, particle tick 0.85, cooldown
    /// 0.85.
    /// </summary>
    public static float EnemySpeedModifier => (1)-TinyData.Instance.BalanceModifier * MODIFIER * HighestEnemySpeedModifier;
    public static float AdditionalDelay => TinyData.Instance.BalanceModifier * MODIFIER * HighestAdditionalDelayModifier;
    public static float AdditionalDelayWhenThrowing => TinyData.Instance.BalanceModifier * MODIFIER * HighestThrowableDelayModifier;
    public static float ParticleDamageModifier => (1) -TinyData.Instance.BalanceModifier * MODIFIER * MaxParticleDamageModifier;
    public static float CooldownReduction => (1)-TinyData.Instance.BalanceModifier * MODIFIER * MaxCooldownReduction;
    /// <summary>
    /// Truncated to an integer: 0 for modifiers below 70, and 1 from 70 to 100.
    /// </summary>
    public static int SimultaniousEnemyModifier => (int)(TinyData.Instance.BalanceModifier/70f);


    public static void Evaluate(bool won = false)
    {
        // A win with 3 stars subtracts 6 and a loss adds 6; the result is then clamped to 0..100.
        TinyData.Instance.BalanceModifier += won ? -GameControl.StarCount * 2 : LooseModifier;
        TinyData.Instance.BalanceModifier =  Mathf.Clamp(TinyData.Instance.BalanceModifier, 0, MODIFIERS_MAX);
    }

    public static string PrintValues()
    {
        var val  = $"Speed Modifier: {EnemySpeedModifier}{Environment.NewLine}";
        val += $"Additional Delay: {AdditionalDelay.ToString("0.##")}{Environment.NewLine}";
        val += $"Throwing Delay: {AdditionalDelayWhenThrowing.ToString("0.##")}{Environment.NewLine}";
        val += $"Particle Tick%: {ParticleDamageModifier.ToString("0.##")}{Environment.NewLine}";
        val += $"CD%: {CooldownReduction.ToString("0.##")}{Environment.NewLine}";
        val += $"SimultaniousEnemyModifier: {SimultaniousEnemyModifier}{Environment.NewLine}";

        return val;
    }
}
