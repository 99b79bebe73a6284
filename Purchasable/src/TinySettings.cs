/*
 * Holds server-side tuning values for chests, ads, arrow amounts and starting currency as a
 * protobuf record, read elsewhere through Loader<TinySettings>.Instance. Its Version is stored in
 * m_Version.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using System;

[ProtoContract]
public class TinySettings : ProtoLoader<TinySettings>
{
    /// <summary>
    /// Chooses how GetChestCountPerGame picks its limit.
    /// </summary>
    public enum ChestRestrictionTypeEnum { None, PerSetting }

    [ProtoMember(1)]
    public int RewardedChestPercentage;
    [ProtoMember(2)]
    public int ChestPercentage;
    [ProtoMember(3)]
    public int m_Version;
    [ProtoMember(4)]
    public List<RewardItem> RewardItems = new List<RewardItem>();
    [ProtoMember(6)]
    public int MaxChestPerGame;
    [ProtoMember(7)]
    public int NormalChestRewardConversionPercentage;
    [ProtoMember(8)]
    public int RewardDistributionPercentage;
    /// <summary>
    /// Compared with TinyData.AdCounter in GetAdRandom.
    /// </summary>
    [ProtoMember(9)]
    public int MaximumGamesWithoutAd;
    [ProtoMember(10)]
    public int AdPercentage;
    [ProtoMember(11)]
    public int NormalArrowBase;
    [ProtoMember(12)]
    public float NormalArrowLVLFactor;
    [ProtoMember(13)]
    public int SpecialArrowBase;
    [ProtoMember(14)]
    public float SpecialArrowLVLFactor;
    [ProtoMember(15)]
    public int StartGold;
    [ProtoMember(16)]
    public int StartGem;
    [ProtoMember(17)]
    public int DailyRewardResetGem;
    [ProtoMember(18)]
    public ChestRestrictionTypeEnum ChestRestrictionType;
    [ProtoMember(19)]
    public int MaxChestPerGameManSetting;
    [ProtoMember(20)]
    public int MaxChestPerGameDwarfSetting;
    [ProtoMember(21)]
    public int MaxChestPerGameElfSetting;
    [ProtoMember(22)] 
    public bool IsChestChanceStacking;
    [ProtoMember(23)]
    public int TutorialNeededForChest;
    [ProtoMember(24)]
    public int StartGoldAndroid;
    [ProtoMember(25)]
    public int StartGemAndroid;

    public override bool ServerSide { get { return true; } }

    /// <summary>
    /// Returns the Android starting values on every platform; StartGold and StartGem are not read
    /// here.
    /// </summary>
    public int StartGoldByPlatform
    {
        get { return StartGoldAndroid; }
    }

    public int StartGemByPlatform
    {
        get { return StartGemAndroid; }
    }

    /// <summary>
    /// None uses MaxChestPerGame. PerSetting picks the limit for TinyData's selected setting, and
    /// any unlisted setting falls to the man limit. An enum value outside both cases reaches the
    /// final return.
    /// </summary>
    public int GetChestCountPerGame
    {
        get
        {
            switch(ChestRestrictionType)
            {
                case ChestRestrictionTypeEnum.None:
                    return MaxChestPerGame;
                case ChestRestrictionTypeEnum.PerSetting:
                    switch (TinyData.Instance.SelectedSettingType)
                    {
                        case LevelSettingTypeEnum.Man:
                        default:
                            return MaxChestPerGameManSetting;
                        case LevelSettingTypeEnum.Dwarf:
                            return MaxChestPerGameDwarfSetting;
                        case LevelSettingTypeEnum.Elf:
                            return MaxChestPerGameElfSetting;
                    }
            }

            return MaxChestPerGame;
        }
    }

    /// <summary>
    /// Maps the loader's Version onto m_Version, protobuf member 3, so the number is saved with the
    /// settings.
    /// </summary>
    public override int Version
    {
        get { return m_Version; }
        set { m_Version = value; }
    }
}
