/*
 * Checks CallbackManager's scheduling through a receiver that records each call as method id,
 * value and frame, with frames stepped a quarter second at a time. The tests cover delayed,
 * periodic, inverse and repeating callbacks, pausing and restarting through the token, level
 * loads, scaled time during a pause, reuse of pooled jobs, jobs added from inside a callback, and
 * the update, late-update and end-of-frame runners.
 */
using System.Collections.Generic;
using CallbackManagement;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CallbackTests
    {
        const float Dt = 0.25f;

        // Records every callback as (method id, value, frame).
        class Receiver : ICallbackReceiver
        {
            /// <summary>
            /// Each entry holds the id and value passed to OnCallback, together with the frame the
            /// call came in.
            /// </summary>
            public readonly List<(int id, float value, int frame)> Calls = new List<(int, float, int)>();
            /// <summary>
            /// An optional hook that runs after a call is recorded, so a test can schedule more
            /// jobs from inside a callback.
            /// </summary>
            public System.Action<int> OnCall;

            public void OnCallback(int methodID, float time)
            {
                Calls.Add((methodID, time, Time.frameCount));
                if (OnCall != null)
                {
                    OnCall(methodID);
                }
            }
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Player.Frame(Dt);
            }
        }

        [Fact]
        public void Delayed_callback_fires_once_on_the_first_frame_past_its_delay()
        {
            World.Fresh();
            var r = new Receiver();
            JobCancellationToken token = CallbackManager.DelayedCallback(r, 7, 0.6f);
            Frames(2);
            Assert.Empty(r.Calls);
            Assert.True(token.IsRunning);
            Frames(4);
            // The elapsed 0.75 passes the 0.6 delay in frame 3. A delayed callback passes 0 as its
            // value, and the job then ends.
            Assert.Equal(new[] { (7, 0f, 3) }, r.Calls);
            Assert.False(token.IsRunning);
        }

        [Fact]
        public void Periodic_callback_reports_progress_then_one_then_its_end_call()
        {
            World.Fresh();
            var r = new Receiver();
            CallbackManager.PeriodicCallback(r, 1, 2, 1f);
            Frames(6);
            // The end call, id 2 with value 0, comes in the same frame as the last progress value
            // of 1.
            Assert.Equal(new[] { (1, 0.25f, 1), (1, 0.5f, 2), (1, 0.75f, 3), (1, 1f, 4), (2, 0f, 4) }, r.Calls);
        }

        [Fact]
        public void Inverse_periodic_callback_counts_down_to_zero_then_its_end_call()
        {
            World.Fresh();
            var r = new Receiver();
            CallbackManager.PeriodicCallbackInverse(r, 1, 2, 1f);
            Frames(6);
            // Each value is one minus the progress, counting down to 0 in frame 4, and the end
            // call follows.
            Assert.Equal(new[] { (1, 0.75f, 1), (1, 0.5f, 2), (1, 0.25f, 3), (1, 0f, 4), (2, 0f, 4) }, r.Calls);
        }

        [Fact]
        public void Repeat_callback_repeats_until_cancelled()
        {
            World.Fresh();
            var r = new Receiver();
            JobCancellationToken token = CallbackManager.RepeatCallback(r, 3, 0.5f);
            Frames(9);
            // The timer restarts from zero after each call: 0.25, 0.5, 0.75 -> call, three frames a period.
            Assert.Equal(new[] { 3, 6, 9 }, r.Calls.ConvertAll(c => c.frame));
            token.Cancel();
            Frames(6);
            Assert.Equal(3, r.Calls.Count);
            Assert.False(token.IsRunning);
        }

        [Fact]
        public void Paused_job_neither_runs_nor_counts_time_until_restarted()
        {
            World.Fresh();
            var r = new Receiver();
            JobCancellationToken token = CallbackManager.DelayedCallback(r, 1, 0.6f);
            Frames(2);
            token.Pause();
            // The job is paused after 0.5 has passed, so the eight frames add no time. One frame
            // after Restart the total reaches 0.75 and the call comes.
            Frames(8);
            Assert.Empty(r.Calls);
            token.Restart();
            Frames(1);
            Assert.Single(r.Calls);
        }

        [Fact]
        public void Level_load_cancels_plain_jobs_and_keeps_persistent_ones()
        {
            World.Fresh();
            var plain = new Receiver();
            var persistent = new Receiver();
            JobCancellationToken plainToken = CallbackManager.OnUpdate(plain, 1);
            CallbackManager.OnUpdatePersistent(persistent, 1);
            Frames(1);
            GameManager.LoadLevel("Level1");
            Frames(3);
            Assert.Single(plain.Calls);
            // The plain job ran in frame 1 only, while the persistent one ran in frame 1 and in
            // the three frames after the load.
            Assert.Equal(4, persistent.Calls.Count);
            Assert.False(plainToken.IsRunning);
        }

        [Fact]
        public void Scaled_job_stops_while_the_game_is_paused_and_unscaled_one_goes_on()
        {
            World.Fresh();
            var scaled = new Receiver();
            var unscaled = new Receiver();
            CallbackManager.DelayedCallback(scaled, 1, 0.6f, false);
            CallbackManager.DelayedCallback(unscaled, 1, 0.6f, true);
            GameManager.Pause();
            Frames(4);
            Assert.Empty(scaled.Calls);
            // The scaled job was paused from the start and gained no time, so only the unscaled
            // one has fired, in frame 3.
            Assert.Single(unscaled.Calls);
            GameManager.Resume();
            Frames(3);
            Assert.Single(scaled.Calls);
        }

        [Fact]
        public void Old_token_does_not_touch_the_pooled_job_reused_by_a_later_call()
        {
            World.Fresh();
            var r = new Receiver();
            JobCancellationToken old = CallbackManager.DelayedCallback(r, 1, 0.1f);
            Frames(1);
            JobCancellationToken next = CallbackManager.OnUpdate(r, 2);
            // The 0.1 delay ended the first job in frame 1. The OnUpdate job takes its pooled
            // place, and the old token's Cancel and Pause must leave it alone.
            old.Cancel();
            old.Pause();
            Frames(2);
            Assert.True(next.IsRunning);
            // Id 1 comes from frame 1, then id 2 from frames 2 and 3.
            Assert.Equal(new[] { 1, 2, 2 }, r.Calls.ConvertAll(c => c.id));
        }

        [Fact]
        public void Job_scheduled_inside_a_callback_first_runs_in_the_next_frame()
        {
            World.Fresh();
            var r = new Receiver();
            r.OnCall = id =>
            {
                if (id == 1)
                {
                    CallbackManager.OnUpdate(r, 2);
                }
            };
            CallbackManager.DelayedCallback(r, 1, 0.1f);
            Frames(2);
            // The job added during frame 1 first runs in frame 2, and the update callback is
            // passed that frame's delta.
            Assert.Equal(new[] { (1, 0f, 1), (2, Dt, 2) }, r.Calls);
        }

        [Fact]
        public void Each_runner_ticks_its_own_jobs_once_a_frame_and_call_once_runs_once()
        {
            World.Fresh();
            var update = new Receiver();
            var late = new Receiver();
            var endOfFrame = new Receiver();
            var once = new Receiver();
            CallbackManager.OnUpdate(update, 1);
            CallbackManager.OnLateUpdate(late, 1);
            // This is the same OnUpdate call, placed on the end-of-frame runner.
            CallbackManager.OnUpdate(endOfFrame, 1, true, false, CallbackManager.RUNNER_TYPE_END_OF_FRAME);
            CallbackManager.CallOnce(once, 1);
            Frames(3);
            Assert.Equal(3, update.Calls.Count);
            Assert.Equal(3, late.Calls.Count);
            Assert.Equal(3, endOfFrame.Calls.Count);
            // CallOnce runs in one frame only, while each runner's job runs in each of the three
            // frames.
            Assert.Single(once.Calls);
        }
    }
}
