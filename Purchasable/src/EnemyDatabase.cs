/*
 * Protobuf-loaded table of all enemy types and their animation state info, with an integer id for
 * each type.
 */
using ProtoBuf;
using UnityEngine;
using System.Collections.Generic;
using Stores;

[ProtoContract]
public class EnemyDatabase : ProtoLoader<EnemyDatabase>
{
    /// <summary>
    /// Parallel to ENEMY_TYPE_NAMES: the entry at each index pairs a type id with its name. The ids
    /// run from 0 to 10 in order, so each id equals its own index. A new type has to go into both
    /// arrays at the same position.
    /// </summary>
    public static int[] ENEMY_TYPE_VALUES = new int[] { GOBLIN_SCOUT, GOBLIN_WARRIOR, GOBLIN_BOMBER, GOBLIN_ELITE, GOBLIN_PHALANX, GOBLIN_ARCHER, GOBLIN_MINER, GOBLIN_MAGE, ORC_NORMAL, ORC_ELIT, SCARE_CROW };
    public static string[] ENEMY_TYPE_NAMES = new string[] { "GoblinScout", "GoblinWarrior", "GoblinBomber", "GoblinElite", "GoblinPhalanx", "GoblinArcher", "GoblinMiner", "GoblinMage", "OrcNormal", "OrcElit", "ScareCrow" };
    public const int GOBLIN_SCOUT = 0;
    public const int GOBLIN_WARRIOR = 1;
    public const int GOBLIN_BOMBER = 2;
    public const int GOBLIN_ELITE = 3;
    public const int GOBLIN_PHALANX = 4;
    public const int GOBLIN_ARCHER = 5;
    public const int GOBLIN_MINER = 6;
    public const int GOBLIN_MAGE = 7;

    public const int ORC_NORMAL = 8;
    public const int ORC_ELIT = 9;
    public const int SCARE_CROW = 10;

    [ProtoMember(1)] public EnemyData[] Enemies;
    [ProtoMember(2)] public List<AnimationStateInfo> AnimationInfos = new List<AnimationStateInfo>();
}
