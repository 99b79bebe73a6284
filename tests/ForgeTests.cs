using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Tests
{
    // The smith's arrow queue and the trap queue, called as SmithGUI and TrapGUI call them. Jobs end
    // at a UTC tick stored in the save; time passing is the save's end ticks lying in the past.
    public class ForgeTests
    {
        const int Type = ArrowDatabase.EXPLOSIVE;

        // SmithGUI's calls; internal to the game's assembly.
        static object CallSmith(string name, int type)
        {
            return typeof(Smith).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { type });
        }

        static int MaxQuantityThatCanBeProduced(int type)
        {
            return (int)CallSmith("MaxQuantityThatCanBeProduced", type);
        }

        static void Age(List<SpecialArrow> jobs, long ticks)
        {
            foreach (SpecialArrow job in jobs)
                job.EndTick -= ticks;
        }

        // SmithGUI.TryAddToQueue: the batch queued, one job per arrow, back to back; each arrow paid.
        // Later the finished jobs are claimed into the stock, the rest keep running.
        [Fact]
        public void Arrows_queued_are_paid_produced_in_order_and_claimed_when_done()
        {
            World.Fresh();
            TinyData data = TinyData.Instance;
            ArrowData arrow = Loader<ArrowDatabase>.Instance.Arrows[Type];
            int quantity = MaxQuantityThatCanBeProduced(Type);
            Assert.Equal(Math.Min(arrow.ProductionQuantity, Smith.MaxQuantityBasedOnLevel), quantity);
            data.Gold = arrow.PriceInt * quantity;
            Assert.True(Smith.HasEnoughCurrency(Type, quantity));
            long before = DateTime.UtcNow.Ticks;

            Smith.AddToQueue(Type, quantity);

            List<SpecialArrow> jobs = TinyData.Instance.SmithJobs;
            long duration = arrow.ProductionDuration * TimeSpan.TicksPerSecond;
            Assert.Equal(quantity, jobs.Count);
            Assert.Equal(0, TinyData.Instance.Gold);
            Assert.InRange(jobs[0].EndTick - before, duration, duration + TimeSpan.TicksPerSecond);
            for (int i = 1; i < jobs.Count; i++)
                Assert.Equal(jobs[i - 1].EndTick + duration, jobs[i].EndTick);

            // The first two jobs are done.
            Age(jobs, jobs[1].EndTick - DateTime.UtcNow.Ticks + TimeSpan.TicksPerSecond);
            int stock = TinyData.Instance.Arrows.Find(p => p.InternalType == Type).Quantity;
            Smith.ClaimArrows();

            Assert.Equal(quantity - 2, TinyData.Instance.SmithJobs.Count);
            Assert.Equal(stock + 2, TinyData.Instance.Arrows.Find(p => p.InternalType == Type).Quantity);
        }

        // SmithGUI.OnSpeedUp: one gem per started minute left on the queue finishes every job now.
        [Fact]
        public void Speed_up_costs_a_gem_per_started_minute_and_finishes_the_queue()
        {
            World.Fresh();
            TinyData data = TinyData.Instance;
            data.Gold = 100000;
            int quantity = MaxQuantityThatCanBeProduced(Type);
            Smith.AddToQueue(Type, quantity);
            List<SpecialArrow> jobs = TinyData.Instance.SmithJobs;
            // 10 minutes and a bit left on the last job: 11 gems.
            long shift = jobs[jobs.Count - 1].EndTick - (DateTime.UtcNow.Ticks + TimeSpan.FromMinutes(10.5).Ticks);
            Age(jobs, shift);
            Assert.Equal(11, Smith.SpeedUpGemCost);
            TinyData.Instance.Premium = 11;
            int stock = TinyData.Instance.Arrows.Find(p => p.InternalType == Type).Quantity;

            Assert.True(Smith.CanSpeedUp);
            Smith.ClaimArrows(true);

            Assert.Empty(TinyData.Instance.SmithJobs);
            Assert.Equal(0, TinyData.Instance.Premium);
            Assert.Equal(stock + quantity, TinyData.Instance.Arrows.Find(p => p.InternalType == Type).Quantity);
            Assert.Equal(0, Smith.SpeedUpGemCost);
        }

        // Only one arrow type at a time, and no more jobs than the storage holds.
        [Fact]
        public void Queue_refuses_a_second_type_and_stops_at_the_storage_limit()
        {
            World.Fresh();
            TinyData.Instance.Gold = 1000000;
            int quantity;
            int batches = 0;
            while ((quantity = MaxQuantityThatCanBeProduced(Type)) > 0 && batches++ < 1000)
            {
                Smith.AddToQueue(Type, quantity);
            }

            Assert.Equal(Smith.ERROR_STORE_LIMIT_REACHED, quantity);
            Assert.Equal(Smith.MaxQuantityBasedOnLevel, Smith.CurrentJobItems);
            Assert.Equal(Smith.ERROR_STORE_TOO_MANY_PRODUCT, MaxQuantityThatCanBeProduced(ArrowDatabase.FIRE));

            // Taking a batch back refunds it and frees its room.
            int gold = TinyData.Instance.Gold;
            int batch = Loader<ArrowDatabase>.Instance.Arrows[Type].ProductionQuantity;
            CallSmith("RemoveFromQueue", Type);
            Assert.Equal(gold + batch * Loader<ArrowDatabase>.Instance.Arrows[Type].PriceInt, TinyData.Instance.Gold);
            Assert.Equal(Smith.MaxQuantityBasedOnLevel - batch, Smith.CurrentJobItems);
        }

        // TrapGUI: traps queued are paid, a finished one is added to the trap's stock; the speed-up
        // finishes the rest for a gem per started minute.
        [Fact]
        public void Traps_queued_are_paid_claimed_when_done_and_sped_up()
        {
            World.Fresh();
            TinyData data = TinyData.Instance;
            const int trap = TrapDatabase.BEAR_TRAP;
            TrapData info = Loader<TrapDatabase>.Instance.Traps[trap];
            data.Gold = info.PriceInt * 3;

            Smith.AddTrapToQueue(trap);
            Smith.AddTrapToQueue(trap);
            Smith.AddTrapToQueue(trap);

            List<TrapJob> jobs = TinyData.Instance.TrapJobs;
            Assert.Equal(3, jobs.Count);
            Assert.Equal(0, TinyData.Instance.Gold);
            Assert.Equal(jobs[0].EndTick + info.ProductionDuration * TimeSpan.TicksPerSecond, jobs[1].EndTick);

            long done = jobs[0].EndTick - DateTime.UtcNow.Ticks + TimeSpan.TicksPerSecond;
            foreach (TrapJob job in jobs)
                job.EndTick -= done;
            Smith.ClaimTraps();

            Assert.Equal(2, TinyData.Instance.TrapJobs.Count);
            Assert.Equal(1, TinyData.Instance.TrapUpgrades[trap].Quantity);

            // 4.5 minutes left on the last trap: 5 gems.
            long shift = jobs[jobs.Count - 1].EndTick - (DateTime.UtcNow.Ticks + TimeSpan.FromMinutes(4.5).Ticks);
            foreach (TrapJob job in jobs)
                job.EndTick -= shift;
            Assert.Equal(5, Smith.TrapSpeedUpGemCost);
            TinyData.Instance.Premium = 5;
            Assert.True(Smith.CanSpeedUpTrap);
            Smith.ClaimTraps(true);

            Assert.Empty(TinyData.Instance.TrapJobs);
            Assert.Equal(3, TinyData.Instance.TrapUpgrades[trap].Quantity);
            Assert.Equal(0, TinyData.Instance.Premium);
        }
    }
}
