/*
 * Protobuf-serialised records of player progress: per-level statistics with the end reason, arrows
 * and rewards, star counts of completed levels, and a daily set of three missions.
 * DailyMissionManager rebuilds the mission set once its stored day is older than the current UTC
 * date. It sends gameplay events first to Achievements and then to matching missions. It also
 * walks each event type's super chain, so parent categories count too. Claiming a finished mission
 * credits its reward to the premium event balance and saves.
 */
using RalroRo.Helpers;

#region References
using System;
using System.Collections.Generic;
using ProtoBuf;
#endregion

/// <summary>
/// ProtoInclude tag 1 lets a LevelStat be written and read back through a BaseStat reference.
/// Protobuf tags must stay fixed for saved data to load.
/// </summary>
[ProtoContract]
[ProtoInclude(1, typeof(LevelStat))]
public class BaseStat
{
}

[Serializable]
[ProtoContract]
public class LevelStat: BaseStat
{
    #region Enum

    public enum EndTypeEnum
    {
        Win,
        GameOver,
        Smith,
        Restart,
        Menu,
    }
    #endregion

    #region Properties

    [ProtoMember(1)]
    public List<int> EnemiesKilled = new List<int>();
    [ProtoMember(2)]
    public List<ArrowStat> ArrowsStats = new List<ArrowStat>();
    /// <summary>
    /// The end reason is stored as an int for serialisation, and EndType casts it back. Reordering
    /// EndTypeEnum would change how saved values are read.
    /// </summary>
    [ProtoMember(3)]
    public int EndTypeInternal;
    [ProtoMember(4)]
    public List<LevelReward> RewardStats = new List<LevelReward>();
    /// <summary>
    /// This field is not a ProtoMember, so protobuf does not write it. SetEndType raises it.
    /// </summary>
    public bool Saved;

    
    /// <summary>
    /// Returns a fresh instance on every read.
    /// </summary>
    public static LevelStat GetNew
    {
        get
        {
            return new LevelStat();
        }
    }

    public EndTypeEnum EndType
    {
        get
        {
            return (EndTypeEnum)EndTypeInternal;
        }
    }
    #endregion

    /// <summary>
    /// Records how the level ended, marks the stat as saved, then reports to analytics, so
    /// analytics sees the final end type.
    /// </summary>
    internal void SetEndType(EndTypeEnum type)
    {
        EndTypeInternal = (int)type;
        Saved = true;

        TinyAnalytics.TrackLevelFinish(this);
    }
}

[Serializable]
[ProtoContract]
public class CompletedLevel
{
    #region Properties

    [ProtoMember(1)]
    public int StarCount;
    [ProtoMember(2)]
    public List<LevelStat> LevelStats = new List<LevelStat>();

    #endregion

    #region Helpers

    public bool IsFirstTry
    {
        get
        {
            // True while no star has been earned on the level.
            return StarCount == 0;
        }
    }

    #endregion
}

[Serializable]
[ProtoContract]
public class ArrowStat
{
    #region Properties

    [ProtoMember(1)]
    public int ArrowType;

    [ProtoMember(2)]
    public bool DidHit;

    [ProtoMember(3)]
    public int HitTypeInternal;

    #endregion

    #region Helper methods

    /// <summary>
    /// Wraps HitTypeInternal, which protobuf stores as a plain int.
    /// </summary>
    public HitTypeEnum HitType
    {
        get
        {
            return (HitTypeEnum)HitTypeInternal;
        }

        set
        {
            HitTypeInternal = (int)value;
        }
    }

    #endregion
}

[ProtoContract]
public class DailyMission
{
    /// <summary>
    /// Holds DateTime ticks taken from UtcNow when the set is created.
    /// </summary>
    [ProtoMember(1)]
    public long Day;

    [ProtoMember(2)]
    public Mission[] Missions;

    public bool NeedNew
    {
        get
        {
            // Compares only calendar dates, so a set created at any time today stays current until
            // the UTC date rolls over. A Day of 0 is year 1 and needs a new set.
            return new DateTime(Day).Date < DateTime.UtcNow.Date;
        }
    }

    public bool IsValid
    {
        get
        {
            // A null array, a null entry or an entry with Type 0 makes the set invalid. An empty
            // array passes.
            if (Missions == null) return false;

            for (int i = 0; i < Missions.Length; i++)
            {
                if (Missions[i] == null || Missions[i].Type == 0)
                    return false;
            }
            return true;
        }
    }
}

[ProtoContract]
public class Mission
{
    [ProtoMember(1)]
    public int Type;

    [ProtoMember(2)]
    public int CompletitionValue;

    [ProtoMember(3)]
    public int CurrentValue;

    [ProtoMember(4)]
    public bool Claimed;

    [ProtoMember(5)]
    public int Reward;

    public void Increment()
    {
        // Stops counting at the target, so this method never moves CurrentValue past
        // CompletitionValue.
        if (IsComplete)
            return;

        CurrentValue++;
    }

    public bool IsComplete
    {
        get
        {
            // A target of 0 counts as complete from the start.
            return CurrentValue >= CompletitionValue;
        }
    }

    public void Claim()
    {
        // The Claimed flag keeps the reward from being credited twice.
        if (Claimed)
            return;

        Claimed = true;
        TinyData.Instance.PremiumEvent += Reward;
        TinyData.Save(false);
    }
}

public static class DailyMissionManager
{
    public static void CheckValidity()
    {
        var dm = TinyData.Instance.DailyMission;

        // The set is replaced only when a new UTC day has begun, so progress within the same day
        // is kept.
        if (dm.NeedNew)
        {
            CreateNewDailyMission();
        }
    }

    public static void CreateNewDailyMission()
    {
        var mission = new DailyMission
        {
            Day = DateTime.UtcNow.Ticks,
            Missions = new Mission[3]
        };

        // Builds three fixed missions: 50 shots, 50 goblin kills and 3 completed levels.
        for (int i = 0; i < 3; i++)
        {
            var m = new Mission();
            switch (i)
            {
                case 0:
                    m.Type = (int)AchievementCategoryType.Shoot;
                    m.CompletitionValue = 50;
                    break;
                case 1:
                    m.Type = (int)AchievementCategoryType.Kill_Goblin;
                    m.CompletitionValue = 50;
                    break;
                case 2:
                    m.Type = (int)AchievementCategoryType.Complete_Level;
                    m.CompletitionValue = 3;
                    break;
                default:
                    break;
            }
            // The reward scales the target by RewardPer1 of the mission data whose ID4 equals the
            // type. For example, a RewardPer1 of 2 on the 50-shot mission gives 100.
            m.Reward = Convert.ToInt32(m.CompletitionValue * ScriptableObjectBase<Missions>.Instance.MissionDatas.Find(p => p.ID4 == m.Type).RewardPer1);
            mission.Missions[i] = m;
        }

        // Replaces the stored set, discarding progress and claims from the previous one.
        TinyData.Instance.DailyMission = mission;
    }

    #region Debug purpose

    /// <summary>
    /// Debug helper that leaves each mission one step short of its target.
    /// </summary>
    static void SetMissionsTo99()
    {
        if (TinyData.Instance.DailyMission == null) return;

        for (int i = 0; i < TinyData.Instance.DailyMission.Missions.Length; i++)
        {
            TinyData.Instance.DailyMission.Missions[i].CurrentValue = TinyData.Instance.DailyMission.Missions[i].CompletitionValue - 1;
        }
    }

    /// <summary>
    /// Debug helper that puts each mission exactly at its target.
    /// </summary>
    static void SetMissionsTo100()
    {
        if (TinyData.Instance.DailyMission == null) return;

        for (int i = 0; i < TinyData.Instance.DailyMission.Missions.Length; i++)
        {
            TinyData.Instance.DailyMission.Missions[i].CurrentValue = TinyData.Instance.DailyMission.Missions[i].CompletitionValue;
        }
    }
    #endregion

    /// <summary>
    /// Achievements receive the full value, but daily missions are asked to count a single step.
    /// </summary>
    internal static void Consume(ID4 type, int value = 1)
    {
        Achievements.Consume(type, value);
        INTERNAL_Consume(type, 1);
    }

    /// <summary>
    /// Advances by one step each incomplete mission whose type equals this one, whatever value is
    /// given. It then repeats for the super type, so one event can count toward both a specific and
    /// a broader mission.
    /// </summary>
    public static void INTERNAL_Consume(ID4 type, int value = 1)
    {
        var missions = TinyData.Instance.DailyMission.Missions;
        for (int i = 0, count = missions.Length; i < count; i++)
        {
            var mission = missions[i];
            if (((ID4)mission.Type) == type && !mission.IsComplete)
            {
                mission.Increment();
            }
        }

        if (type.hasSuper)
        {
            INTERNAL_Consume(type.super, value);            
        }
    }
}
