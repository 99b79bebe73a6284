/*
 * Holds the player's saved progress and options as one protobuf record, read lazily through
 * Instance and dropped from the cache by every Save, so the next read goes back to StorageManager.
 * OnCreateNew builds a fresh profile, and OnReBuild steps an older one's Version up one migration
 * at a time until it equals VERSION_NUMBER. Game code changes state through the static helpers and
 * the Event properties, which also repaint the menu, report spending to daily missions or raise
 * level-up flags. Callers must call Save where a helper does not. Win and Defeat close a played
 * level and save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using System.Linq;

[ProtoContract]
public class TinyData : ISyncableObject, IOnCreateNew, IOnReBuild
{
    public const int RELEASE_VERSION_NUMBER = 3;
    public const int FIRST_UPDATE_VERSION_NUMBER = 4;//21.02.2016
    public const int SECOND_UPDATE_VERSION_NUMBER = 5;//10.03.2016
    public const int THIRD_UPDATE_VERSION_NUMBER = 6;
    public const int FOURTH_UPDATE_VERSION_NUMBER = 7; // New Achievement System
    public const int FIFTH_UPDATE_VERSION_NUMBER = 8; // New Shop System and local weapons per bow
    /// <summary>
    /// With this set to 7, the migration loop in OnReBuild stops after the step for version 6, and
    /// FIFTH_UPDATE_VERSION_NUMBER is never reached.
    /// </summary>
    public const int VERSION_NUMBER = TinyData.FOURTH_UPDATE_VERSION_NUMBER;

    /// <summary>
    /// Levels live in one list split into settings of 24, so index 30 is level 6 of setting 1; Win
    /// stops adding entries at 72 levels.
    /// </summary>
    public const int LevelPerSetting = 24;
    /// <summary>
    /// These four statics are not serialized; OnLevelUp sets them and ResetStaticVariables clears
    /// them at the start of Win and Defeat.
    /// </summary>
    public static bool PlaySpecialArrowTutorial;
    public static bool HasNewContent;
    public static bool DidLevelUpWithLastWin;
    public static int NewArrowIndex;

    #region static variables

    static TinyData s_Instance;//Overriding save data behaviour

    #endregion

    #region data variables

    /// <summary>
    /// Each ProtoMember number identifies its field in saved data, so a number must not be reused
    /// or changed, or existing saves would load into the wrong fields.
    /// </summary>
    [ProtoMember(1)]
    public string               TimeStamp;
    [ProtoMember(2)]
    public int                  Version;
    [ProtoMember(3)]
    public float                Music;
    [ProtoMember(4)]
    public float                Sound;
    [ProtoMember(5)]
    public List<CompletedLevel> CompletedLevels = new List<CompletedLevel>();
    [ProtoMember(6)]
    public int                  CurrentGameVersion;
    [ProtoMember(7)]
    public int                  SelectedSetting;
    [ProtoMember(9)]
    public int                  SelectedLevel;
    /// <summary>
    /// Read only by migration step 1, which moves its IDs into TutorialsSeen and then clears it.
    /// </summary>
    [ProtoMember(10)]
    public List<int>            TutorialSeen = new List<int>(); // kullanýlmýyor ama direkt silince version sistemi bozuluyor
    /// <summary>
    /// Bit set of seen tutorial IDs, updated through the AddBit, RemoveBit and HasBit helpers.
    /// </summary>
    [ProtoMember(110)]
    public int                  TutorialsSeen;
    [ProtoMember(11)]
    public int                  Gold;
    [ProtoMember(12)]
    public int                  Premium;
    [ProtoMember(13)]
    public int                  XP;
    [ProtoMember(15)]
    public bool                 BloodMode;
    [ProtoMember(16)]
    public bool                 Parallax;
    [ProtoMember(18)]
    public bool                 TargetFocus;
    [ProtoMember(19)]
    public float                Sensitivity;
    [ProtoMember(20)]
    public bool                 Curve;
    [ProtoMember(30)]
    public DailyMission         DailyMission;
    [ProtoMember(40)]
    public HashSet<string>      CompletedAchievements = new HashSet<string>();  // achievements that are played accross all difficulties
    [ProtoMember(41)]
    public Dictionary<int, int> AchievementTypeCount = new Dictionary<int, int>(); // specialized data for achievements 
    [ProtoMember(42)]
    public string               UserID; // for cloud backup
    [ProtoMember(43)]
    public bool                 AdDisabled;
    [ProtoMember(44)]
    public int                  AdCounter;  // Ads play after defeats until certain threshold.
    [ProtoMember(50)]
    public int                  LevelOrderNumber; // Used for chests
    [ProtoMember(61)]
    public bool                 GCAutoSignIn;
    [ProtoMember(62)]
    public bool                 InvertControl;
    /// <summary>
    /// Sized to one entry per trap in TrapDatabase by migration step 6; OnCreateNew leaves it
    /// empty.
    /// </summary>
    [ProtoMember(63)]
    public TrapUpgradeData[]    TrapUpgrades = new TrapUpgradeData[0];
    [ProtoMember(64)]
    public List<TrapJob>        TrapJobs = new List<TrapJob>();
    [ProtoMember(65)]
    public bool                 InvertCamera;
    [ProtoMember(70)]
    public int                  PurchaseID; // solved for revive purchase bug
    [ProtoMember(80)]
    public int                  EnemiesKilledCount;
    [ProtoMember(81)]
    public int                  ArrowsShot;
    [ProtoMember(82)]
    public int                  ArrowsHit;
    [ProtoMember(106)]
    public int                  BalanceModifier;

    /// <summary>
    /// One priority per TinySettings.RewardItems entry, filled with 10 by migration step 2 and
    /// moved by NotifyChestCollect.
    /// </summary>
    [ProtoMember(107)]
    public List<int>            ChestPriorty = new List<int>();  // The lower the number, the first it will be in the list.
    [ProtoMember(108)]
    public int                  OriginalVersion;
    [ProtoMember(109)]
    public List<int>            CompensationsCollected = new List<int>();
    [ProtoMember(1000)]
    public int                  SmithLevel;  // No longer used
    [ProtoMember(1001)]
    public List<SpecialArrow>   SmithJobs = new List<SpecialArrow>();  // No longer used
    [ProtoMember(2000)]
    public List<SpecialArrow>   Arrows = new List<SpecialArrow>();
    /// <summary>
    /// Two slots holding indexes into Arrows, with -1 meaning the slot is empty.
    /// </summary>
    [ProtoMember(2001)]
    public int[]                SelectedArrows = new int[0];
    /// <summary>
    /// OnCreateNew creates 15 bows and starts indexes 0, 5 and 10 bought and equipped.
    /// </summary>
    [ProtoMember(2002)]
    public Bow[]                BowList = new Bow[0];

    #endregion
    
    #region Tutorial

    /// <summary>
    /// Clears every bit, so IsTutorialCompleted is false for all IDs afterwards; nothing is saved
    /// here.
    /// </summary>
    public static void ResetTutorials()
    {
        Instance.TutorialsSeen = 0;
    }

    public static void RemoveTutorial(int tutorialID)
    {
        Instance.TutorialsSeen = Instance.TutorialsSeen
            .RemoveBit(tutorialID);
    }

    public static void MarkTutorialCompleted(int tutorialID)
    {
        Instance.TutorialsSeen = Instance.TutorialsSeen
            .AddBit(tutorialID);
    }

    public static bool IsTutorialCompleted(int tutorialID)
    {
        return Instance.TutorialsSeen.HasBit(tutorialID);
    }

    #endregion

    #region Ad Handling

    /// <summary>
    /// Resetting to 0 and saving restarts the count that GetAdRandom compares against
    /// MaximumGamesWithoutAd.
    /// </summary>
    internal static void ConsumeAdCount()
    {
        Instance.AdCounter = 0;
        Save();
    }

    /// <summary>
    /// Each read adds one to AdCounter. With a maximum of 3 and the counter at 1, a read gives 2
    /// and false and saves, and the next gives 3 and true. The true path neither saves nor resets,
    /// so later reads stay true until ConsumeAdCount runs.
    /// </summary>
    public static bool GetAdRandom
    {
        get
        {
            Instance.AdCounter++;
            if (Instance.AdCounter >= Loader<TinySettings>.Instance.MaximumGamesWithoutAd)
            {
                return true;
            }
            Save();
            return false;
        }
    }

    #endregion

    #region Chest Keeping

    /// <summary>
    /// Returns the current number, then advances the field: 4 is returned and 5 is stored. The
    /// change is kept only when Save runs later.
    /// </summary>
    public static int GetLevelOrderNumber
    {
        get
        {
            return Instance.LevelOrderNumber++;
        }
    }

    public static int GetPurchaseID
    {
        get
        {
            return Instance.PurchaseID++;
        }
    }

    public bool IsCompensationCollected(int id)
    {
        return CompensationsCollected.Contains(id);
    }

    #endregion

    #region EquipmentKeeping

    /// <summary>
    /// True only when both slots hold the same index and it is not -1; assumes SelectedArrows has
    /// two entries.
    /// </summary>
    public static bool SameSpecialArrow
    {
        get
        {
            return Instance.SelectedArrows[0] != -1 && Instance.SelectedArrows[0] == Instance.SelectedArrows[1];
        }
    }

    /// <summary>
    /// Clears equipped slots whose arrow ran out. When both slots share one arrow, slot 1 is tested
    /// against the bow-specific CurrentQuantityByCurrentBowIfSameType and slot 0 against Quantity,
    /// so either can be cleared alone. Otherwise each filled slot is cleared when its Quantity is 0
    /// or less. Nothing is saved.
    /// </summary>
    public static void RemoveInvalidEquippedItems()
    {
        // Removing arrow
        if (SameSpecialArrow)
        {
            if (Instance.Arrows[Instance.SelectedArrows[1]].CurrentQuantityByCurrentBowIfSameType <= 0)
            {
                Instance.SelectedArrows[1] = -1;
            }
            if (Instance.Arrows[Instance.SelectedArrows[0]].Quantity <= 0)
            {
                Instance.SelectedArrows[0] = -1;
            }
        }
        else
        {
            for (int i = 0; i < 2; ++i)
            {
                if (Instance.SelectedArrows[i] == -1) continue;
                if (Instance.Arrows[Instance.SelectedArrows[i]].Quantity <= 0)
                {
                    Instance.SelectedArrows[i] = -1;
                }
            }
        }
    }

    /// <summary>
    /// Claiming raises the priority by one, skipping lowers it by one, and it never drops below 1;
    /// e.g. 10 becomes 9 when skipped, and 1 stays 1.
    /// </summary>
    internal void NotifyChestCollect(int rewardIndex, bool isClaimed)
    {
        ChestPriorty[rewardIndex] = Mathf.Max(1, ChestPriorty[rewardIndex] + (isClaimed ? 1 : -1));
    }

    /// <summary>
    /// Checks every mission after GetMissionsSafe has run DailyMissionManager.CheckValidity, and is
    /// true when any mission is complete but unclaimed.
    /// </summary>
    public static bool HasClaimableDailMission
    {
        get
        {
            bool result = false;
            foreach (var item in Instance.GetMissionsSafe)
            {
                result |= item.IsComplete && !item.Claimed;
            }
            return result;
        }
    }

    Mission[] GetMissionsSafe
    {
        get
        {
            DailyMissionManager.CheckValidity();
            return DailyMission.Missions;
        }
    }

    #endregion

    #region Properties for UI

    /// <summary>
    /// Scales the stored value by 40 for display, so the default 0.05 shows as "2".
    /// </summary>
    public string SensitivityFormatted
    {
        get { return (Sensitivity * 40.0f).ToString("0.#"); }
    }

    public string MusicFormatted
    {
        get { return Music.ToString("0.#"); }
    }

    public string SoundFormatted
    {
        get { return Sound.ToString("0.#"); }
    }

    /// <summary>
    /// Position inside the current setting, e.g. SelectedLevel 30 gives 6.
    /// </summary>
    public int SelectedLevelBySetting
    {
        get
        {
            return SelectedLevel % TinyData.LevelPerSetting;
        }
    }

    public LevelSettingTypeEnum SelectedSettingType
    {
        get
        {
            return (LevelSettingTypeEnum)SelectedSetting;
        }
    }

    public int XPEvent
    {
        get { return XP; }
        // Levels are compared before and after, so OnLevelUp fires once even when several levels
        // are gained, and never when XP falls. XP is written first, so CurrentLevel inside
        // OnLevelUp sees the new value when this object is the cached Instance.
        set
        {
            int oldLevel = TinyData.LevelForXP(XP);
            int newLevel = TinyData.LevelForXP(value);
            XP = value;
            if (oldLevel < newLevel)
            {
                OnLevelUp();
            }
        }
    }

    public int GoldEvent
    {
        get { return Gold; }
        // Every change repaints the menu. Only a decrease also reports the spent amount to daily
        // missions and plays the coin sound, e.g. 500 to 350 reports 150. PremiumEvent follows the
        // same flow for gems. Nothing is saved here.
        set
        {
            int deltaGold = value - Gold;
            Gold = value;
            OnGoldChanged(value);
            if (deltaGold < 0)
            {
                DailyMissionManager.Consume(AchievementCategoryType.Spend_Gold, -deltaGold);
                AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_purchase_coins_wav.Play();
            }
        }
    }

    /// <summary>
    /// Highest setting index with any level entry, e.g. 25 entries give (25 - 1) / 24 = 1.
    /// </summary>
    public static int MaxSetting
    {
        get { return Mathf.Max(0, (Instance.CompletedLevels.Count - 1) / TinyData.LevelPerSetting); }
    }

    /// <summary>
    /// Points the selection at the newest entry, e.g. 30 entries select level 29 in setting 1.
    /// </summary>
    internal static void SelectLastLevel()
    {
        Instance.SelectedSetting = (Instance.CompletedLevels.Count - 1) / TinyData.LevelPerSetting;
        Instance.SelectedLevel = Instance.CompletedLevels.Count - 1;
    }

    public int PremiumEvent
    {
        get { return Premium; }
        set
        {
            int deltaPremium = value - Premium;
            Premium = value;
            OnPremiumChanged(value);
            if (deltaPremium < 0)
            {
                DailyMissionManager.Consume(AchievementCategoryType.Spend_Gem, -deltaPremium);
                AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_purchase_gems_wav.Play();
            }
        }
    }

    /// <summary>
    /// The repaint is skipped until MenuStatGUI is initialized, so changes made before the menu
    /// exists are only stored.
    /// </summary>
    void OnGoldChanged(int value)
    {
        if (MenuStatGUI.Initialized)
        {
            MenuStatGUI.Instance.RepaintGold(value);
        }
    }

    void OnPremiumChanged(int value)
    {
        if (MenuStatGUI.Initialized)
        {
            MenuStatGUI.Instance.RepaintPremium(value);
        }
    }

    /// <summary>
    /// A new profile starts with one entry, and the first win on it adds a second, so more than one
    /// entry means a level has been won.
    /// </summary>
    public static bool IsFirstTutorialCompleted
    {
        get
        {
            return Instance.CompletedLevels.Count > 1; // Why? because its always have atleast due to second completition
        }
    }

    #endregion

    #region Cloud and Login Handling

    public string GetTimeStamp()
    {
        return this.TimeStamp;
    }

    public void SetTimeStamp(string currentTime)
    {
        this.TimeStamp = currentTime;
    }

    public void SetCloudTimeStamp(string saveTimeStamp)
    {
    }

    /// <summary>
    /// Called from both OnCreateNew and OnReBuild, so Global.UserId is set from whichever profile
    /// was created or loaded.
    /// </summary>
    public void ConfigureLogin()
    {
        Global.UserId = this.UserID;
        Debug.Log("Configuring UserID: " + Global.UserId);
    }

    #endregion 

    public void OnReBuild()
    {
        Debug.Log("Loading UserID: " + UserID);
        ConfigureLogin();

        // Each pass applies the step for the current Version and then adds one, so a save at
        // version 1 runs steps 1 through 6 in order. Versions with no case, such as 0 and 3 to 5,
        // only advance.
        while (Version < VERSION_NUMBER)
        {
            int oldVersion = Version;
            switch (Version)
            {
                case 0:
                    break;
                case 1:
                    // Moves the old list of seen tutorial IDs into the bit set and empties the
                    // list; BalanceModifier is set to 100.
                    BalanceModifier = 100;
                    for (int i = 0; i < TutorialSeen.Count; i++)
                    {
                        TutorialsSeen = TutorialsSeen.AddBit(TutorialSeen[i]);
                    }

                    TutorialSeen.Clear();
                    break;
                case 2:
                    // Rebuilds the priorities from scratch with one entry of 10 per reward item,
                    // dropping any earlier values.
                    this.ChestPriorty.Clear();
                    var rewardIndexes = Loader<TinySettings>.Instance.RewardItems;
                    for (int i = 0; i < rewardIndexes.Count; i++)
                    {
                        ChestPriorty.Add(10);
                    }
                    break;
                case TinyData.THIRD_UPDATE_VERSION_NUMBER:
                    // Folds each level's LevelStats into the three lifetime totals, skipping null
                    // levels and stats, then nulls LevelStats. A stat with 5 arrows, 3 of which
                    // hit, adds 5 shot and 3 hit.
                    for (int i = 0; i < CompletedLevels.Count; i++)
                    {
                        CompletedLevel level = CompletedLevels[i];
                        if (level == null)
                            continue;
                        for (int j = 0; j < level.LevelStats.Count; j++)
                        {
                            LevelStat stat = level.LevelStats[j];
                            if (stat == null)
                                continue;

                            // Enemies Kill Count
                            EnemiesKilledCount += stat.EnemiesKilled.Count;

                            // Arrows Shot Count
                            ArrowsShot += stat.ArrowsStats.Count;

                            // Arrows Hit Count
                            ArrowsHit += stat.ArrowsStats.Count((ArrowStat a) => { return a.DidHit; });
                        }

                        level.LevelStats = null;
                    }

                    // Replaces TrapUpgrades with fresh entries, one per trap, discarding whatever
                    // the array held.
                    TrapUpgrades = new TrapUpgradeData[Loader<TrapDatabase>.Instance.Traps.Length];
                    for (int i = 0; i < TrapUpgrades.Length; i++)
                    {
                        TrapUpgrades[i] = new TrapUpgradeData();
                    }
                    break;
            }
            Version++;

            Debug.Log("Successfully updated version: " + oldVersion + " -> " + Version);
        }
    }

    public void OnCreateNew()
    {
        // Each new profile gets a fresh GUID as its user ID.
        this.UserID = Guid.NewGuid().ToString();
        Debug.Log("Creating new UserID: " + UserID);

        ConfigureLogin();

        // One empty entry makes level 0 playable; Win appends the next entry.
        this.CompletedLevels.Add(new CompletedLevel());

        // Arrow 0, internal type 0, starts marked seen with the normal quantity of bow info 0,
        // while the other five keep default values. OnLevelUp reads Arrows[1], the type 4 entry.
        this.Arrows.Add(new SpecialArrow { InternalType = 0, Quantity = ScriptableObjectBase<Bows>.Instance.BowInfos[0].NormalArrowQuantity, Seen = true });
        this.Arrows.Add(new SpecialArrow { InternalType = 4 });
        this.Arrows.Add(new SpecialArrow { InternalType = 5 });
        this.Arrows.Add(new SpecialArrow { InternalType = 2 });
        this.Arrows.Add(new SpecialArrow { InternalType = 1 });
        this.Arrows.Add(new SpecialArrow { InternalType = 3 });

        this.BowList = new Bow[15];
        for (int i = 0; i < 15; ++i)
        {
            this.BowList[i] = new Bow();
        }
        this.BowList[0].Bought = true;
        this.BowList[0].Equipped = true;
        this.BowList[0].Seen = true;

        this.BowList[5].Equipped = true;
        this.BowList[5].Bought = true;
        this.BowList[5].Seen = true;

        this.BowList[10].Equipped = true;
        this.BowList[10].Bought = true;
        this.BowList[10].Seen = true;

        this.Gold = Loader<TinySettings>.Instance.StartGoldByPlatform;
        this.Premium = Loader<TinySettings>.Instance.StartGemByPlatform;
        this.SelectedArrows = new int[2] { -1, -1 };


        this.Sound = 1.0f;
        this.Music = 1.0f;
        this.BloodMode = false;
        this.Parallax = true;
        this.Sensitivity = 0.05f;
        this.TargetFocus = true;
        this.DailyMission = new DailyMission
        {
            Missions = new Mission[3] { new Mission(), new Mission(), new Mission() }
        };
        // Version starts at 0, so when OnReBuild runs on this data it applies every migration,
        // which is what fills ChestPriorty and TrapUpgrades for a new profile. OriginalVersion
        // keeps the version the profile was created under.
        Version = 0;
        OriginalVersion = TinyData.VERSION_NUMBER;
    }

    #region Properties
    public int StarCount
    {
        get
        {
            int starCount = 0;
            for (int i = 0; i < CompletedLevels.Count; ++i)
            {
                starCount += CompletedLevels[i].StarCount;
            }
            return starCount;
        }
    }

    /// <summary>
    /// A setting numbered n unlocks once there are more than n * 24 entries. For n = 1 that means
    /// 25 entries, which Win adds after the last level of setting 0.
    /// </summary>
    public static bool IsSettingUnlocked(LevelSettingTypeEnum type)
    {
        return Instance.CompletedLevels.Count > (int)type * TinyData.LevelPerSetting;
    }

    public int LastLevel
    {
        get { return CompletedLevels.Count; }
    }

    public int LastLevelBySettings
    {
        get { return CompletedLevels.Count % TinyData.LevelPerSetting; }
    }

    public int LastSeenSetting
    {
        get
        {
            return Mathf.Clamp(CompletedLevels.Count / TinyData.LevelPerSetting, 0, 2);
        }
    }

    public string LastSeenSettingName
    {
        get
        {
            switch (LastSeenSetting)
            {
                case (int)LevelSettingTypeEnum.Man:
                    return LanguageManager.Get("name_man");
                case (int)LevelSettingTypeEnum.Dwarf:
                    return LanguageManager.Get("name_dwarf");
                case (int)LevelSettingTypeEnum.Elf:
                    return LanguageManager.Get("name_elf");
            }
            return LanguageManager.Get("name_man");
        }
    }

    #endregion

    #region static getters
    public static int XPForLevel(int level)
    {
        return ScriptableObjectBase<ExperienceSettings>.Instance.RequiredXPForLevel[level];
    }

    public static int TotalXPForLevel(int level)
    {
        return ScriptableObjectBase<ExperienceSettings>.Instance.TotalXPForLevel[level];
    }

    /// <summary>
    /// Returns the index of the first total-XP threshold above xp, or the last level past them all;
    /// levels are zero-based.
    /// </summary>
    public static int LevelForXP(int xp)
    {
        // The default is the last index, kept when xp reaches every threshold. With totals 100,
        // 250 and 500, xp 120 stops at index 1 and xp 600 keeps 2; an empty list gives -1.
        int levelIndex = ScriptableObjectBase<ExperienceSettings>.Instance.TotalXPForLevel.Count - 1;
        for (int i = 0, length = ScriptableObjectBase<ExperienceSettings>.Instance.TotalXPForLevel.Count; i < length; ++i)
        {
            if (ScriptableObjectBase<ExperienceSettings>.Instance.TotalXPForLevel[i] > xp)
            {
                levelIndex = i;
                break;
            }
        }
        return levelIndex;
    }

    // CurrentLevel is 0 based
    public static int CurrentLevel
    {
        get
        {
            return LevelForXP(Instance.XP);
        }
    }

    public static string CurrentLevelString
    {
        get { return (CurrentLevel + 1).ToStringFast(); }
    }

    #endregion

    #region saving
    public static TinyData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = StorageManager.Data<TinyData>();
                // Runs on each reload, so the parallax option is reapplied to ParallaxCamera after
                // every Save.
                ParallaxCamera.DisableParallax = !s_Instance.Parallax;
            }
            return s_Instance;
        }
    }

    public static string NextSceneName
    { 
        get { return LevelSettings.GetSceneNameFromSetting(Instance.SelectedSetting); } 
    }

    public static string SelectedArrow0
    {
        get { return Instance.SelectedArrows[0] >= 0 ? Instance.Arrows[Instance.SelectedArrows[0]].Info.ID : "none"; }
    }

    public static string SelectedArrow1
    {
        get { return Instance.SelectedArrows[1] >= 0 ? Instance.Arrows[Instance.SelectedArrows[1]].Info.ID : "none"; }
    }

    /// <summary>
    /// Writes the record and clears the cached instance so the next Instance read reloads it.
    /// TinyCloud.ClassBackup starts only when toCloud is true.
    /// </summary>
    public static void Save(bool toCloud = false)
    {
        StorageManager.Save<TinyData>(toCloud);
        RecacheInstance();

        if (toCloud)
        {
            TinyCloud.ClassBackup();
        }
    }

    public static bool HasSave()
    {
        return StorageManager.HasLocalSave<TinyData>();
    }

    public static void RecacheInstance()
    {
        s_Instance = null;
    }
    #endregion 

    #region Score Rules

    /// <summary>
    /// All rewards are chosen from the star count saved before this run, which is why StarCount is
    /// raised only after them.
    /// </summary>
    public static void Win(Level currentLevel, int starCount)
    {
        ResetStaticVariables();

        CompletedLevel level = Instance.CompletedLevels[Instance.SelectedLevel];
        GameControl.IsFirstTry = level.IsFirstTry;

        // A new entry is added only when the won level is the newest one and the next index is
        // still below 72, so winning level 71 adds nothing.
        if (Instance.SelectedLevel == (Instance.CompletedLevels.Count - 1) && (Instance.SelectedLevel + 1) < LevelPerSetting * 3)
        {
            Instance.CompletedLevels.Add(new CompletedLevel());
        }
        currentLevel.FinishReward.Award(level.StarCount == 0 ? LevelRewardType.First : LevelRewardType.Replay, LevelRewardSourceType.FirstCompletition);

        for (int i = 0; i < 3; ++i)
        {
            // Star i is First only when newly earned: the old count was at most i and this run's
            // count is above i. With an old count of 1 and a new count of 3, star 0 gets Revisit
            // and stars 1 and 2 get First.
            currentLevel.StarRewards[i].Award(level.StarCount <= i && i < starCount ? LevelRewardType.First : LevelRewardType.Revisit, LevelRewardSourceType.Star);
        }


        level.StarCount = System.Math.Max(level.StarCount, starCount);
        GameControl.CurrentStat.SetEndType(LevelStat.EndTypeEnum.Win);

        for (int i = 0; i < GameControl.CurrentStat.RewardStats.Count; ++i)
        {
            GameControl.CurrentStat.RewardStats[i].Consume();
        }

        DailyMissionManager.Consume(AchievementCategoryType.Complete_Level, 1);
        CheckStoryFinishedAchievements();
        Save();
    }

    /// <summary>
    /// Records the loss, consumes the run's reward stats and saves; progress and stars are left
    /// unchanged.
    /// </summary>
    public static void Defeat(Level currentLevel)
    {
        ResetStaticVariables();

        CompletedLevel level = Instance.CompletedLevels[Instance.SelectedLevel];

        GameControl.CurrentStat.SetEndType(LevelStat.EndTypeEnum.GameOver);

        for (int i = 0; i < GameControl.CurrentStat.RewardStats.Count; ++i)
        {
            GameControl.CurrentStat.RewardStats[i].Consume();
        }
        Save();
    }

    static void CheckStoryFinishedAchievements()
    {
        // Indexes 23, 47 and 71 are the last levels of the three settings, and the count checks
        // keep each index in range. This runs on every win, so once such a level has a star, each
        // later win reports it again.
        if (Instance.CompletedLevels.Count >= LevelPerSetting && Instance.CompletedLevels[23].StarCount > 0)
        {
            DailyMissionManager.Consume(AchievementCategoryType.Finish_Level_Man, 1);
        }
        if (Instance.CompletedLevels.Count >= LevelPerSetting * 2 && Instance.CompletedLevels[47].StarCount > 0)
        {
            DailyMissionManager.Consume(AchievementCategoryType.Finish_Level_Dwarf, 1);
        }
        if (Instance.CompletedLevels.Count >= LevelPerSetting * 3 && Instance.CompletedLevels[71].StarCount > 0)
        {
            DailyMissionManager.Consume(AchievementCategoryType.Finish_Level_Elf, 1);
        }
    }

    static void ResetStaticVariables()
    {
        TinyData.PlaySpecialArrowTutorial = false;
        TinyData.HasNewContent = false;
        TinyData.DidLevelUpWithLastWin = false;
        TinyData.NewArrowIndex = -1;
    }

    void OnLevelUp()
    {
        DidLevelUpWithLastWin = true;
        // Flags the special-arrow tutorial when tutorial 5 is unseen and Arrows[1] is enabled.
        PlaySpecialArrowTutorial = !TinyData.IsTutorialCompleted(5) && this.Arrows[1].IsEnabled;

        // Scans five bow infos per unlocked setting, so MaxSetting 1 checks bows 0 to 9, flagging
        // new content when one unlocks at the new level.
        int maxLevel = (MaxSetting + 1) * 5;
        for (int i = 0; i < maxLevel; ++i)
        {
            var info = ScriptableObjectBase<Bows>.Instance.BowInfos[i];
            if (info.LevelRequirement == CurrentLevel)
            {
                HasNewContent = true;
            }
        }

        int arrowCount = Loader<ArrowDatabase>.Instance.Arrows.Length;
        // When several arrows unlock at the same level, NewArrowIndex ends on the highest index.
        for (int i = 0; i < arrowCount; ++i)
        {
            if (Loader<ArrowDatabase>.Instance.Arrows[i].LevelRequirement == CurrentLevel)
            {
                HasNewContent = true;
                NewArrowIndex = i;
            }
        }
    }

    #endregion
}
