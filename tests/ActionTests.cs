/*
 * Drives ActionManager with Player.Frame in quarter-second steps and checks on which frame, how
 * often and with what value each kind of scheduled action runs. Each test resets with World.Fresh,
 * schedules its actions, runs frames and then reads what the lambdas recorded, often
 * Time.frameCount, which counts frames from 1.
 */
using System.Collections;
using System.Collections.Generic;
using ActionManagment;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ActionTests
    {
        /// <summary>
        /// Each frame is a quarter second, so elapsed time reaches 0.25, 0.5, 0.75 and 1 on frames
        /// 1 to 4.
        /// </summary>
        const float Dt = 0.25f;

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Player.Frame(Dt);
            }
        }

        [Fact]
        public void Delayed_action_fires_once_after_its_delay_and_a_cancelled_one_never()
        {
            World.Fresh();
            var fired = new List<int>();
            ActionManager.InvokeAction(() => fired.Add(Time.frameCount), 0.6f);
            JobCancellationToken cancelled = ActionManager.CancelableAction(() => fired.Add(-1), 0.6f);
            Frames(1);
            cancelled.Cancel();
            // The cancelled action would have fired in frame 3. Frames 2 to 6 show it never does,
            // while the other action fires once.
            Frames(5);
            Assert.Equal(new[] { 3 }, fired);
            Assert.False(cancelled.IsRunning);
        }

        [Fact]
        public void Repeat_action_repeats_until_cancelled()
        {
            World.Fresh();
            int count = 0;
            JobCancellationToken token = ActionManager.CancelableRepeatAction(() => count++, 0.5f);
            // The call comes once the timer passes 0.5, at 0.75, and then the timer restarts,
            // giving calls in frames 3, 6 and 9.
            Frames(9);
            Assert.Equal(3, count);
            token.Cancel();
            Frames(6);
            Assert.Equal(3, count);
        }

        [Fact]
        public void Periodic_action_reports_progress_then_one_then_its_end_action()
        {
            World.Fresh();
            var calls = new List<float>();
            ActionManager.InvokeAction(p => calls.Add(p), () => calls.Add(-1), 1f);
            // Progress is elapsed time over the 1 second, so it runs from 0.25 to 1 in frames 1 to
            // 4 and is then followed by the end action. Frames 5 and 6 add nothing.
            Frames(6);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f, -1f }, calls);
        }

        [Fact]
        public void Conditional_action_runs_on_the_first_frame_its_condition_holds()
        {
            World.Fresh();
            bool open = false;
            var fired = new List<int>();
            ActionManager.CancelableAction(() => open, () => fired.Add(Time.frameCount));
            // The condition is false in frames 1 and 2 and true from frame 3 on, yet the action
            // runs only in frame 3.
            Frames(2);
            open = true;
            Frames(3);
            Assert.Equal(new[] { 3 }, fired);
        }

        [Fact]
        public void Update_and_late_update_jobs_run_every_frame_until_cancelled()
        {
            World.Fresh();
            var deltas = new List<float>();
            int late = 0;
            JobCancellationToken update = ActionManager.OnUpdate(d => deltas.Add(d));
            JobCancellationToken lateToken = ActionManager.OnLateUpdate(() => late++);
            Frames(3);
            update.Cancel();
            lateToken.Cancel();
            Frames(2);
            Assert.Equal(new[] { Dt, Dt, Dt }, deltas);
            Assert.Equal(3, late);
        }

        [Fact]
        public void Started_enumerator_steps_once_a_frame_and_ends()
        {
            World.Fresh();
            var steps = new List<int>();
            IEnumerator Steps()
            {
                for (int i = 0; i < 3; i++)
                {
                    steps.Add(Time.frameCount);
                    yield return null;
                }
            }
            JobCancellationToken token = ActionManager.Start(Steps());
            // Each frame moves the enumerator one step. Frames 1 to 3 record, the fourth step ends
            // the loop and the fifth frame shows nothing more happens.
            Frames(5);
            Assert.Equal(new[] { 1, 2, 3 }, steps);
            Assert.False(token.IsRunning);
        }

        [Fact]
        public void Scaled_action_waits_while_the_game_is_paused_and_unscaled_one_fires()
        {
            World.Fresh();
            var fired = new List<string>();
            ActionManager.InvokeAction(() => fired.Add("scaled"), 0.6f, false);
            ActionManager.InvokeAction(() => fired.Add("unscaled"), 0.6f);
            GameManager.Pause();
            // While the game is paused, only the unscaled action counts time, and it fires in
            // frame 3. The scaled one has gained no time and fires on the third frame after
            // Resume.
            Frames(4);
            Assert.Equal(new[] { "unscaled" }, fired);
            GameManager.Resume();
            Frames(3);
            Assert.Equal(new[] { "unscaled", "scaled" }, fired);
        }
    }
}
