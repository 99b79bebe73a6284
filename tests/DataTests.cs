/*
 * Runs game code against the shipped data assets. The scene objects that would come from prefabs
 * are built by hand, and the tests check the save data and images that result.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Jobs that run on the shipped data assets.
    public class DataTests
    {
        [Fact]
        public void Spending_gold_completes_an_achievement_that_pays_gems()
        {
            World.Fresh();
            TinyData save = TestData.NewSave();
            // The pop-up (a prefab, engine content) is busy with another achievement: this one waits.
            var popup = new GameObject("AchievementNotificationGUI").AddComponent<AchievementNotificationGUI>();
            // Sets the pop-up's private isActive flag by reflection, so the pop-up counts as
            // already showing.
            typeof(AchievementNotificationGUI).GetField("isActive", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popup, true);
            save.Gold = 100000;
            int gems = save.Premium;

            // Subtracting 100000 from GoldEvent is the spending that should complete an
            // achievement and add its gems to Premium.
            save.GoldEvent -= 100000;

            Assert.NotEmpty(save.CompletedAchievements);
            Assert.True(save.Premium > gems);
        }

        [Fact]
        public void A_won_day_of_the_story_map_shows_its_picture()
        {
            World.Fresh();
            TinyData save = TestData.NewSave();
            save.CompletedLevels.Add(new CompletedLevel { StarCount = 3 });
            // The story map and its day tile (prefabs, engine content).
            new GameObject("StoryGUI", typeof(RectTransform)).AddComponent<StoryGUI>();
            var day = new GameObject("Day").AddComponent<DayFragmentGUI>();
            day.DayText = new GameObject("DayText").AddComponent<Text>();
            day.LevelImage = new GameObject("LevelImage", typeof(RectTransform)).AddComponent<RuntimeImage>();
            var star = new GameObject("Star", typeof(RectTransform)).AddComponent<RuntimeImage>();
            // The same star object fills all three star slots.
            day.Stars = new List<RuntimeImage> { star, star, star };

            // Day 0 matches the one completed level, the three-star level added above.
            day.Setup(0);

            Assert.NotNull(day.LevelImage.textureObj);
        }
    }
}
