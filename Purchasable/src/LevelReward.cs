using System;
using ProtoBuf;

/// <summary>
/// XP, gold and gems paid by an enemy, a level finish or a star. Award records a copy in the
/// current level's stat; the copies are paid into the save by Consume when the level ends (win or
/// defeat), so a restarted or left level pays nothing. Collect sums copies for the end screens.
/// Rules: Normal (enemy kill) and First (first finish, newly earned stars) pay; Replay (finishing
/// a level won before) and Revisit (stars earned before) pay nothing.
/// </summary>
[Serializable]
[ProtoContract]
public class LevelReward
{
    [ProtoMember(1)] public int XP;
    [ProtoMember(2)] public int Gold;
    [ProtoMember(3)] public int Premium;
    [ProtoMember(4)] public LevelRewardSourceType RewardSourceType;

    public static bool Pays(LevelRewardType type)
    {
        return type == LevelRewardType.Normal || type == LevelRewardType.First;
    }

    public LevelReward Clone()
    {
        return (LevelReward)MemberwiseClone();
    }

    /// <summary>
    /// Records this reward, tagged with its source, in GameControl.CurrentStat.
    /// </summary>
    public void Award(LevelRewardType type, LevelRewardSourceType source)
    {
        if (!Pays(type) || GameControl.CurrentStat == null)
        {
            return;
        }
        LevelReward copy = Clone();
        copy.RewardSourceType = source;
        GameControl.CurrentStat.RewardStats.Add(copy);
    }

    /// <summary>
    /// Adds this reward's amounts to target.
    /// </summary>
    public void Collect(LevelReward target, LevelRewardType type = LevelRewardType.Normal)
    {
        if (target == null || !Pays(type))
        {
            return;
        }
        target.XP += XP;
        target.Gold += Gold;
        target.Premium += Premium;
    }

    /// <summary>
    /// Pays the reward into the save through the event setters (level-up, currency repaint).
    /// </summary>
    public void Consume()
    {
        TinyData data = TinyData.Instance;
        if (XP != 0)
        {
            data.XPEvent += XP;
        }
        if (Gold != 0)
        {
            data.GoldEvent += Gold;
        }
        if (Premium != 0)
        {
            data.PremiumEvent += Premium;
        }
    }
}
