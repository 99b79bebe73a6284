/*
 * Checks that a chest reward prepared twice keeps its amount instead of shrinking again, and that
 * advancing past the last level stops at level 71 in setting 2.
 */
using Xunit;

namespace Tests
{
    public class RewardTests
    {
        [Fact]
        public void A_chest_reward_is_the_same_on_every_popup()
        {
            World.Fresh();
            using (new TestData().Use(new TinySettings { NormalChestRewardConversionPercentage = 50 }))
            {
                TestData.NewSave();
                var gold = new RewardItem { RewardType = CurrencyType.Gold, Reward = 200 };

                gold.Prepare(false);
                // With 50% conversion, 200 gold prepares to 100; a second Prepare(false) gives 100
                // again, not 50, and Prepare(true) gives the full 200.
                Assert.Equal(100, gold.RewardInt);
                gold.Prepare(false);
                Assert.Equal(100, gold.RewardInt);
                gold.Prepare(true);
                Assert.Equal(200, gold.RewardInt);
            }
        }

        [Fact]
        public void Next_level_after_the_last_level_stays_in_the_last_setting()
        {
            World.Fresh();
            TinyData save = TestData.NewSave();
            save.SelectedLevel = 70;

            CommonButtonActions.AdvanceLevel();
            Assert.Equal(71, save.SelectedLevel);
            CommonButtonActions.AdvanceLevel();

            Assert.Equal(71, save.SelectedLevel);
            Assert.Equal(2, save.SelectedSetting);
        }
    }
}
