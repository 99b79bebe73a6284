using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A level's wave: LevelGeneratorPattern.Generate fills GameControl.SpawnInfos, which the level's
    // controller walks; the level is won when the last scheduled enemy is finished.
    public class SpawnTests
    {
        static LevelGeneratorPattern Pattern(int simultaneous)
        {
            var pattern = new LevelGeneratorPattern
            {
                SimultaniousEnemiesOnScreen = simultaneous,
                PathDistribution = new[] { 0, 1, 0, 1, 0 },
                FirstEnemy = EnemyDatabase.GOBLIN_WARRIOR,
            };
            pattern.EnemiesDistribution.AddRange(new[] { 4, 0, 3 });
            return pattern;
        }

        // Every enemy of the distribution is scheduled once, the fixed first enemy first, in time
        // order, on a path the distribution allows, never more on screen than the limit.
        [Fact]
        public void Generate_schedules_the_whole_wave_within_the_screen_limit()
        {
            World.Fresh();
            LevelGeneratorPattern pattern = Pattern(2);

            pattern.Generate(false);

            List<SpawnInfo> spawns = GameControl.SpawnInfos;
            EnemyData[] enemies = Loader<EnemyDatabase>.Instance.Enemies;
            Assert.Equal(8, spawns.Count);
            Assert.Equal(EnemyDatabase.GOBLIN_WARRIOR, spawns[0].EnemyID);
            Assert.Equal(4, spawns.Count(s => s.EnemyID == 0));
            Assert.Equal(3, spawns.Count(s => s.EnemyID == 2));
            for (int i = 0; i < spawns.Count; i++)
            {
                EnemyData data = enemies[spawns[i].EnemyID];
                Assert.True(data.OverridePath > -1 ? spawns[i].PathID == data.OverridePath : spawns[i].PathID == 1 || spawns[i].PathID == 3);
                if (i > 0)
                    Assert.True(spawns[i].Delay >= spawns[i - 1].Delay);
                int onScreen = spawns.Take(i).Count(s => s.Delay + enemies[s.EnemyID].GetTimeSpentOnScreen > spawns[i].Delay);
                Assert.True(onScreen < 2, "spawn " + i + " finds " + onScreen + " on screen");
            }
        }

        // The balancer lowers the screen limit for a struggling player, never below one.
        [Fact]
        public void Generate_with_the_balancer_lowers_the_screen_limit_to_at_least_one()
        {
            World.Fresh();
            TinyData.Instance.BalanceModifier = 100;
            LevelGeneratorPattern two = Pattern(2), one = Pattern(1);
            two.Generate();
            one.Generate();
            Assert.Equal(1, two.SimultaniousEnemiesOnScreen);
            Assert.Equal(1, one.SimultaniousEnemiesOnScreen);

            TinyData.Instance.BalanceModifier = 69;
            LevelGeneratorPattern eased = Pattern(2);
            eased.Generate();
            Assert.Equal(2, eased.SimultaniousEnemiesOnScreen);
        }

        // The level's controller counts finished enemies; the last scheduled one wins the level
        // with three stars when none reached the tower.
        [Fact]
        public void Level_is_won_when_the_last_scheduled_enemy_is_finished()
        {
            World.Fresh();
            GameControl.IsEndlessMode = false;
            var control = new GameObject("GameControl").AddComponent<GameControl>();
            // The level's pause button, a GUI prefab (engine content, absent here).
            new GameObject("GamePauseGUI").AddComponent<GamePauseGUI>();
            GameControl.CurrentLevel.Pattern.Generate(true);
            GameControl.CurrentStat = LevelStat.GetNew;
            GameControl.IsPlaying = true;
            int scheduled = GameControl.SpawnInfos.Count;
            Assert.True(scheduled > 0);

            for (int i = 1; i < scheduled; i++)
                control.EnemiesFinished = 1;
            Assert.Single(TinyData.Instance.CompletedLevels);
            Assert.True(GameControl.IsPlaying);

            control.EnemiesFinished = 1;

            Assert.Equal(scheduled, control.EnemiesFinished);
            Assert.False(GameControl.IsPlaying);
            Assert.Equal(2, TinyData.Instance.CompletedLevels.Count);
            Assert.Equal(3, TinyData.Instance.CompletedLevels[0].StarCount);
            Assert.Equal(LevelStat.EndTypeEnum.Win, GameControl.CurrentStat.EndType);
        }
    }
}
