using System;

/// <summary>
/// What an item costs or gives.
/// </summary>
public enum CurrencyType
{
    Gold,
    Gem,
    XP,
    RealMoney,
    Advert,
    SpeedUp,
    TowerCDRefill,
    NonTowerCDRefill,
    HPRefill,
    IngameArrowRefill,
    RandomArrow,
    Storage,
}

/// <summary>
/// The body part or shield zone an arrow hit.
/// </summary>
public enum HitTypeEnum
{
    Head,
    Chest,
    LegLeft,
    LegRight,
    Shield,
    ChestShield,
    HeadShield,
    Effect,
    Body,
}

/// <summary>
/// The impact effect shown where an arrow hits.
/// </summary>
public enum HitEffectTypeEnum
{
    None,
    Shield,
}

public enum ChestTypeEnum
{
    None,
    Normal,
    Rewarded,
}

/// <summary>
/// The level setting (race); the value is TinyData.SelectedSetting.
/// </summary>
public enum LevelSettingTypeEnum
{
    Man = 0,
    Dwarf = 1,
    Elf = 2,
}

public enum LevelRewardType
{
    Normal,
    First,
    Replay,
    Revisit,
}

public enum LevelRewardSourceType
{
    Enemy,
    FirstCompletition,
    Star,
}

/// <summary>
/// What an achievement category depends on; None when it depends on nothing.
/// </summary>
public enum DependencyTypeEnum
{
    None,
    Enemy,
    Arrow,
}

/// <summary>
/// Index of an enemy in EnemyDatabase.Enemies.
/// </summary>
public enum EnemyType
{
    GoblinScout = EnemyDatabase.GOBLIN_SCOUT,
    GoblinWarrior = EnemyDatabase.GOBLIN_WARRIOR,
    GoblinBomber = EnemyDatabase.GOBLIN_BOMBER,
    GoblinElite = EnemyDatabase.GOBLIN_ELITE,
    GoblinPhalanx = EnemyDatabase.GOBLIN_PHALANX,
    GoblinArcher = EnemyDatabase.GOBLIN_ARCHER,
    GoblinMiner = EnemyDatabase.GOBLIN_MINER,
    GoblinMage = EnemyDatabase.GOBLIN_MAGE,
    OrcNormal = EnemyDatabase.ORC_NORMAL,
    OrcElit = EnemyDatabase.ORC_ELIT,
    ScareCrow = EnemyDatabase.SCARE_CROW,
}

/// <summary>
/// Index of an arrow in ArrowDatabase.Arrows.
/// </summary>
public enum ArrowType
{
    Explosive = ArrowDatabase.EXPLOSIVE,
    Electric = ArrowDatabase.ELECTRIC,
    Fire = ArrowDatabase.FIRE,
    ArmorPiercing = ArrowDatabase.ARMOR_PIERCING,
    Frozen = ArrowDatabase.FROZEN,
}

/// <summary>
/// How an enemy that reaches the tower destroys it; None for enemies that only climb it.
/// </summary>
public enum TowerDestroyTypeEnum
{
    None,
    Explosion,
}

/// <summary>
/// The in-game arrow slots: slot 1 holds the special arrow; MAX is the slot count.
/// </summary>
public enum GameArrowJobEnum
{
    Special = 1,
    MAX = 2,
}

/// <summary>
/// The level's enemy paths 0-4; paths 0-2 are the upper ones, 3 and 4 the lower ones.
/// </summary>
public enum PathsEnum
{
    DownLeft = 3,
    DownRight = 4,
}

/// <summary>
/// Where a reward popup was opened from (Common.CurrentRewardPlacement).
/// </summary>
public enum RewardPlacementType
{
    Chest = 1,
}

/// <summary>
/// Bits of the reasons the bow may not shoot (ArrowSpawner.DisableShoot/EnableShoot); it shoots
/// when no bit is set. The code also uses 2 (level not started), 4 (kill camera), 16 (game over)
/// and 64 (reloading); a tutorial start lifts the level-not-started bit.
/// </summary>
public static class BowButtonState
{
    public const int Tutorial = 2;
    public const int SelectingBow = 8;
    public const int FirstFullGrab = 32;
}

/// <summary>
/// Kind of a tutorial entry (Tutorials asset), which decides how TutorialControl runs it.
/// </summary>
public enum TutorialTypeEnum
{
    Usable,
    Arrow,
    Enemy,
    First,
    NormalArrowProduction,
    SpecialArrowProduction,
    FrostArrow,
    ArmorPiercingArrow,
}

/// <summary>
/// Tutorial ids (TutorialEntry.ID) checked in the menu.
/// </summary>
public enum CurrentTutorialEnum
{
    DOUBLE_FINISH = 1,
    USE_SMITH = TutorialManager.Tutorial_Smith_ID,
    /// <summary>The frost arrow tutorial, whose first step adds the arrow to a slot.</summary>
    ADD_ARROW = TutorialManager.Tutorial_Frost_ID,
    /// <summary>The armor-piercing arrow tutorial.</summary>
    ARROW_MESSAGE = TutorialManager.Tutorial_ArmorPiercing_ID,
}

/// <summary>
/// What a tutorial element shows; both can be set.
/// </summary>
[Flags]
public enum TutorialElementTypeEnum
{
    Finger = 1,
    Message = 2,
}

/// <summary>
/// Indices of the smith tutorial's messages (Tutorials entry Tutorial_Smith), in the order the
/// steps show them.
/// </summary>
public enum SmithMessageKey
{
    LetMeShowYouWhatICanDo,
    SomeWarriorsAskedMeToSharpenTheirSwordHowItWorks,
    ImskiInput_Show,
    ImskiProgressBar,
    ButThatWillNotBeEnoughToCompleteYourFirstOrderSoIHaveToAddMoreMaterialLikeIronIngots,
    PlusButtonDuringProductionForMoreMaterial,
    ATierHelpsYouGetMoreMaterialsPerMinute,
}

/// <summary>
/// Kind of a TinyBehaviour.
/// </summary>
public enum BaseType
{
}
