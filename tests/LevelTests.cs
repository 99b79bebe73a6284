/*
 * Tests level generation, endless-mode arrow setup and scene music against shared static game
 * state, and each test starts from World.Fresh. The generator cases swap the enemy database
 * through WithEnemies and inspect GameControl.SpawnInfos. The other cases build a GameControl or
 * load a scene and run one frame.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelTests
    {
        // Runs with the shared enemy database holding only the given enemies, then puts it back.
        static void WithEnemies(Action run, params EnemyData[] enemies)
        {
            World.Fresh();
            EnemyDatabase db = Loader<EnemyDatabase>.Instance;
            EnemyData[] kept = db.Enemies;
            db.Enemies = enemies;
            try
            {
                run();
            }
            finally
            {
                db.Enemies = kept;
            }
        }

        [Fact]
        public void Enemy_overriding_to_path_0_spawns_on_path_0()
        {
            WithEnemies(() =>
            {
                // The default path distribution picks path 2 only.
                var pattern = new LevelGeneratorPattern { SimultaniousEnemiesOnScreen = 1 };
                pattern.EnemiesDistribution.Add(1);
                pattern.Generate(false);
                // Path 0 must win over the distribution, so an override of 0 counts as a real
                // choice and not as unset.
                Assert.Equal(0, GameControl.SpawnInfos[0].PathID);
            }, new EnemyData { OverridePath = 0, RunSpeed = 100 });
        }

        [Fact]
        public void Repeated_generate_cuts_the_on_screen_limit_once()
        {
            WithEnemies(() =>
            {
                // BalanceModifier 100, the balancer's cap, supplies the one-second balancer delay
                // that the assertion below counts.
                TinyData.Instance.BalanceModifier = 100;
                var pattern = new LevelGeneratorPattern { SimultaniousEnemiesOnScreen = 3, MinDelay = 1, MaxDelay = 1 };
                pattern.EnemiesDistribution.Add(2);
                // Generate runs twice on the same pattern, and the on-screen limit must drop by
                // one in total, not once per call.
                pattern.Generate(true);
                pattern.Generate(true);
                // Limit 3 - 1 = 2: the second enemy follows after one step (1 s + 1 s balancer
                // delay), not after the first one's 100 s on screen.
                Assert.Equal(2f, GameControl.SpawnInfos[1].Delay, 3);
            }, new EnemyData { RunSpeed = 1 });
        }

        [Fact]
        public void Endless_match_starts_with_only_its_own_arrow()
        {
            World.Fresh();
            // An arrow of type 3 is left in the shared list before the controller starts, and
            // endless mode must drop it and keep only its own arrow.
            GameControl.GameArrows.Add(new GameArrow { InternalType = 3, Quantity = 5 });
            GameControl.IsEndlessMode = true;
            try
            {
                new GameObject("GameControl").AddComponent<GameControl>();
                Player.Frame();
            }
            finally
            {
                GameControl.IsEndlessMode = false;
            }
            Assert.Single(GameControl.GameArrows);
            Assert.Equal(100, GameControl.GameArrows[0].CurrentQuantity);
        }

        [Fact]
        public void Menu_music_ends_with_its_scene_so_the_level_loop_plays_alone()
        {
            World.Fresh();
            AudioSourceComp menuMusic = AudioManagerGenerated.Assets_Music_Human_Loop_wav.Play();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Level1");
            Player.Frame();
            // GameControl starts the level's loop without stopping the menu's.
            Assert.True(menuMusic == null);
        }
    }
}
