/*
 * Schedules timed callbacks to ICallbackReceiver objects from one engine object. Static
 * CallbackManager methods take a pooled BaseJob from a shared Worker, fill in its type, timing and
 * method ids, and return a JobCancellationToken bound to the job's current Version. Each frame the
 * manager copies the frame count and delta times in Update, then ticks the Worker in Update,
 * LateUpdate and at end of frame; a job acts only in the phase matching its RunnerType and is
 * skipped while its Frame equals the copied frame count. Finishing or cancelling bumps a job's
 * Version and flags the Worker, which after the pass swaps active jobs to the front so freed slots
 * are handed out again. Tokens pause, resume, retime, reverse or cancel a job only while their
 * captured version still matches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CallbackManagement
{
    /// <summary>
    /// This is a pooled scheduled job. Version goes up on every reuse and every finish, so older
    /// tokens stop controlling it.
    /// </summary>
    public class BaseJob
    {
        #region Constants
        /// <summary>
        /// WorkerType picks the branch MoveNext takes. The value passed to OnCallback is a 0..1
        /// progress for the periodic types, the tick's delta for the update and once types, and 0
        /// for the delayed and repeat types.
        /// </summary>
        public const byte WORKER_TYPE_UPDATE = 0;
        public const byte WORKER_TYPE_DELAYED_CALL = 1;
        public const byte WORKER_TYPE_REPEAT_CALL = 2;
        public const byte WORKER_TYPE_PERIODIC_CALL = 3;
        public const byte WORKER_TYPE_ONCE_CALL = 4;
        public const byte WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK = 5;
        public const byte WORKER_TYPE_PERIODIC_CALL_INVERSE = 6;
        public const byte WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK_INVERSE = 7;
        #endregion

        #region Fields
        /// <summary>
        /// Active is true from GetJob until Cancel. Worker.Invoke skips inactive jobs, Sort moves
        /// them to the back, and GetJob hands them out again.
        /// </summary>
        public bool Active;
        /// <summary>
        /// Each Reset, finish and Cancel adds one. A job that ends by itself goes up twice, once in
        /// SetFinishedState and once in Cancel.
        /// </summary>
        public int Version;
        /// <summary>
        /// Delay is the wait, interval or duration in seconds. CurrentDelay is the elapsed time: it
        /// counts up for the normal types, down from Delay for the inverse types, and stays below
        /// zero while a start delay runs.
        /// </summary>
        public float Delay;
        public float CurrentDelay;
        /// <summary>
        /// Compared with CallbackManager.frameCount in Worker.Invoke, not with Time.frameCount.
        /// </summary>
        public int Frame;
        /// <summary>
        /// Invoke passes over paused jobs entirely, so their CurrentDelay stops advancing until a
        /// token's Restart clears the flag.
        /// </summary>
        public bool IsPaused;
        /// <summary>
        /// CancelAll, run when a level load starts, leaves these jobs running.
        /// </summary>
        public bool IsPersistent;
        #endregion

        #region Flags
        public byte WorkerType;
        /// <summary>
        /// One of the CallbackManager.RUNNER_TYPE_* values; MoveNext ignores passes from the other
        /// phases.
        /// </summary>
        public byte RunnerType;

        /// <summary>
        /// Picks CallbackManager.unscaledDeltaTime over deltaTime, so an unscaled job keeps
        /// counting while Time.timeScale is 0.
        /// </summary>
        public bool IsUnscaled;
        #endregion

        #region Interface usage Func pointers
        /// <summary>
        /// Set once, when Worker.GetJob creates the job, and kept for every later reuse of the
        /// slot.
        /// </summary>
        public IJobFinish worker;
        /// <summary>
        /// Receiver and id are set anew by each factory method. EndMethodID is read only by the
        /// with-callback types; factories that do not set it leave the value from the slot's
        /// previous use.
        /// </summary>
        public ICallbackReceiver CallbackHandler;
        public int MethodID;
        public int EndMethodID;
        #endregion
        public void Reset()
        {
            // Frame is set to the current frame so the job does not run in the frame it was
            // scheduled.
            Version++;
            Active = true;
            IsPaused = false;
            Frame = Time.frameCount;
            // Delay, MethodID, WorkerType and the other fields are not cleared here, so each
            // factory sets what its type reads after this call; a factory that wants a nonzero
            // CurrentDelay must set it afterwards, or this line would zero it.
            CurrentDelay = 0;
        }
        /// <summary>
        /// Active stays true here; every caller follows its final callbacks with Cancel, which
        /// bumps Version again and releases the slot.
        /// </summary>
        public void SetFinishedState()
        {
            // Version goes up before the final callback, so a token checked inside that callback
            // already reports it as not running.
            Version++;
        }

        /// <summary>
        /// Used both when a job ends by itself and when a token or CancelAll stops it. The job
        /// keeps its fields until GetJob resets it.
        /// </summary>
        public void Cancel()
        {
            Version++;
            Active = false;
            // This marks the owning Worker for compaction, so the slot can be reused after the
            // pass.
            worker.OnJobFinish();
        }

        /// <summary>
        /// This swaps a periodic job between counting up and counting down. Other job types are
        /// left unchanged.
        /// </summary>
        public void Reverse()
        {
            // CurrentDelay is kept as is, and both directions report CurrentDelay / Delay. For
            // example, a forward job at 1.5 of 2 reports 0.75; once reversed, it counts down from
            // there and reports falling values.
            switch(WorkerType)
            {
                case WORKER_TYPE_PERIODIC_CALL: WorkerType = WORKER_TYPE_PERIODIC_CALL_INVERSE; break;
                case WORKER_TYPE_PERIODIC_CALL_INVERSE: WorkerType = WORKER_TYPE_PERIODIC_CALL; break;
                case WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK_INVERSE: WorkerType = WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK; break;
                case WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK: WorkerType = WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK_INVERSE; break;
            }
        }

        public void MoveNext(byte runnerType)
        {
            // One job list is ticked from Update, LateUpdate and end of frame, so each job runs
            // only in its own phase.
            if(runnerType != RunnerType)
            {
                return;
            }
            switch (WorkerType)
            {
                case WORKER_TYPE_DELAYED_CALL:
                    {
                        // For example, with Delay 1 and 0.4 per tick, CurrentDelay reaches 1.2 on
                        // the third tick, and that tick fires the callback.
                        CurrentDelay += IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime;
                        // This is a strict comparison, so a zero delay still needs one tick with a
                        // positive delta.
                        if (CurrentDelay > Delay)
                        {
                            SetFinishedState();
                            // Inside this callback a token for the job already reports not
                            // running, so the receiver cannot cancel or retime it.
                            CallbackHandler.OnCallback(MethodID, 0);
                            Cancel();
                        }
                    } break;
                // A repeat job never ends by itself; only a token's Cancel or CancelAll stops it.
                case WORKER_TYPE_REPEAT_CALL:
                    {
                        CurrentDelay += IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime;
                        if (CurrentDelay > Delay)
                        {
                            CallbackHandler.OnCallback(MethodID, 0);
                            // The timer resets to zero, so any overshoot is dropped and the
                            // interval drifts slightly later.
                            CurrentDelay = 0;
                        }
                    }break;
                // An update job calls back every tick with that tick's delta and never finishes by
                // itself. OnLateUpdate builds this same type, only with the late runner.
                case WORKER_TYPE_UPDATE:
                    {
                        CallbackHandler.OnCallback(MethodID, IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime);
                    } break;
                case WORKER_TYPE_PERIODIC_CALL:
                    {
                        CurrentDelay += IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime;
                        // With Delay 0 this test fails on the first tick, so the job finishes at
                        // once with 1 and never divides by zero.
                        if (CurrentDelay < Delay)
                        {
                            // Progress runs from 0 to 1. For example, with a delay of 2 and 0.5
                            // elapsed, it reports 0.25.
                            CallbackHandler.OnCallback(MethodID, CurrentDelay / Delay);
                        }
                        else
                        {
                            // The last call reports exactly 1, even when the elapsed time went
                            // past Delay.
                            SetFinishedState();
                            CallbackHandler.OnCallback(MethodID, 1.0f);
                            Cancel();
                        }
                    }break;
                case WORKER_TYPE_PERIODIC_CALL_INVERSE:
                    {
                        // For example, with Delay 2, after 0.5 seconds CurrentDelay is 1.5, which
                        // reports 0.75.
                        CurrentDelay -= IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime;
                        // An inverse job starts at CurrentDelay = Delay and reports progress
                        // falling towards 0.
                        if (CurrentDelay > 0.0f)
                        {
                            CallbackHandler.OnCallback(MethodID, CurrentDelay / Delay);
                        }
                        else
                        {
                            // The last call reports exactly 0, however far the count went below
                            // it.
                            SetFinishedState();
                            CallbackHandler.OnCallback(MethodID, 0.0f);
                            Cancel(); 
                        }
                    } break;
                // Runs on the first tick it is not skipped on, then finishes; the callback gets
                // that tick's delta.
                case WORKER_TYPE_ONCE_CALL:
                    {
                        SetFinishedState();
                        CallbackHandler.OnCallback(MethodID,IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime);
                        Cancel();
                    }break;

                case WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK:
                    {
                        CurrentDelay += IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime;
                        // A negative CurrentDelay is a start delay still running (see the startDelay overload).
                        if (CurrentDelay < 0) break;
                        // For example, startDelay 1 and delay 2 give no callbacks for the first
                        // second, then progress rising from 0 to 1 over the next two.
                        if (CurrentDelay < Delay)
                        {
                            CallbackHandler.OnCallback(MethodID, CurrentDelay / Delay);
                        }
                        else
                        {
                            SetFinishedState();
                            CallbackHandler.OnCallback(MethodID, 1.0f);
                            // The end callback comes after the final 1.0 progress call, and both
                            // happen before Cancel.
                            CallbackHandler.OnCallback(EndMethodID, 0.0f);
                            Cancel();
                        }
                    }
                    break; 
                // This type has no start-delay handling; its factories start CurrentDelay at
                // Delay.
                case WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK_INVERSE:
                    {
                        CurrentDelay -= IsUnscaled ? CallbackManager.unscaledDeltaTime : CallbackManager.deltaTime;
                        if (CurrentDelay > 0.0f)
                        {
                            CallbackHandler.OnCallback(MethodID, CurrentDelay / Delay);
                        }
                        else
                        {
                            SetFinishedState();
                            CallbackHandler.OnCallback(MethodID, 0.0f);
                            CallbackHandler.OnCallback(EndMethodID, 0.0f);
                            Cancel();
                        }
                    }break;
            }
        }
    }

    /// <summary>
    /// One engine object, made on the first scheduling call, ticks the shared Worker three times
    /// per frame. Every public method is static and goes through Instance.
    /// </summary>
    public class CallbackManager : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// RunnerType values: a job is ticked by Update, by LateUpdate, or by the end-of-frame
        /// coroutine.
        /// </summary>
        public const byte RUNNER_TYPE_UPDATE = 0;
        public const byte RUNNER_TYPE_LATE_UPDATE = 1;
        public const byte RUNNER_TYPE_END_OF_FRAME = 2;
        #endregion
        /// <summary>
        /// This is one pooled list of jobs. Active jobs are kept at the front so inactive slots can
        /// be reused.
        /// </summary>
        public class Worker : RalroRo.DataStructures.ListTemplate<BaseJob>, IJobFinish
        {
            /// <summary>
            /// Returns the base list's backing array; this class walks only its first size entries.
            /// </summary>
            public BaseJob[] Data
            {
                get
                {
                    return array;
                }
            }

            /// <summary>
            /// needCheckConsistency is set by OnJobFinish so that Sort does work only after a job
            /// has ended. isActive lets Invoke return at once while no job is active.
            /// firstAvailableIndex is the next reusable slot, or -1 when none is known.
            /// </summary>
            private const int DEFAULT_INDEX = -1;
            private bool needCheckConsistency;
            private bool isActive;
            private int firstAvailableIndex = DEFAULT_INDEX;

            #region Update
            public void Invoke(byte runnerType)
            {
                if (!isActive)
                {
                    return;
                }
                // Paused jobs stay Active, so they keep their slot and keep isActive set while
                // they are passed over.
                for (int i = 0; i < size; i++)
                {
                    BaseJob worker = array[i];
                    // Jobs made this frame are skipped. That stops a job scheduled from inside a
                    // callback from also running in that same pass.
                    if (worker.Active && !worker.IsPaused && worker.Frame != frameCount)
                    {
                        worker.MoveNext(runnerType);
                    }
                }
                // Compaction runs after the loop, so the array is never reordered while it is
                // being walked.
                Sort();
            }
            #endregion

            #region Get & free a job
            /// <summary>
            /// Active jobs are swapped into the front. firstAvailableIndex then points at the first
            /// inactive slot, and isActive is cleared when no job is active.
            /// </summary>
            private void Sort()
            {
                if (!needCheckConsistency)
                {
                    return;
                }
                // For example, [A, x, B, y, C] with x and y inactive: x swaps with C, giving [A,
                // C, B, y, x] and tail 3; y then finds no active job after it, so
                // firstAvailableIndex becomes 3 and the loop stops.
                firstAvailableIndex = DEFAULT_INDEX;
                int tail = size - 1;
                for (int i = 0; i < size; i++)
                {
                    BaseJob worker = array[i];
                    if (!worker.Active)
                    {
                        bool swapped = false;
                        for (int j = tail; j > i; j--)
                        {
                            BaseJob switchableActionObject = array[j];
                            if (switchableActionObject.Active)
                            {
                                array[i] = switchableActionObject;
                                array[j] = worker;
                                firstAvailableIndex = i + 1;
                                // Slots after tail have been searched and now hold only inactive
                                // jobs, so later searches stop short of them.
                                tail = j - 1;
                                swapped = true;
                                break;
                            }
                        }
                        // No active job remains after i, so every slot from i to the end is
                        // inactive and GetJob can hand them out in order. When every job is
                        // active, firstAvailableIndex stays -1 and GetJob appends.
                        if (!swapped)
                        {
                            firstAvailableIndex = i;
                            if (i == 0)
                            {
                                isActive = false;
                            }
                            break;
                        }
                    }
                }
                needCheckConsistency = false;
            }


            /// <summary>
            /// Cancel flags the Worker, so the Sort below compacts right away instead of waiting
            /// for the next Invoke.
            /// </summary>
            internal void CancelAll()
            {
                for (int i = 0; i < size; i++)
                {
                    BaseJob worker = array[i];
                    // Persistent jobs survive a level load, and every other active job is
                    // cancelled.
                    if (worker.Active && !worker.IsPersistent)
                    {
                        worker.Cancel();
                    }
                }
                Sort();
            }

            /// <summary>
            /// Every job returned has been Reset, so it carries a fresh Version and the current
            /// frame.
            /// </summary>
            public BaseJob GetJob
            {
                get
                {
                    BaseJob t;
                    // An inactive pooled slot is reused if one is known; otherwise a new job is
                    // allocated and appended.
                    if (firstAvailableIndex > DEFAULT_INDEX && firstAvailableIndex < size)
                    {
                        t = array[firstAvailableIndex];
                        // Sort leaves only inactive jobs from this index onwards, so stepping
                        // forward hands them out one by one; once the index reaches size, the next
                        // call appends.
                        firstAvailableIndex++;
                    }
                    else
                    {
                        t = new BaseJob();
                        t.worker = this;
                        Add(t);
                        // After an append, every call appends until an ended job makes Sort set
                        // the index again.
                        firstAvailableIndex = DEFAULT_INDEX;
                    }
                    t.Reset();
                    // This restarts ticking if Sort had found no active job and cleared the flag.
                    isActive = true;
                    return t;
                }
            }
            /// <summary>
            /// This only sets a flag. The swap happens in Sort at the end of the current or next
            /// Invoke, or in CancelAll.
            /// </summary>
            public void OnJobFinish()
            {
                needCheckConsistency = true;
            }
            #endregion
        }
        /// <summary>
        /// The end-of-frame coroutine yields this single instance on every iteration.
        /// </summary>
        public static YieldInstruction WaitForEndOfFrame = new WaitForEndOfFrame();

        /// <summary>
        /// One list serves every runner type; each job filters by RunnerType in MoveNext.
        /// </summary>
        private static Worker BaseWorker = new Worker();


        private static CallbackManager s_Instance;
        /// <summary>
        /// This is set before the GameObject is created, so the getter builds at most one manager.
        /// </summary>
        private static bool HasInstance
        ;
        /// <summary>
        /// These are read by every job tick. LateUpdate and end-of-frame passes reuse the values
        /// copied in this frame's Update, and frameCount stays 0 until the manager's first Update.
        /// </summary>
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static int frameCount;
        private static CallbackManager Instance
        {
            get
            {
                if (!HasInstance)
                {
                    HasInstance = true;
                    GameObject go = new GameObject("CallbackManager");
                    s_Instance = go.AddComponent<CallbackManager>();
                    // The manager survives scene loads, and starting a level load cancels the
                    // non-persistent jobs.
                    DontDestroyOnLoad(s_Instance);
                    GameManager.OnLevelLoadStarted += s_Instance.CancelJobs;
                    s_Instance.StartCoroutine(s_Instance.ActionManagerWaitForEndOfFrame());
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Subscribed to GameManager.OnLevelLoadStarted when Instance creates the manager.
        /// </summary>
        void CancelJobs()
        {
            BaseWorker.CancelAll();
        }

        #region MonoBehaviour
        public void Update()
        {
            // Time values are copied once per frame so every job in that frame sees the same
            // values.
            frameCount = Time.frameCount;
            deltaTime = Time.deltaTime;
            unscaledDeltaTime = Time.unscaledDeltaTime;
            BaseWorker.Invoke(RUNNER_TYPE_UPDATE);
        }        
        /// <summary>
        /// This is the same Worker pass; only jobs whose RunnerType is RUNNER_TYPE_LATE_UPDATE act.
        /// </summary>
        public void LateUpdate()
        {
            BaseWorker.Invoke(RUNNER_TYPE_LATE_UPDATE);
        }

        /// <summary>
        /// Only end-of-frame jobs run from here, and this loop runs only while this coroutine is
        /// started.
        /// </summary>
        IEnumerator ActionManagerWaitForEndOfFrame()
        {
            // Unity resumes after WaitForEndOfFrame once the frame has been rendered, so these
            // jobs run after every LateUpdate of that frame.
            while (true)
            {
                yield return WaitForEndOfFrame;
                BaseWorker.Invoke(RUNNER_TYPE_END_OF_FRAME);
            }
        }

        #endregion

        #region Interface ICallbackManager

        /// <summary>
        /// Forwards with persistent set, so starting a level load does not cancel the job.
        /// </summary>
        public static JobCancellationToken DelayedCallbackPersistent(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return DelayedCallback(callbackHandler, methodID, delay, unscaled, true, runnerType);
        }
        /// <summary>
        /// Every factory follows this order: make sure the manager exists, take a Reset job, then
        /// set its fields. Because the job is stamped with the current frame, all fields are in
        /// place before its first tick. The token captures the Version after Reset, so tokens from
        /// the slot's earlier uses stop working.
        /// </summary>
        public static JobCancellationToken DelayedCallback(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            // This call exists only to make sure the manager object is created before the job is
            // queued.
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.Delay = delay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_DELAYED_CALL;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }

        public static JobCancellationToken PeriodicCallbackPersistent(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return PeriodicCallback(callbackHandler, methodID, delay, unscaled, true, runnerType);
        }
        /// <summary>
        /// Progress rises from 0 towards 1; the last call reports 1, and then the job ends.
        /// </summary>
        public static JobCancellationToken PeriodicCallback(ICallbackReceiver callbackHandler , int methodID, float delay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.Delay = delay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_PERIODIC_CALL;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }


        public static JobCancellationToken PeriodicCallbackPersistent(ICallbackReceiver callbackHandler, int methodID, int endMethodID, float delay, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return PeriodicCallback(callbackHandler, methodID, endMethodID, delay, unscaled, true, runnerType);
        }
        /// <summary>
        /// endMethodID is called with 0 right after the final progress call of 1.
        /// </summary>
        public static JobCancellationToken PeriodicCallback(ICallbackReceiver callbackHandler, int methodID, int endMethodID, float delay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.EndMethodID = endMethodID;
            job.Delay = delay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }
        /// <summary>
        /// As above, but the progress callbacks begin only after startDelay seconds.
        /// </summary>
        public static JobCancellationToken PeriodicCallback(ICallbackReceiver callbackHandler, int methodID, int endMethodID, float delay, float startDelay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.EndMethodID = endMethodID;
            job.Delay = delay;
            // This is set after GetJob, because Reset zeroes CurrentDelay; a startDelay of 1
            // stores -1.
            job.CurrentDelay = -startDelay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }


        public static JobCancellationToken PeriodicCallbackInversePersistent(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return PeriodicCallbackInverse(callbackHandler, methodID, delay, unscaled, true, runnerType);
        }
        /// <summary>
        /// Progress falls from just under 1 to a final call with exactly 0.
        /// </summary>
        public static JobCancellationToken PeriodicCallbackInverse(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.Delay = delay;
            // The countdown starts full, so the first callback reports nearly 1.
            job.CurrentDelay = delay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_PERIODIC_CALL_INVERSE;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }

        public static JobCancellationToken PeriodicCallbackInversePersistent(ICallbackReceiver callbackHandler, int methodID, int endMethodID, float delay, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return PeriodicCallbackInverse(callbackHandler, methodID, endMethodID, delay, unscaled, true, runnerType);
        }
        public static JobCancellationToken PeriodicCallbackInverse(ICallbackReceiver callbackHandler, int methodID, int endMethodID, float delay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.EndMethodID = endMethodID;
            job.Delay = delay;
            job.CurrentDelay = delay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_PERIODIC_CALL_WITH_CALLBACK_INVERSE;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }

        public static JobCancellationToken RepeatCallbackPersistent(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return RepeatCallback(callbackHandler, methodID, delay, unscaled, true, runnerType);
        }
        /// <summary>
        /// Calls back each time more than delay seconds have built up, until it is cancelled.
        /// </summary>
        public static JobCancellationToken RepeatCallback(ICallbackReceiver callbackHandler, int methodID, float delay, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.Delay = delay;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_REPEAT_CALL;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }

        public static JobCancellationToken OnUpdatePersistent(ICallbackReceiver callbackHandler, int methodID, bool unscaled = true, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            return OnUpdate(callbackHandler, methodID, unscaled, true, runnerType);
        }
        /// <summary>
        /// Calls back every tick of its phase with that tick's delta as the time argument.
        /// </summary>
        public static JobCancellationToken OnUpdate(ICallbackReceiver callbackHandler, int methodID, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_UPDATE;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }

        public static JobCancellationToken OnLateUpdatePersistent(ICallbackReceiver callbackHandler, int methodID, bool unscaled = true, byte runnerType = RUNNER_TYPE_LATE_UPDATE)
        {
            return OnLateUpdate(callbackHandler, methodID, unscaled, true, runnerType);
        }
        /// <summary>
        /// This is the same job type as OnUpdate; only the default runner differs, so runnerType
        /// decides the phase.
        /// </summary>
        public static JobCancellationToken OnLateUpdate(ICallbackReceiver callbackHandler, int methodID, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_LATE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_UPDATE;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }

        public static JobCancellationToken CallOncePersistent(ICallbackReceiver callbackHandler, int methodID, bool unscaled = true, byte runnerType = RUNNER_TYPE_LATE_UPDATE)
        {
            return CallOnce(callbackHandler, methodID, unscaled, true, runnerType);
        }
        /// <summary>
        /// Calls back once on its first eligible tick, by default in LateUpdate, passing that
        /// tick's delta.
        /// </summary>
        public static JobCancellationToken CallOnce(ICallbackReceiver callbackHandler, int methodID, bool unscaled = true, bool persistent = false, byte runnerType = RUNNER_TYPE_LATE_UPDATE)
        {
            bool l_HasInstance = Instance != null;
            BaseJob job = BaseWorker.GetJob;
            job.CallbackHandler = callbackHandler;
            job.MethodID = methodID;
            job.IsUnscaled = unscaled;
            job.RunnerType = runnerType;
            job.WorkerType = BaseJob.WORKER_TYPE_ONCE_CALL;
            job.IsPersistent = persistent;
            return new JobCancellationToken(job, job.Version);
        }
        #endregion
    }

    /// <summary>
    /// This is a handle to a pooled job. It works only while its version matches the job, so it
    /// never touches a job reused for something else.
    /// </summary>
    public struct JobCancellationToken
    {
        /// <summary>
        /// The version captured at scheduling; any Reset, finish or Cancel of the job makes it
        /// stale.
        /// </summary>
        int cancellationVersion;

        BaseJob runningJob;

        public JobCancellationToken(BaseJob job, int version)
        {
            this.runningJob = job;
            this.cancellationVersion = version;
        }

        public bool IsRunning
        {
            get
            {
                // Active is not checked, because finishing and cancelling both bump Version, so a
                // matching version already means an active job.
                return runningJob != null && cancellationVersion == runningJob.Version;
            }
        }

        /// <summary>
        /// Invoke skips paused jobs, so elapsed time stops until Restart.
        /// </summary>
        public void Pause()
        {
            if(!IsRunning)
            {
                return;
            }
            runningJob.IsPaused = true;
        }

        /// <summary>
        /// This clears the pause only; elapsed time and delay are kept, so the job resumes where it
        /// stopped.
        /// </summary>
        public void Restart()
        {
            if (!IsRunning)
            {
                return;
            }
            runningJob.IsPaused = false;
        }

        /// <summary>
        /// With Delay 0 the job restarts from zero under the new delay. A running start delay
        /// scales the same way: -1 with a delay of 2 becomes -2 with a delay of 4.
        /// </summary>
        public void SetDelay(float newDelay)
        {
            if (!IsRunning)
            {
                return;
            }
            // Progress is kept as a fraction. For example, 1 of 2 elapsed, given a new delay of 4,
            // becomes 2 of 4.
            runningJob.CurrentDelay = runningJob.Delay == 0 ? 0 : runningJob.CurrentDelay / runningJob.Delay;
            runningJob.CurrentDelay *= newDelay;
            runningJob.Delay = newDelay;
        }

        public void Reverse()
        {
            if (!IsRunning)
            {
                return;
            }
            runningJob.Reverse();
        }

        /// <summary>
        /// Takes effect from the next callback; the job keeps its timing.
        /// </summary>
        public void SetMethodID(int methodID)
        {
            if (!IsRunning)
            {
                return;
            }
            runningJob.MethodID = methodID;
        }

        public void SetMethodIDs(int methodID, int endMethodID)
        {
            if (!IsRunning)
            {
                return;
            }
            runningJob.MethodID = methodID;
            runningJob.EndMethodID = endMethodID;
        }

        /// <summary>
        /// Both directions report CurrentDelay / Delay, so this sets the progress the next tick
        /// moves on from, forward or inverse.
        /// </summary>
        public void SetPercentage(float normalizedValue)
        {
            if (!IsRunning)
            {
                return;
            }
            // normalizedValue 0.5 with a delay of 4 sets the elapsed time to 2.
            runningJob.CurrentDelay = normalizedValue * runningJob.Delay;
        }

        /// <summary>
        /// A stale token does nothing here, and its handle is left as it was.
        /// </summary>
        public void Cancel()
        {
            if(runningJob != null && cancellationVersion == runningJob.Version)
            {
                runningJob.Cancel();
                // The handle is cleared so later calls on this copy do nothing.
                runningJob = null;
            }
        }
    }
}
