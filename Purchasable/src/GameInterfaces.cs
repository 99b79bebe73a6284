using RalroRo;
using UnityEngine;

/// <summary>
/// A field effect an enemy stands in (fire, frost, electricity, explosion, jump marker). The enemy
/// starts it on every overlap check, stops it when it no longer overlaps an effect with the same
/// ID, and force-enables the next one after a frozen or electric status ends.
/// </summary>
public interface IEffect
{
    int ID { get; }

    BaseEnemy.StatusEffect EffectType { get; }

    void StartEffect(BaseEnemy enemy);

    void StopEffect(BaseEnemy enemy);

    void ForceEnableEffect(BaseEnemy enemy);
}

/// <summary>
/// A trap an enemy can step into.
/// </summary>
public interface ITraps
{
    void OnTrapped(BaseEnemy enemy);
}

/// <summary>
/// Marks something arrows can hit (the enemies).
/// </summary>
public interface IHit
{
}

/// <summary>
/// An enemy projectile that an arrow destroys in flight.
/// </summary>
public interface IDestroyableEnemyProjectile
{
    void DestroySelf(Arrow arrow);
}

/// <summary>
/// Draws the message of a tutorial element (for example the smith's speech bubble).
/// </summary>
public interface IMessageDrawer
{
    void Draw(TutorialElement element);

    void Close();
}

/// <summary>
/// Reports achievement progress to a platform's achievement service.
/// </summary>
public interface AchievementsFactory
{
    /// <summary>
    /// percentage: 0 to 100.
    /// </summary>
    void Report(Achievement achievement, float percentage);
}

/// <summary>
/// A graphic that draws from the RuntimeAtlas.
/// </summary>
public interface IRuntimeAtlasElement
{
    /// <summary>
    /// The image of bundleObject drawn with material is in the atlas at uvRect (normalised). A null
    /// bundleObject means there is no image: the element draws a plain quad over uvRect.
    /// </summary>
    void OnImageLoaded(RalroRoBundleObject bundleObject, Material material, Rect uvRect, bool imageLoaded);

    /// <summary>
    /// The atlas texture was replaced by a larger one; the element takes the new texture.
    /// </summary>
    void OnRuntimeAtlasSizeChanged();
}
