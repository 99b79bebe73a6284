/*
 * Exercises the end-of-level economy on the shared save. Wins and defeats pay the collected kill
 * rewards plus finish and star rewards, and Collect totals rewards by type. The play balancer
 * moves its modifier after each result, chest rewards are filtered by whether they can take
 * effect, and a save survives being read back after the cache is cleared. RewardedLevel pays 100
 * gold and 10 gems for the finish and 1 gold per star, so each gold change in the assertions
 * splits into finish, stars and kills.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    // The end of a level (TinyData.Win/Defeat as GameControl calls them), its rewards, the play
    // balancer, chest rewards and the save that keeps it all.
    public class ScoreTests
    {
        static Level RewardedLevel()
        {
            var level = new Level { FinishReward = new LevelReward { Gold = 100, Premium = 10 } };
            for (int i = 0; i < 3; i++)
                level.StarRewards[i] = new LevelReward { Gold = 1 };
            return level;
        }

        // The first win opens the next level and pays the finish reward and the stars it earns with
        // the kills; a replay pays the kills and only the stars it newly earns.
        [Fact]
        public void Win_pays_first_finish_and_new_stars_and_a_replay_only_the_kills_and_new_stars()
        {
            World.Fresh();
            TinyData data = TinyData.Instance;
            int gold = data.Gold, gems = data.Premium;
            // Each simulated game starts with a new LevelStat, and the Enemy-sourced award before
            // Win stands for the kills collected during play.
            GameControl.CurrentStat = LevelStat.GetNew;
            new LevelReward { Gold = 4 }.Award(LevelRewardType.Normal, LevelRewardSourceType.Enemy);

            // A one-star win on the first level opens the next one, giving two completed entries,
            // and pays 100 finish + 1 star + 4 kills in gold, plus 10 gems.
            TinyData.Win(RewardedLevel(), 1);

            Assert.Equal(2, TinyData.Instance.CompletedLevels.Count);
            Assert.Equal(1, TinyData.Instance.CompletedLevels[0].StarCount);
            Assert.Equal(gold + 100 + 1 + 4, TinyData.Instance.Gold);
            Assert.Equal(gems + 10, TinyData.Instance.Premium);
            Assert.Equal(LevelStat.EndTypeEnum.Win, GameControl.CurrentStat.EndType);
            Assert.True(GameControl.IsFirstTry);

            gold = TinyData.Instance.Gold;
            GameControl.CurrentStat = LevelStat.GetNew;
            new LevelReward { Gold = 4 }.Award(LevelRewardType.Normal, LevelRewardSourceType.Enemy);
            // A replay with three stars pays only stars two and three, which are new, so gold
            // rises by 2 + 4 for kills and the finish reward is not paid again.
            TinyData.Win(RewardedLevel(), 3);

            Assert.Equal(2, TinyData.Instance.CompletedLevels.Count);
            Assert.Equal(3, TinyData.Instance.CompletedLevels[0].StarCount);
            Assert.Equal(gold + 2 + 4, TinyData.Instance.Gold);
            Assert.False(GameControl.IsFirstTry);

            gold = TinyData.Instance.Gold;
            GameControl.CurrentStat = LevelStat.GetNew;
            // The same three stars with no kills awarded bring nothing new, so gold is unchanged.
            TinyData.Win(RewardedLevel(), 3);
            Assert.Equal(gold, TinyData.Instance.Gold);
        }

        // A defeat pays the kills, opens nothing and records the game over.
        [Fact]
        public void Defeat_pays_only_the_kills()
        {
            World.Fresh();
            int gold = TinyData.Instance.Gold;
            GameControl.CurrentStat = LevelStat.GetNew;
            new LevelReward { Gold = 4, XP = 1 }.Award(LevelRewardType.Normal, LevelRewardSourceType.Enemy);
            // A Replay-type award is collected as well, yet the defeat pays only the Normal enemy
            // gold and XP, so gold rises by 4, not 54.
            new LevelReward { Gold = 50 }.Award(LevelRewardType.Replay, LevelRewardSourceType.FirstCompletition);

            TinyData.Defeat(RewardedLevel());

            Assert.Equal(gold + 4, TinyData.Instance.Gold);
            Assert.Equal(1, TinyData.Instance.XP);
            // The single entry is the current level with zero stars, and no next level is opened.
            Assert.Single(TinyData.Instance.CompletedLevels);
            Assert.Equal(0, TinyData.Instance.CompletedLevels[0].StarCount);
            Assert.Equal(LevelStat.EndTypeEnum.GameOver, GameControl.CurrentStat.EndType);
        }

        // The end screens sum only the rewards that pay.
        [Fact]
        public void Collect_sums_paying_rewards_only()
        {
            var total = new LevelReward();
            var reward = new LevelReward { XP = 2, Gold = 3, Premium = 1 };
            // There are four typed calls, yet the totals are exactly twice the reward, so only two
            // of them add; passing a null total must not throw.
            reward.Collect(total);
            reward.Collect(total, LevelRewardType.First);
            reward.Collect(total, LevelRewardType.Replay);
            reward.Collect(total, LevelRewardType.Revisit);
            reward.Collect(null);
            Assert.Equal(4, total.XP);
            Assert.Equal(6, total.Gold);
            Assert.Equal(2, total.Premium);
        }

        // Losses make the next games easier (+6, at most 100), wins harder by two per star; the
        // spawn limit drops by one from 70 on.
        [Fact]
        public void Balancer_eases_after_losses_and_tightens_after_wins()
        {
            World.Fresh();
            TinyData.Instance.BalanceModifier = 66;
            // One loss from 66 adds 6 to reach 72, which crosses 70 and so cuts the spawn limit by
            // one.
            PlayBalancer.Evaluate(false);
            Assert.Equal(72, TinyData.Instance.BalanceModifier);
            Assert.Equal(1, PlayBalancer.SimultaniousEnemyModifier);
            // Five more losses would reach 102 but are capped at 100, and at 100 enemies run at
            // 0.8 speed.
            for (int i = 0; i < 5; i++)
                PlayBalancer.Evaluate(false);
            Assert.Equal(100, TinyData.Instance.BalanceModifier);
            Assert.Equal(0.8f, PlayBalancer.EnemySpeedModifier, 5);

            // A level's controller with no enemy on the tower: three stars.
            new UnityEngine.GameObject("GameControl").AddComponent<GameControl>();
            // A three-star win lowers the modifier by 2 per star: 100 − 6 = 94.
            PlayBalancer.Evaluate(true);
            Assert.Equal(94, TinyData.Instance.BalanceModifier);
            TinyData.Instance.BalanceModifier = 3;
            // From 3, a three-star win would give −3, but the modifier stops at 0, and below 70
            // the spawn limit cut is gone.
            PlayBalancer.Evaluate(true);
            Assert.Equal(0, TinyData.Instance.BalanceModifier);
            Assert.Equal(0, PlayBalancer.SimultaniousEnemyModifier);
        }

        // Normal chests give only gold, gems, XP and (in the menu) arrows; rewarded chests offer a
        // speed-up only for a running normal-arrow job, and XP only while it gives no level-up.
        [Fact]
        public void Chest_rewards_are_offered_only_where_they_can_take_effect()
        {
            World.Fresh();
            // The test runs outside a level, so menu-only rewards such as arrows count for normal
            // chests.
            GameControl.IsPlaying = false;
            Assert.True(new RewardItem { RewardType = CurrencyType.Gold }.CanUse(ChestTypeEnum.Normal));
            Assert.True(new RewardItem { RewardType = CurrencyType.RandomArrow }.CanUse(ChestTypeEnum.Normal));
            Assert.False(new RewardItem { RewardType = CurrencyType.Storage }.CanUse(ChestTypeEnum.Normal));
            Assert.True(new RewardItem { RewardType = CurrencyType.Storage }.CanUse(ChestTypeEnum.Rewarded));
            // Random arrows pass for a normal chest in the menu, but CanUseInAction refuses them.
            Assert.False(new RewardItem { RewardType = CurrencyType.RandomArrow }.CanUseInAction());

            var speedUp = new RewardItem { RewardType = CurrencyType.SpeedUp };
            // With no smith job a speed-up is not offered, and a fire-arrow job alone is not
            // enough; it becomes usable only once a normal-arrow job is added.
            Assert.False(speedUp.CanUse(ChestTypeEnum.Rewarded));
            TinyData.Instance.SmithJobs.Add(new SpecialArrow { InternalType = ArrowDatabase.FIRE });
            Assert.False(speedUp.CanUse(ChestTypeEnum.Rewarded));
            TinyData.Instance.SmithJobs.Insert(0, new SpecialArrow { InternalType = ArrowDatabase.NORMAL });
            Assert.True(speedUp.CanUse(ChestTypeEnum.Rewarded));

            int needed = TinyData.XPForLevel(0);
            // Sized so that even multiplied by 1.25 it stays below the level-0 threshold: with
            // needed 101, 100 / 1.25 − 1 = 79, and 79 × 1.25 = 98.75.
            var xp = new RewardItem { RewardType = CurrencyType.XP, Reward = (needed - 1) / 1.25f - 1 };
            Assert.True(xp.CanUse(ChestTypeEnum.Normal));
            xp.Reward = needed;
            Assert.False(xp.CanUse(ChestTypeEnum.Rewarded));
        }

        // Everything a session changes survives a new process reading the save.
        [Fact]
        public void Save_round_trip_keeps_progress_queues_and_missions()
        {
            World.Fresh();
            TinyData data = TinyData.Instance;
            // The daily missions are set up before the win so that the win can count toward
            // mission 2, which is checked after reading back.
            DailyMissionManager.CheckValidity();
            GameControl.CurrentStat = LevelStat.GetNew;
            // The two completed entries, asserted as {3, 0}, come from this win, and data is read
            // again after it before the edits below.
            TinyData.Win(new Level(), 3);
            data = TinyData.Instance;
            data.Gold = 1234;
            data.XP = 56;
            data.BalanceModifier = 42;
            data.SelectedArrows[1] = 2;
            data.BowList[1].Bought = true;
            data.SmithJobs.Add(new SpecialArrow { InternalType = 1, Quantity = 1, EndTick = 99, Duration = 7 });
            data.TrapJobs.Add(new TrapJob { InternalType = 2, Quantity = 1, EndTick = 98 });
            data.TrapUpgrades[2].Add();
            data.CompletedAchievements.Add("a");
            data.AchievementTypeCount[AchievementCategoryType.Kill_Goblin] = 3;
            TinyData.MarkTutorialCompleted(5);
            TinyData.Save();
            string userId = data.UserID;

            // Clearing storage's cache and recaching forces a read from storage, as a new process
            // would.
            StorageManager.ClearAll();
            TinyData.RecacheInstance();
            TinyData read = TinyData.Instance;

            Assert.NotSame(data, read);
            Assert.Equal(userId, read.UserID);
            Assert.Equal(TinyData.VERSION_NUMBER, read.Version);
            Assert.Equal(new[] { 3, 0 }, read.CompletedLevels.ConvertAll(l => l.StarCount).ToArray());
            Assert.Equal(1234, read.Gold);
            Assert.Equal(56, read.XP);
            Assert.Equal(42, read.BalanceModifier);
            // Only index 1 was set, and index 0 reads back as −1.
            Assert.Equal(new[] { -1, 2 }, read.SelectedArrows);
            Assert.True(read.BowList[1].Bought);
            // Bow 5 equipped and the six arrows are not set here, so these checks show that values
            // of a new save also survive.
            Assert.True(read.BowList[5].Equipped);
            Assert.Equal(6, read.Arrows.Count);
            Assert.Equal(99, read.SmithJobs[0].EndTick);
            Assert.Equal(7, read.SmithJobs[0].Duration);
            Assert.Equal(98, read.TrapJobs[0].EndTick);
            Assert.Equal(1, read.TrapUpgrades[2].Quantity);
            Assert.Contains("a", read.CompletedAchievements);
            Assert.Equal(3, read.AchievementTypeCount[AchievementCategoryType.Kill_Goblin]);
            Assert.True(TinyData.IsTutorialCompleted(5));
            Assert.Equal(1, read.DailyMission.Missions[2].CurrentValue);
            Assert.False(read.DailyMission.NeedNew);
        }

        [Fact]
        public void XP_past_the_last_level_keeps_the_top_level()
        {
            World.Fresh();
            // top is the last index of the XP table, and 10 XP past its total must still map to
            // top instead of an index past the end.
            int top = ScriptableObjectBase<ExperienceSettings>.Instance.TotalXPForLevel.Count - 1;
            // Enemy kills pay XP without end (replays, endless mode).
            Assert.Equal(top, TinyData.LevelForXP(TinyData.TotalXPForLevel(top) + 10));
        }
    }
}
