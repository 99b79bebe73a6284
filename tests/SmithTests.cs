/*
 * TestData swaps the game's static settings and databases for values built in the test by writing
 * their private static fields through reflection. It records an undo action for each swap and runs
 * them all on Dispose. NewSave puts an empty save into storage as the TinyData and clears
 * TinyData's cached instance. The smith tests then queue arrows and traps through Smith and the
 * trap views, checking job durations and end ticks, refusal of a trap larger than the store, and
 * the gold spent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Settings, databases and a save built in the test; on dispose the next read loads the
    /// shipped ones again.
    /// </summary>
    sealed class TestData : IDisposable
    {
        const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;
        /// <summary>
        /// One action per swap, run by Dispose in the order the swaps were made.
        /// </summary>
        readonly List<Action> undo = new List<Action>();

        public static TinyData NewSave()
        {
            var save = new TinyData { DailyMission = new DailyMission { Missions = new Mission[0] } };
            StorageManager.Set(save, false);
            // Clears the cached s_Instance so that no TinyData cached before the Set is returned.
            typeof(TinyData).GetField("s_Instance", Static).SetValue(null, null);
            return save;
        }

        public TestData Use<T>(T value) where T : Loader<T>, new()
        {
            // Loader<T> holds its value in the private static field instance; writing it replaces
            // whatever would otherwise be loaded.
            FieldInfo field = typeof(Loader<T>).GetField("instance", Static);
            field.SetValue(null, value);
            // Undo sets the field back to null, not to the earlier value, so the next read loads
            // afresh.
            undo.Add(() => field.SetValue(null, null));
            return this;
        }

        public TestData Use(ItemSettings value)
        {
            FieldInfo loaded = typeof(ScriptableObjectBase<ItemSettings>).GetField("hasInstance", Static);
            // hasInstance is set to true so that the assigned value counts as already loaded.
            loaded.SetValue(null, true);
            ItemSettings.Instance = value;
            undo.Add(() =>
            {
                // Both are reset together so the next access goes back to loading the settings.
                loaded.SetValue(null, false);
                ItemSettings.Instance = null;
            });
            return this;
        }

        /// <summary>
        /// A store of the given size with no upgrades bought.
        /// </summary>
        public TestData Store(int limit)
        {
            var settings = ScriptableObject.CreateInstance<ItemSettings>();
            settings.DefaultStoreLimit = limit;
            settings.Items.Add(new Item { ID = "store_upgrade", Reward = 20 });
            return Use(settings);
        }

        public void Dispose()
        {
            // ForEach does not catch, so an exception in one undo stops the ones after it.
            undo.ForEach(a => a());
        }
    }

    public class SmithTests
    {
        static TrapDatabase OneTrap(int queueRequirement)
        {
            // One trap at index 0 costing 10. With Store(10), a queue requirement of 20 is refused
            // and 1 is accepted, as the tests below show.
            return new TrapDatabase { Traps = new[] { new TrapData { Price = 10, ProductionDuration = 60, QueueRequirement = queueRequirement } } };
        }

        [Fact]
        public void Production_longer_than_214_seconds_ends_after_its_duration()
        {
            World.Fresh();
            using (new TestData()
                .Use(new ArrowDatabase { Arrows = new[] { new ArrowData { Price = 1, ProductionDuration = 300, ProductionQuantity = 5 } } })
                .Use(new TrapDatabase { Traps = new[] { new TrapData { Price = 1, ProductionDuration = 300 } } }))
            {
                TinyData save = TestData.NewSave();
                save.Gold = 100;
                // 300 s is 3,000,000,000 ticks at 10,000,000 ticks per second.
                long fiveMinutes = TimeSpan.FromSeconds(300).Ticks;

                Smith.AddToQueue(0, 1);
                Smith.AddTrapToQueue(0);

                Assert.Equal(fiveMinutes, save.SmithJobs[0].Duration);
                // EndTick is set from the clock when the job is queued. Its distance from now is
                // therefore at most the duration and, with a minute of slack for the test's run
                // time, at least the duration less one minute.
                Assert.InRange(save.SmithJobs[0].EndTick - DateTime.UtcNow.Ticks, fiveMinutes - TimeSpan.TicksPerMinute, fiveMinutes);
                Assert.Equal(fiveMinutes, save.TrapJobs[0].Duration);
                Assert.InRange(save.TrapJobs[0].EndTick - DateTime.UtcNow.Ticks, fiveMinutes - TimeSpan.TicksPerMinute, fiveMinutes);
            }
        }

        [Fact]
        public void A_trap_that_does_not_fit_in_the_store_is_not_queued()
        {
            World.Fresh();
            using (new TestData().Store(10).Use(OneTrap(20)))
            {
                TinyData save = TestData.NewSave();
                save.Gold = 100;
                var traps = new GameObject("Traps").AddComponent<TrapGUI>();

                // The notice (and, once queued, the refresh) is drawn by the smith's prefab
                // views, which are engine content.
                Record.Exception(() => traps.TryAddToQueue(0));

                Assert.Empty(save.TrapJobs);
                // Gold stays at 100, so the refused trap was not charged.
                Assert.Equal(100, save.Gold);
            }
        }

        [Fact]
        public void The_trap_view_add_button_queues_the_selected_trap()
        {
            World.Fresh();
            using (new TestData().Store(10).Use(OneTrap(1)))
            {
                TinyData save = TestData.NewSave();
                save.Gold = 100;
                var traps = new GameObject("Traps").AddComponent<TrapGUI>();
                traps.TrapHerps = new HerpElement[0];
                var add = new GameObject("TrapAdd").AddComponent<TrapProductionItemGUI>();
                add.Traps = traps;
                // Linked both ways: the button reaches the view through Traps, and the view holds
                // the button.
                traps.TrapAddToProductionItem = add;

                // The trap rows and the queue panel are prefab content, absent here.
                Record.Exception(() => traps.Show());
                // Exceptions from the absent prefab content are recorded and ignored so the queue
                // state can still be checked.
                Record.Exception(() => add.Click());

                Assert.Single(save.TrapJobs);
                // 100 less the trap's price of 10.
                Assert.Equal(90, save.Gold);
            }
        }
    }
}
