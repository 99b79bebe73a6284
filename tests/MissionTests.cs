/*
 * Drives daily missions and achievements through game calls on a fresh world: WinLevel stands for
 * a won level and Achievements.Consume for counted events. The achievement test swaps in its own
 * two-entry Achievements asset and puts the real one back in a finally block, so later tests see
 * the game's data.
 */
using System;
using System.Reflection;
using RalroRo;
using Xunit;

namespace Tests
{
    // Daily missions (MissionsGUI) and achievements, progressed by the game's own events.
    public class MissionTests
    {
        static void WinLevel()
        {
            GameControl.CurrentStat = LevelStat.GetNew;
            TinyData.Win(new Level(), 3);
        }

        // A new day gets three missions with rewards from the Missions data; wins count towards the
        // level mission, which is claimed once for its gems.
        [Fact]
        public void Daily_missions_are_created_progressed_by_wins_and_claimed_once()
        {
            World.Fresh();
            Assert.False(TinyData.HasClaimableDailMission);

            Mission[] missions = TinyData.Instance.DailyMission.Missions;
            // Order matters: missions[2] below is taken as the Complete_Level mission.
            Assert.Equal(new[] { (int)AchievementCategoryType.Shoot, (int)AchievementCategoryType.Kill_Goblin, (int)AchievementCategoryType.Complete_Level },
                Array.ConvertAll(missions, m => m.Type));
            Assert.Equal(DateTime.UtcNow.Date, new DateTime(TinyData.Instance.DailyMission.Day).Date);
            Mission levels = missions[2];
            MissionData data = Missions.Instance.MissionDatas.Find(p => p.ID4 == levels.Type);
            // The reward is the target of 3 times RewardPer1, rounded by Convert.ToInt32 to the
            // nearest even integer on a tie: a RewardPer1 of 2.5 gives 7.5, hence 8.
            Assert.Equal(Convert.ToInt32(3 * data.RewardPer1), levels.Reward);

            // Four wins against a target of three: the next assert shows progress stops at the
            // target.
            for (int i = 0; i < 4; i++)
                WinLevel();

            Assert.Equal(3, levels.CurrentValue);
            Assert.True(levels.IsComplete);
            Assert.True(TinyData.HasClaimableDailMission);
            int gems = TinyData.Instance.Premium;
            // The second Claim must pay nothing; the premium check counts the reward once.
            levels.Claim();
            levels.Claim();
            Assert.Equal(gems + levels.Reward, TinyData.Instance.Premium);
            Assert.False(TinyData.HasClaimableDailMission);
        }

        // Yesterday's missions are replaced, progress and all; today's are kept.
        [Fact]
        public void Missions_of_an_earlier_day_are_replaced()
        {
            World.Fresh();
            DailyMissionManager.CheckValidity();
            WinLevel();
            Assert.Equal(1, TinyData.Instance.DailyMission.Missions[2].CurrentValue);
            DailyMissionManager.CheckValidity();
            Assert.Equal(1, TinyData.Instance.DailyMission.Missions[2].CurrentValue);

            // Moving the stored day back one day makes the next check treat the missions as stale.
            TinyData.Instance.DailyMission.Day = DateTime.UtcNow.AddDays(-1).Ticks;
            DailyMissionManager.CheckValidity();

            Assert.Equal(0, TinyData.Instance.DailyMission.Missions[2].CurrentValue);
        }

        // A count reaches the category and its parents; an achievement completes once, pays its gems
        // once, and is kept in the save.
        [Fact]
        public void Achievement_counts_up_the_category_chain_and_pays_once()
        {
            World.Fresh();
            // The pop-up is a GUI prefab (engine content, absent here); one already on screen
            // queues the next.
            var popup = new UnityEngine.GameObject("AchievementNotificationGUI").AddComponent<AchievementNotificationGUI>();
            // isActive is private to the GUI class, so reflection sets it on the added component.
            typeof(AchievementNotificationGUI).GetField("isActive", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popup, true);
            Achievements saved = Achievements.Instance;
            var achievements = UnityEngine.ScriptableObject.CreateInstance<Achievements>();
            achievements.AchievementList.Add(new Achievement { ID = "goblins", ID4 = AchievementCategoryType.Kill_Goblin, Value = 3, Reward = 5 });
            achievements.AchievementList.Add(new Achievement { ID = "scouts", ID4 = AchievementCategoryType.Kill_Goblin_Scout, Value = 3, Reward = 7 });
            Achievements.Instance = achievements;
            try
            {
                int gems = TinyData.Instance.Premium;
                // Two scout kills give Kill_Goblin_Scout 2 and its parent Kill_Goblin 2, both
                // short of 3, so no gems yet.
                Achievements.Consume(AchievementCategoryType.Kill_Goblin_Scout, 2);
                Assert.Equal(gems, TinyData.Instance.Premium);

                // One warrior kill raises Kill_Goblin to 3 and Kill to 3, completing "goblins" for
                // 5 gems; the scouts count stays 2.
                Achievements.Consume(AchievementCategoryType.Kill_Goblin_Warrior);
                Assert.True(Achievements.Contains("goblins"));
                Assert.False(Achievements.Contains("scouts"));
                Assert.Equal(gems + 5, TinyData.Instance.Premium);
                Assert.Equal(3, TinyData.Instance.AchievementTypeCount[AchievementCategoryType.Kill]);

                // A fourth goblin kill puts Kill_Goblin at 4, yet the completed achievement pays
                // nothing more and its completion stays at 1.
                Achievements.Consume(AchievementCategoryType.Kill_Goblin_Warrior);
                Assert.Equal(gems + 5, TinyData.Instance.Premium);
                Assert.Equal(1f, achievements.AchievementList[0].Completition);
                Assert.Equal(2f / 3f, achievements.AchievementList[1].Completition, 5);

                // After the reload Kill_Goblin reads 3, not the 4 in memory, so the saved count is
                // the one written when "goblins" completed.
                StorageManager.ClearAll();
                TinyData.RecacheInstance();
                Assert.True(Achievements.Contains("goblins"));
                // Saved with the completion.
                Assert.Equal(3, TinyData.Instance.AchievementTypeCount[AchievementCategoryType.Kill_Goblin]);
            }
            finally
            {
                Achievements.Instance = saved;
            }
        }
    }
}
