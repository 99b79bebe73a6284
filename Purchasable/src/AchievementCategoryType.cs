/*
 * Declares the achievement categories as static ID4 fields and fills them in the static
 * constructor. Each top-level category is set from an integer between 2 and 14. Each subcategory
 * is made by indexing its parent, so Kill_Goblin_Warrior is Kill[0][1]. TinyAchievement attributes
 * tag the leaves of categories 2 to 5 with a Group equal to their root's integer, and some also
 * name the enemy or arrow value they depend on. Achievements.Consume counts events against these
 * values and then repeats the count for each value's super while one exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only static data, plus a mission helper that every caller shares.
/// </summary>
public static class AchievementCategoryType
{
    /// <summary>
    /// Set to 1 at the very end of the static constructor. Until then it holds the default ID4.
    /// </summary>
    public static readonly ID4 None;
    /// <summary>
    /// Root of the kill tree, set from 2. The goblin leaves are Kill[0][0..7], and the orc leaves
    /// are Kill[1][0..1].
    /// </summary>
    public static readonly ID4 Kill;
    /// <summary>
    /// Group 2 matches the integer that Kill is set from. The scout and the goblin parent carry no
    /// dependency.
    /// </summary>
    [TinyAchievement(Group = 2)]
    public static readonly ID4 Kill_Goblin;
    [TinyAchievement(Group = 2)]
    public static readonly ID4 Kill_Goblin_Scout;
    /// <summary>
    /// DependencyEnumValue ties this category to one EnemyType value. The attribute field is typed
    /// object, so any enum value can be stored here.
    /// </summary>
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinWarrior)]
    public static readonly ID4 Kill_Goblin_Warrior;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinBomber)]
    public static readonly ID4 Kill_Goblin_Bomber;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinElite)]
    public static readonly ID4 Kill_Goblin_Elite;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinPhalanx)]
    public static readonly ID4 Kill_Goblin_Phalanx;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinArcher)]
    public static readonly ID4 Kill_Goblin_Archer;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinMiner)]
    public static readonly ID4 Kill_Goblin_Miner;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.GoblinMage)]
    public static readonly ID4 Kill_Goblin_Mage;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.OrcNormal)]
    public static readonly ID4 Kill_Orc;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.OrcNormal)]
    public static readonly ID4 Kill_Orc_Normal;
    [TinyAchievement(Group = 2, DependencyType = DependencyTypeEnum.Enemy, DependencyEnumValue = EnemyType.OrcElit)]
    public static readonly ID4 Kill_Orc_Elite;
    /// <summary>
    /// Root set from 3. The six children follow the order Normal, ArmorPiercing, Frozen, Explosive,
    /// Fire, Electric. Every child except Normal names the matching ArrowType.
    /// </summary>
    public static readonly ID4 Shoot;
    [TinyAchievement(Group = 3)]
    public static readonly ID4 Shoot_Normal;
    [TinyAchievement(Group = 3, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.ArmorPiercing)]
    public static readonly ID4 Shoot_ArmorPiercing;
    [TinyAchievement(Group = 3, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Frozen)]
    public static readonly ID4 Shoot_Frozen;
    [TinyAchievement(Group = 3, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Explosive)]
    public static readonly ID4 Shoot_Explosive;
    [TinyAchievement(Group = 3, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Fire)]
    public static readonly ID4 Shoot_Fire;
    [TinyAchievement(Group = 3, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Electric)]
    public static readonly ID4 Shoot_Electric;
    /// <summary>
    /// Root set from 4. Every Hit leaf is in group 4 and has no dependency. Hit_Ground is Hit[1], a
    /// sibling of Hit_Enemy, not a child of it.
    /// </summary>
    public static readonly ID4 Hit;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy_Head;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy_Chest;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy_Leg;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy_Shield;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy_ChestShield;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Enemy_HeadShield;
    [TinyAchievement(Group = 4)]
    public static readonly ID4 Hit_Ground;
    /// <summary>
    /// Root set from 5. Its three leaves depend on the Frozen, Electric and Explosive arrows.
    /// </summary>
    public static readonly ID4 Death_By;
    [TinyAchievement(Group = 5, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Frozen)]
    public static readonly ID4 Death_By_Frozen;
    [TinyAchievement(Group = 5, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Electric)]
    public static readonly ID4 Death_By_Electric;
    [TinyAchievement(Group = 5, DependencyType = DependencyTypeEnum.Arrow, DependencyEnumValue = ArrowType.Explosive)]
    public static readonly ID4 Death_By_Explosive;
    /// <summary>
    /// From here to the end of the list no field has a TinyAchievement attribute. Some of these are
    /// plain roots with no children, such as Complete_Level, Spend_Gold, Spend_Gem and
    /// Buy_All_Weapon.
    /// </summary>
    public static readonly ID4 Complete_Level;
    public static readonly ID4 Finish_Level;
    public static readonly ID4 Finish_Level_Man;
    public static readonly ID4 Finish_Level_Dwarf;
    public static readonly ID4 Finish_Level_Elf;
    public static readonly ID4 Use_Special_Ability;
    public static readonly ID4 Use_Special_Ability_Tar;
    public static readonly ID4 Use_Special_Ability_Ballista;
    public static readonly ID4 Use_Special_Ability_Hammer;
    public static readonly ID4 Use_Special_Ability_Eye;
    public static readonly ID4 Use_Special_Ability_Slow;
    public static readonly ID4 Killed_By;
    public static readonly ID4 Killed_By_Goblin;
    public static readonly ID4 Killed_By_Goblin_Mage;
    public static readonly ID4 Killed_By_Goblin_Miner;
    public static readonly ID4 Killed_By_Goblin_Bomber;
    public static readonly ID4 Killed_By_Orc;
    public static readonly ID4 Spend_Gold;
    public static readonly ID4 Spend_Gem;
    public static readonly ID4 Manufacture;
    public static readonly ID4 Manufacture_Normal;
    public static readonly ID4 Manufacture_ArmorPiercing;
    public static readonly ID4 Manufacture_Frozen;
    public static readonly ID4 Manufacture_Explosive;
    public static readonly ID4 Manufacture_Fire;
    public static readonly ID4 Manufacture_Electric;
    public static readonly ID4 Buy_All_Weapon;
    public static readonly ID4 Destroy;
    public static readonly ID4 Destroy_Molotov;
    public static readonly ID4 Destroy_Fireball;

    /// <summary>
    /// The order of the assignments matters. A child is read from its parent field, so the parent
    /// must be assigned first; an unassigned static readonly parent still holds the default ID4. To
    /// add a category, put its line after its parent's line and choose an index its siblings do not
    /// already use.
    /// </summary>
    static AchievementCategoryType()
    {
        Kill = 2;
        // Index 0 under Kill. Kill_Orc below takes index 1.
        Kill_Goblin = Kill[0];
        Kill_Goblin_Scout = Kill_Goblin[0];
        Kill_Goblin_Warrior = Kill_Goblin[1];
        Kill_Goblin_Bomber = Kill_Goblin[2];
        Kill_Goblin_Elite = Kill_Goblin[3];
        Kill_Goblin_Phalanx = Kill_Goblin[4];
        Kill_Goblin_Archer = Kill_Goblin[5];
        Kill_Goblin_Miner = Kill_Goblin[6];
        Kill_Goblin_Mage = Kill_Goblin[7];
        Kill_Orc = Kill[1];
        Kill_Orc_Normal = Kill_Orc[0];
        Kill_Orc_Elite = Kill_Orc[1];
        Shoot = 3;
        Shoot_Normal = Shoot[0];
        Shoot_ArmorPiercing = Shoot[1];
        Shoot_Frozen = Shoot[2];
        Shoot_Explosive = Shoot[3];
        Shoot_Fire = Shoot[4];
        Shoot_Electric = Shoot[5];
        Hit = 4;
        Hit_Enemy = Hit[0];
        Hit_Enemy_Head = Hit_Enemy[0];
        Hit_Enemy_Chest = Hit_Enemy[1];
        Hit_Enemy_Leg = Hit_Enemy[2];
        Hit_Enemy_Shield = Hit_Enemy[3];
        Hit_Enemy_ChestShield = Hit_Enemy[4];
        Hit_Enemy_HeadShield = Hit_Enemy[5];
        Hit_Ground = Hit[1];
        Death_By = 5;
        Death_By_Frozen = Death_By[0];
        Death_By_Electric = Death_By[1];
        Death_By_Explosive = Death_By[2];
        Complete_Level = 6;
        Finish_Level = 7;
        Finish_Level_Man = Finish_Level[0];
        Finish_Level_Dwarf = Finish_Level[1];
        Finish_Level_Elf = Finish_Level[2];
        Use_Special_Ability = 8;
        Use_Special_Ability_Tar = Use_Special_Ability[0];
        Use_Special_Ability_Ballista = Use_Special_Ability[1];
        Use_Special_Ability_Hammer = Use_Special_Ability[2];
        Use_Special_Ability_Eye = Use_Special_Ability[3];
        Use_Special_Ability_Slow = Use_Special_Ability[4];
        // Set from 9. The goblin leaves give Killed_By[0][0..2], and Killed_By_Orc is
        // Killed_By[1].
        Killed_By = 9;
        Killed_By_Goblin = Killed_By[0];
        Killed_By_Goblin_Mage = Killed_By_Goblin[0];
        Killed_By_Goblin_Miner = Killed_By_Goblin[1];
        Killed_By_Goblin_Bomber = Killed_By_Goblin[2];
        Killed_By_Orc = Killed_By[1];
        Spend_Gold = 10;
        Spend_Gem = 11;
        Manufacture = 12;
        Manufacture_Normal = Manufacture[0];
        Manufacture_ArmorPiercing = Manufacture[1];
        Manufacture_Frozen = Manufacture[2];
        Manufacture_Explosive = Manufacture[3];
        Manufacture_Fire = Manufacture[4];
        Manufacture_Electric = Manufacture[5];
        Buy_All_Weapon = 13;
        Destroy = 14;
        Destroy_Molotov = Destroy[0];
        Destroy_Fireball = Destroy[1];
        None = 1;
    }

    //MISSIONS

    static List<int> buffer = new List<int>(4);
    static int[] possibleValues = new int[3] { 25, 50, 100 };

    /// <summary>
    /// The array must have at least 3 slots, or the loop throws IndexOutOfRangeException. Its first
    /// three entries are replaced with fresh Mission objects, and any later slots are left as they
    /// were.
    /// </summary>
    public static void GenerateNewMissions(Mission[] missions)
    {
        // Works on the shared static buffer, so calls from more than one place act on the same
        // list.
        buffer.Randomize(10, 0);
        for (int i = 0; i < 3; i++)
        {
            missions[i] = new Mission();
        }
    }
}
