/*
 * Per-enemy-type settings read through protobuf. Each field is bound to a fixed tag number, which
 * must stay unchanged for existing data to load. Besides the plain stats, it derives a kill type,
 * a pooled prefab and movement timing from the stored values.
 */
using UnityEngine;
using ProtoBuf;
using System;
using PoolManagement;

[ProtoContract]
public class EnemyData
{
    [ProtoMember(1)] public EditorFileReference Reference;
    [ProtoMember(2)] public int UnlockOrder;
    [ProtoMember(3)] public int OverridePath = -1;
    [ProtoMember(4)] public int MaxNumberOnScreen = -1;
    [ProtoMember(5)] public bool RestrictPaths;
    [ProtoMember(6)] public bool RestrictSpawn;
    [ProtoMember(7)] public bool RestrictUniqueSpawn;
    [ProtoMember(8)] public bool Unique;
    [ProtoMember(9)] public bool Throwing;
    [ProtoMember(10)] public LevelReward Reward;
    [ProtoMember(11)] public int KillTypeInternal;
    private bool m_KillTypeCached = false;
    private ID4 m_KillType;
    public ID4 KillType 
    {
        get 
        {
            // The cast happens once and is cached, so later changes to KillTypeInternal are not
            // seen after the first read.
            if (!m_KillTypeCached) {
                m_KillTypeCached = true;
                m_KillType = (ID4)KillTypeInternal;
            }
            return m_KillType;
        }
    }
    [ProtoMember(12)] public Color Color;
    [ProtoMember(13)] public int HP;
    [ProtoMember(14)] public int HeadDMG;
    [ProtoMember(15)] public int ChestDMG;
    [ProtoMember(16)] public int LegDMG;
    [ProtoMember(17)] public int HeadShieldHP;
    [ProtoMember(18)] public int HeadShieldDMG;
    [ProtoMember(19)] public int ChestShieldHP;
    [ProtoMember(20)] public int ChestShieldDMG;
    [ProtoMember(21)] public int ShieldHP;
    [ProtoMember(22)] public int ShieldDMG;
    [ProtoMember(23)] public float StunDuration;
    [ProtoMember(24)] public float FlySpeed;
    [ProtoMember(25)] public float RunSpeed;
    [ProtoMember(26)] public float InjuredSpeed;
    [ProtoMember(27)] public float WalkSpeed;
    [ProtoMember(28)] public float ElectricSpeed;
    [ProtoMember(29)] public float TimeLow;
    [ProtoMember(30)] public float TimeHigh;
    [ProtoMember(31)] public string ResourcePath;
    public GameObject Object {
        get 
        {
            // Looked up from the object pool by path on every access; the result is not stored.
            return ObjectPool.GetGameObject(ResourcePath);
        }
    }
    
    public float GetSpeed {
        get 
        {
            // A shield above zero makes the enemy walk instead of run.
            return ShieldHP > 0 ? WalkSpeed : RunSpeed;
        }
    }

	/// <summary>
	/// Reciprocal of one percent of the current speed, which equals 100 divided by that speed. For
	/// example, RunSpeed 5 with no shield gives 20. A speed of zero yields float infinity.
	/// </summary>
	public float GetTimeSpentOnScreen { get { return 1f / ((ShieldHP > 0 ? WalkSpeed : RunSpeed) * 0.01f); } }
}
