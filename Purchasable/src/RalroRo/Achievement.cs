/*
 * Defines an achievement whose progress is a counter keyed by ID4 and whose completion is recorded
 * by ID, both kept in collections reached through TinyData.Instance. Achievements that share an
 * ID4 read and write the same counter, each capped by its own Value. CheckCompletition moves an
 * achievement into the completed set once its counter reaches Value.
 */
using RalroRo.Extensions;
using RalroRo.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace RalroRo
{
    /// <summary>
    /// Represents an achievement and the player's progress towards completing it
    /// </summary>
    [System.Serializable]
    public class Achievement : AchievementBase
    {
        public bool Disabled;
        public string ID;
        [ID4(BaseType = typeof(AchievementCategoryType))]
        public int ID4;
        public int Value;
        public LanguageKey Name;
        public LanguageKey Description;
        [JsonIgnore(JsonIgnoreWhen.AlwaysSerialize)]
        public LanguageKey InCompletedDescription => new LanguageKey(Description.Key + "_incomplete");
        public RalroRoBundleObject IconBundleObject;
        [Range(0, 100)]
        public int Point = 1;
        public AchievementPlatformID PlatformID;
        public int Reward;

        /// <summary>
        /// These hide the base statics, so code using Achievement reaches TinyData's collections
        /// instead of the base class's.
        /// </summary>
        public static new Dictionary<int, int> AchievementTypeCount => TinyData.Instance.AchievementTypeCount;
        public static new HashSet<string> CompletedAchievements => TinyData.Instance.CompletedAchievements;

        [JsonIgnore(JsonIgnoreWhen.AlwaysSerialize)]
        public float Completition
        {
            get
            {
                if (AchievementTypeCount.ContainsKey(ID4))
                {
                    // Ratio of the capped count to Value: with Value 10, a count of 4 gives 0.4
                    // and a count of 15 gives 1.
                    return Mathf.Clamp01((CompletedCount / (float)Value));
                }

                return 0;
            }
        }
        [JsonIgnore(JsonIgnoreWhen.AlwaysSerialize)]
        public int CompletedCount
        {
            get
            {
                if (AchievementTypeCount.ContainsKey(ID4))
                {
                    return Mathf.Min(AchievementTypeCount[ID4], Value);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (AchievementTypeCount.ContainsKey(ID4))
                {
                    // Storing min(value, Value) means an achievement with a smaller Value can
                    // lower a counter it shares with others of the same ID4.
                    AchievementTypeCount[ID4] = Mathf.Min(value, Value);
                }
                else
                {
                    AchievementTypeCount.Add(ID4, Mathf.Min(value, Value));
                }
            }
        }

        [JsonIgnore(JsonIgnoreWhen.AlwaysSerialize)]
        public bool Completed => CompletedAchievements.Contains(ID);

        public bool CheckCompletition()
        {
            // Returns true only on the call that first adds ID; later calls return false even
            // though the count still meets Value.
            if (!CompletedAchievements.Contains(ID) && AchievementTypeCount.ContainsKey(ID4) && AchievementTypeCount[ID4] >= Value)
            {
                CompletedAchievements.Add(ID);
                return true;
            }

            return false;
        }
    }
}
