/*
 * Runs callbacks on Unity's frame loop from one persistent object that is created before the first
 * scene loads. Static methods hand a delegate to one of many worker objects, and Update,
 * LateUpdate and an end-of-frame coroutine drive those workers every frame. Each worker keeps its
 * jobs in one array and steps every active job once per pass with the frame's scaled delta, its
 * unscaled delta or zero. After a job finishes, the worker packs the still-active jobs to the
 * front, so later registrations reuse the finished job objects. Job kinds differ only in MoveNext:
 * fire once, fire after a delay, repeat on an interval, report progress from 0 to 1, poll a
 * condition, step an enumerator, or run every frame. Update caches the Time values and the frame
 * number before any worker runs, and every pass checks that frame number against each job's Frame.
 */
using System;
using System.Collections;
using RalroRo.DataStructures;
using UnityEngine;

namespace ActionManagment
{
    /// <summary>
    /// Holds exactly one instance of each worker. The scaled and unscaled versions of a job kind
    /// are separate workers, so each can be fed its own delta.
    /// </summary>
    public class ActionManager : MonoBehaviour
    {
        /// <summary>
        /// Set only by Initialize. Every static registration method dereferences it, so registering
        /// only works once Initialize has run.
        /// </summary>
        private static ActionManager Instance;
        private const string GAME_OBJECT_NAME = "ActionManager";
        /// <summary>
        /// Copied from Time.deltaTime once per Update and fed to the scaled workers.
        /// </summary>
        private float deltaTime;
        /// <summary>
        /// Copied from Time.unscaledDeltaTime once per Update and fed to the unscaled workers.
        /// </summary>
        private float unscaledDeltaTime;
        /// <summary>
        /// Static so the nested worker classes can read it without a manager reference. Only Update
        /// writes it, so LateUpdate and the end-of-frame pass compare jobs against the same frame's
        /// number.
        /// </summary>
        private static int frameCount;
        /// <summary>
        /// One shared instance is yielded on every loop of the end-of-frame coroutine, so no new
        /// WaitForEndOfFrame is created per frame.
        /// </summary>
        public static YieldInstruction WaitForEndOfFrame = new WaitForEndOfFrame();
        
        /// <summary>
        /// Unity calls this before the first scene loads. AddComponent on a freshly created, active
        /// GameObject runs Awake immediately, so all workers exist before the coroutine is started.
        /// DontDestroyOnLoad keeps the object, its workers and their pending jobs alive across
        /// scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            var instanceContainer = new GameObject(GAME_OBJECT_NAME);
            Instance = instanceContainer.AddComponent<ActionManager>();
            Instance.StartCoroutine(Instance.ActionManagerWaitForEndOfFrame());
            DontDestroyOnLoad(instanceContainer);
            
            Debug.Log("Initializing ActionManager");        
        }

        /// <summary>
        /// Creates the workers here rather than in Initialize, so they exist on the instance as
        /// soon as Unity has added the component.
        /// </summary>
        public void Awake()
        {
            RegisterInternalInvokers();
        }

        /// <summary>
        /// Destroys the component held in Instance. Once it is gone, Unity no longer calls its
        /// Update and LateUpdate and stops the coroutines started on it, so no further jobs are
        /// stepped.
        /// </summary>
        public static void DestroyInstance()
        {
            Destroy(Instance);
        }
        
        /// <summary>
        /// The frame number and both deltas are stored before InternalUpdateInvokes runs. Every
        /// worker stepped this frame therefore reads the same values, and the Frame comparison in
        /// BaseWorker.Invoke uses the current frame rather than the previous one.
        /// </summary>
        public void Update()
        {
            frameCount = Time.frameCount;
            deltaTime = Time.deltaTime;
            unscaledDeltaTime = Time.unscaledDeltaTime;
            
            InternalUpdateInvokes();
        }

        /// <summary>
        /// Steps only the late-update workers; none of their jobs use time, so no delta is passed.
        /// </summary>
        public void LateUpdate()
        {
            InternalLateUpdateInvokes();
        }

        /// <summary>
        /// Loops forever. Each time the shared WaitForEndOfFrame completes, it runs the
        /// end-of-frame workers, and it ends only when this component is destroyed or its
        /// GameObject is deactivated.
        /// </summary>
        private IEnumerator ActionManagerWaitForEndOfFrame()
        {
            while (true)
            {
                yield return WaitForEndOfFrame;

                InternalEndOfFrameInvokes();
            }
        }


        /// <summary>
        /// Polls the condition once per Update pass, ignoring time. The first pass where it returns
        /// true runs endAction, then ends the job; until then the job keeps its slot.
        /// </summary>
        public static JobCancellationToken CancelableAction(Func<bool> condition, Action endAction)
        {
            return Instance.conditionalActionWorker.INTERNAL_RegisterCancelableAction(condition, endAction);
        }
        /// <summary>
        /// Same as the plain conditional version, except that caller is stored and passed to both
        /// condition and endAction on every check.
        /// </summary>
        public static JobCancellationToken CancelableAction(Func<object, bool> condition, Action<object> endAction, object caller)
        {
            return Instance.managedConditionalActionWorker.INTERNAL_RegisterCancelableAction(condition, endAction, caller);
        }
        /// <summary>
        /// Picks the worker by time base. With unscaled defaulting to true, the delay counts real
        /// time and keeps running while Time.timeScale is 0. A scaled delay receives a deltaTime of
        /// 0 while paused and waits until time resumes.
        /// </summary>
        public static void InvokeAction(Action action, float delay, bool unscaled = true)
        {
            if(unscaled)
                Instance.delayedActionWorkerUnscaled.INTERNAL_RegisterAction(action, delay);
            else
                Instance.delayedActionWorkerScaled.INTERNAL_RegisterAction(action, delay);
        }

        /// <summary>
        /// Routes exactly like InvokeAction, but returns the token built from the job and its
        /// Version at registration.
        /// </summary>
        public static JobCancellationToken CancelableAction(Action action, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.delayedActionWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, delay);
            
            return Instance.delayedActionWorkerScaled.INTERNAL_RegisterCancelableAction(action, delay);
        }
        
        /// <summary>
        /// Delayed call that hands caller back to action when it fires; the scaled or unscaled
        /// choice works as in the plain overload.
        /// </summary>
        public static void InvokeAction(Action<object> action, object caller, float delay, bool unscaled = true)
        {
            if(unscaled)
                Instance.managedDelayedActionWorkerUnscaled.INTERNAL_RegisterAction(action, caller, delay);
            else
                Instance.managedDelayedActionWorkerScaled.INTERNAL_RegisterAction(action, caller, delay);
        }

        /// <summary>
        /// Cancelable form of the delayed call with a caller; returns the token from the chosen
        /// worker.
        /// </summary>
        public static JobCancellationToken CancelableAction(Action<object> action, object caller, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.managedDelayedActionWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, caller, delay);
            
            return Instance.managedDelayedActionWorkerScaled.INTERNAL_RegisterCancelableAction(action, caller, delay);
        }

        /// <summary>
        /// Runs action on the next LateUpdate pass that does not skip the job by its Frame, then
        /// ends the job.
        /// </summary>
        public static JobCancellationToken OnLateUpdateOnce(Action action)
        {
            return Instance.lateUpdateOnceWorker.INTERNAL_RegisterCancelableAction(action);
        }

        /// <summary>
        /// Fire-once late-update call that passes caller to action.
        /// </summary>
        public static JobCancellationToken OnLateUpdateOnce(Action<object> action, object caller)
        {
            return Instance.managedLateUpdateOnceWorker.INTERNAL_RegisterCancelableAction(action, caller);
        }

        /// <summary>
        /// Calls action on every LateUpdate until the returned token cancels it, because UpdateJob
        /// never ends itself.
        /// </summary>
        public static JobCancellationToken OnLateUpdate(Action action)
        {
            return Instance.lateUpdateWorker.INTERNAL_RegisterCancelableAction(action);
        }

        /// <summary>
        /// Repeating late-update call that passes caller on every call; it runs until cancelled.
        /// </summary>
        public static JobCancellationToken OnLateUpdate(Action<object> action, object caller)
        {
            return Instance.managedLateUpdateWorker.INTERNAL_RegisterCancelableAction(action, caller);
        }

        /// <summary>
        /// action receives progress from 0 toward 1 as time accumulates over delay seconds. On the
        /// step that reaches delay, it gets exactly 1, after which endAction runs once.
        /// </summary>
        public static void InvokeAction(Action<float> action, Action endAction, float delay, bool unscaled = true)
        {

            if(unscaled)
                Instance.periodicActionFloatWithCallbackWorkerUnscaled.INTERNAL_RegisterAction(action, endAction, delay);
            else
                Instance.periodicActionFloatWithCallbackWorkerScaled.INTERNAL_RegisterAction(action, endAction, delay);
        }
        
        /// <summary>
        /// Cancelable form of the progress-with-callback call; both time bases return a token.
        /// </summary>
        public static JobCancellationToken CancelableAction(Action<float> action, Action endAction, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.periodicActionFloatWithCallbackWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, endAction, delay);
            
            return Instance.periodicActionFloatWithCallbackWorkerScaled.INTERNAL_RegisterCancelableAction(action, endAction, delay);
        }
        
        /// <summary>
        /// Progress-with-callback variant in which caller is passed to both action and endAction.
        /// </summary>
        public static void InvokeAction(Action<object, float> action, Action<object> endAction, object caller, float delay, bool unscaled = true)
        {

            if(unscaled)
                Instance.managedPeriodicActionFloatWithCallbackWorkerUnscaled.INTERNAL_RegisterAction(action, endAction, caller, delay);
            else
                Instance.managedPeriodicActionFloatWithCallbackWorkerScaled.INTERNAL_RegisterAction(action, endAction, caller, delay);
        }
        
        /// <summary>
        /// Cancelable form of the progress call with a caller; the unscaled worker is used unless
        /// unscaled is false.
        /// </summary>
        public static JobCancellationToken CancelableAction(Action<object, float> action, Action<object> endAction, object caller, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.managedPeriodicActionFloatWithCallbackWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, endAction, caller, delay);
            
            return Instance.managedPeriodicActionFloatWithCallbackWorkerScaled.INTERNAL_RegisterCancelableAction(action, endAction, caller, delay);
        }

        /// <summary>
        /// Progress without an end callback: action gets values below 1 while time accumulates,
        /// then 1 on the final step.
        /// </summary>
        public static void InvokeAction(Action<float> action, float delay, bool unscaled = true, float startValue = 0)
        {

            if(unscaled)
                Instance.periodicActionFloatWorkerUnscaled.INTERNAL_RegisterAction(action, delay);
            else
                Instance.periodicActionFloatWorkerScaled.INTERNAL_RegisterAction(action, delay);
        }
        
        /// <summary>
        /// Cancelable form of the progress call without an end callback.
        /// </summary>
        public static JobCancellationToken CancelableAction(Action<float> action, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.periodicActionFloatWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, delay);
            
            return Instance.periodicActionFloatWorkerScaled.INTERNAL_RegisterCancelableAction(action, delay);
        }

        /// <summary>
        /// Progress call without an end callback, passing caller alongside each progress value.
        /// </summary>
        public static void InvokeAction(Action<object, float> action, object caller, float delay, bool unscaled = true)
        {

            if(unscaled)
                Instance.managedPeriodicActionFloatWorkerUnscaled.INTERNAL_RegisterAction(action, caller, delay);
            else
                Instance.managedPeriodicActionFloatWorkerScaled.INTERNAL_RegisterAction(action, caller, delay);
        }
        
        /// <summary>
        /// Cancelable form of the caller-passing progress call.
        /// </summary>
        public static JobCancellationToken CancelableAction(Action<object, float> action, object caller, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.managedPeriodicActionFloatWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, caller, delay);
            
            return Instance.managedPeriodicActionFloatWorkerScaled.INTERNAL_RegisterCancelableAction(action, caller, delay);
        }

        /// <summary>
        /// Calls action each time more than delay seconds have built up since the last call,
        /// indefinitely, since RepeatActionJob never calls Cancel.
        /// </summary>
        public static void InvokeRepeatAction(Action action, float delay, bool unscaled = true)
        {

            if(unscaled)
                Instance.repeatActionWorkerUnscaled.INTERNAL_RegisterAction(action, delay);
            else
                Instance.repeatActionWorkerScaled.INTERNAL_RegisterAction(action, delay);
        }
        
        /// <summary>
        /// Same repetition as InvokeRepeatAction. The returned token is what stops it, since the
        /// job never ends on its own.
        /// </summary>
        public static JobCancellationToken CancelableRepeatAction(Action action, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.repeatActionWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, delay);
            
            return Instance.repeatActionWorkerScaled.INTERNAL_RegisterCancelableAction(action, delay);
        }
        
        /// <summary>
        /// Repeating call that passes caller to action on each firing.
        /// </summary>
        public static void InvokeRepeatAction(Action<object> action, object caller, float delay, bool unscaled = true)
        {

            if(unscaled)
                Instance.managedRepeatActionWorkerUnscaled.INTERNAL_RegisterAction(action, caller, delay);
            else
                Instance.managedRepeatActionWorkerScaled.INTERNAL_RegisterAction(action, caller, delay);
        }
        
        /// <summary>
        /// Cancelable form of the repeating call with a caller.
        /// </summary>
        public static JobCancellationToken CancelableRepeatAction(Action<object> action, object caller, float delay, bool unscaled = true)
        {
            if (unscaled)
                return Instance.managedRepeatActionWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, caller, delay);
            
            return Instance.managedRepeatActionWorkerScaled.INTERNAL_RegisterCancelableAction(action, caller, delay);
        }

        /// <summary>
        /// Advances the enumerator once per Update pass until MoveNext returns false. For a C#
        /// iterator, code before its first yield runs on that first pass, not inside Start.
        /// </summary>
        public static JobCancellationToken Start(IEnumerator enumerator)
        {
            return Instance.managedUpdateEnumeratorWorker.INTERNAL_RegisterCancelableAction(enumerator);
        }

        /// <summary>
        /// Calls action every Update with that frame's delta, by default the unscaled one, until
        /// cancelled.
        /// </summary>
        public static JobCancellationToken OnUpdate(Action<float> action, bool unscaled = true)
        {
            if(unscaled)
                return Instance.updateActionFloatWorkerUnscaled.INTERNAL_RegisterCancelableAction(action);
            
            return Instance.updateActionFloatWorkerScaled.INTERNAL_RegisterCancelableAction(action);
        }
        
        /// <summary>
        /// Per-frame delta call that also passes caller; it runs until cancelled.
        /// </summary>
        public static JobCancellationToken OnUpdate(Action<object, float> action, object caller, bool unscaled = true)
        {
            if(unscaled)
                return Instance.managedUpdateActionFloatWorkerUnscaled.INTERNAL_RegisterCancelableAction(action, caller);
            
            return Instance.managedUpdateActionFloatWorkerScaled.INTERNAL_RegisterCancelableAction(action, caller);
        }
        
        /// <summary>
        /// Calls action with the given ActionTweenRunner on every Update pass, without a delta. It
        /// has no time-base choice because the worker is invoked with 0.
        /// </summary>
        public static JobCancellationToken OnUpdate(Action<ActionTweenRunner> action, ActionTweenRunner caller)
        {
            return Instance.managedUpdateActionTweenWorker.INTERNAL_RegisterCancelableAction(action, caller);
        }
        
        /// <summary>
        /// Calls action on every Update pass until the token cancels it.
        /// </summary>
        public static JobCancellationToken OnUpdate(Action action)
        {
            return Instance.updateActionWorker.INTERNAL_RegisterCancelableAction(action);
        }
        
        /// <summary>
        /// Per-frame call that passes caller to action; it runs until cancelled.
        /// </summary>
        public static JobCancellationToken OnUpdate(Action<object> action, object caller)
        {
            return Instance.managedUpdateActionWorker.INTERNAL_RegisterCancelableAction(action, caller);
        }

        /// <summary>
        /// One worker per job kind and time base. Each keeps its own job array, so jobs of
        /// different kinds never share slots.
        /// </summary>
        private ConditionalActionWorker conditionalActionWorker;
        private ManagedConditionalActionWorker managedConditionalActionWorker;
        private DelayedActionWorker delayedActionWorkerScaled;
        private DelayedActionWorker delayedActionWorkerUnscaled;
        private ManagedDelayedActionWorker managedDelayedActionWorkerScaled;
        private ManagedDelayedActionWorker managedDelayedActionWorkerUnscaled;
        private LateUpdateOnceWorker lateUpdateOnceWorker;
        private EndOfFrameOnceActionWorker endOfFrameOnceActionWorker;
        private ManagedLateUpdateOnceWorker managedLateUpdateOnceWorker;
        private ManagedEndOfFrameOnceActionWorker managedEndOfFrameOnceActionWorker;
        private PeriodicActionFloatWithCallbackWorker periodicActionFloatWithCallbackWorkerScaled;
        private PeriodicActionFloatWithCallbackWorker periodicActionFloatWithCallbackWorkerUnscaled;
        private ManagedPeriodicActionFloatWithCallbackWorker managedPeriodicActionFloatWithCallbackWorkerScaled;
        private ManagedPeriodicActionFloatWithCallbackWorker managedPeriodicActionFloatWithCallbackWorkerUnscaled;
        private PeriodicActionFloatWorker periodicActionFloatWorkerScaled;
        private PeriodicActionFloatWorker periodicActionFloatWorkerUnscaled;
        private ManagedPeriodicActionFloatWorker managedPeriodicActionFloatWorkerScaled;
        private ManagedPeriodicActionFloatWorker managedPeriodicActionFloatWorkerUnscaled;
        private RepeatActionWorker repeatActionWorkerScaled;
        private RepeatActionWorker repeatActionWorkerUnscaled;
        private ManagedRepeatActionWorker managedRepeatActionWorkerScaled;
        private ManagedRepeatActionWorker managedRepeatActionWorkerUnscaled;
        private ManagedUpdateEnumeratorWorker managedUpdateEnumeratorWorker;
        private UpdateActionFloatWorker updateActionFloatWorkerScaled;
        private UpdateActionFloatWorker updateActionFloatWorkerUnscaled;
        private ManagedUpdateActionFloatWorker managedUpdateActionFloatWorkerScaled;
        private ManagedUpdateActionFloatWorker managedUpdateActionFloatWorkerUnscaled;
        private ManagedUpdateActionTweenWorker managedUpdateActionTweenWorker;
        private UpdateActionWorker updateActionWorker;
        private LateUpdateWorker lateUpdateWorker;
        private EndOfFrameActionWorker endOfFrameActionWorker;
        private ManagedUpdateActionWorker managedUpdateActionWorker;
        private ManagedEndOfFrameActionWorker managedEndOfFrameActionWorker;
        private ManagedLateUpdateWorker managedLateUpdateWorker;

        /// <summary>
        /// Called from Awake. Each field gets its own fresh worker, and the Internal*Invokes
        /// methods dereference all of them, so none may be left null.
        /// </summary>
        private void RegisterInternalInvokers()
        {
            conditionalActionWorker = new ConditionalActionWorker();
            managedConditionalActionWorker = new ManagedConditionalActionWorker();
            delayedActionWorkerScaled = new DelayedActionWorker();
            delayedActionWorkerUnscaled = new DelayedActionWorker();
            managedDelayedActionWorkerScaled = new ManagedDelayedActionWorker();
            managedDelayedActionWorkerUnscaled = new ManagedDelayedActionWorker();
            lateUpdateOnceWorker = new LateUpdateOnceWorker();
            endOfFrameOnceActionWorker = new EndOfFrameOnceActionWorker();
            managedLateUpdateOnceWorker = new ManagedLateUpdateOnceWorker();
            managedEndOfFrameOnceActionWorker = new ManagedEndOfFrameOnceActionWorker();
            periodicActionFloatWithCallbackWorkerScaled = new PeriodicActionFloatWithCallbackWorker();
            periodicActionFloatWithCallbackWorkerUnscaled = new PeriodicActionFloatWithCallbackWorker();
            managedPeriodicActionFloatWithCallbackWorkerScaled = new ManagedPeriodicActionFloatWithCallbackWorker();
            managedPeriodicActionFloatWithCallbackWorkerUnscaled = new ManagedPeriodicActionFloatWithCallbackWorker();
            periodicActionFloatWorkerScaled = new PeriodicActionFloatWorker();
            periodicActionFloatWorkerUnscaled = new PeriodicActionFloatWorker();
            managedPeriodicActionFloatWorkerScaled = new ManagedPeriodicActionFloatWorker();
            managedPeriodicActionFloatWorkerUnscaled = new ManagedPeriodicActionFloatWorker();
            repeatActionWorkerScaled = new RepeatActionWorker();
            repeatActionWorkerUnscaled = new RepeatActionWorker();
            managedRepeatActionWorkerScaled = new ManagedRepeatActionWorker();
            managedRepeatActionWorkerUnscaled = new ManagedRepeatActionWorker();
            managedUpdateEnumeratorWorker = new ManagedUpdateEnumeratorWorker();
            updateActionFloatWorkerScaled = new UpdateActionFloatWorker();
            updateActionFloatWorkerUnscaled = new UpdateActionFloatWorker();
            managedUpdateActionFloatWorkerScaled = new ManagedUpdateActionFloatWorker();
            managedUpdateActionFloatWorkerUnscaled = new ManagedUpdateActionFloatWorker();
            managedUpdateActionTweenWorker = new ManagedUpdateActionTweenWorker();
            updateActionWorker = new UpdateActionWorker();
            lateUpdateWorker = new LateUpdateWorker();
            endOfFrameActionWorker = new EndOfFrameActionWorker();
            managedUpdateActionWorker = new ManagedUpdateActionWorker();
            managedEndOfFrameActionWorker = new ManagedEndOfFrameActionWorker();
            managedLateUpdateWorker = new ManagedLateUpdateWorker();
        }

        /// <summary>
        /// The call order fixes the callback order within a frame. Conditions run first, then
        /// delays, progress calls, repeats, enumerators, per-frame delta calls, tweens and plain
        /// per-frame calls. Scaled workers get deltaTime, unscaled ones get unscaledDeltaTime, and
        /// workers whose jobs ignore time get 0.
        /// </summary>
        private void InternalUpdateInvokes()
        {
            conditionalActionWorker.Invoke(0);
            managedConditionalActionWorker.Invoke(0);
            delayedActionWorkerScaled.Invoke(deltaTime);
            delayedActionWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedDelayedActionWorkerScaled.Invoke(deltaTime);
            managedDelayedActionWorkerUnscaled.Invoke(unscaledDeltaTime);
            periodicActionFloatWithCallbackWorkerScaled.Invoke(deltaTime);
            periodicActionFloatWithCallbackWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedPeriodicActionFloatWithCallbackWorkerScaled.Invoke(deltaTime);
            managedPeriodicActionFloatWithCallbackWorkerUnscaled.Invoke(unscaledDeltaTime);
            periodicActionFloatWorkerScaled.Invoke(deltaTime);
            periodicActionFloatWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedPeriodicActionFloatWorkerScaled.Invoke(deltaTime);
            managedPeriodicActionFloatWorkerUnscaled.Invoke(unscaledDeltaTime);
            repeatActionWorkerScaled.Invoke(deltaTime);
            repeatActionWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedRepeatActionWorkerScaled.Invoke(deltaTime);
            managedRepeatActionWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedUpdateEnumeratorWorker.Invoke(0);
            updateActionFloatWorkerScaled.Invoke(deltaTime);
            updateActionFloatWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedUpdateActionFloatWorkerScaled.Invoke(deltaTime);
            managedUpdateActionFloatWorkerUnscaled.Invoke(unscaledDeltaTime);
            managedUpdateActionTweenWorker.Invoke(0);
            updateActionWorker.Invoke(0);
            managedUpdateActionWorker.Invoke(0);
        }

        /// <summary>
        /// Fire-once late-update jobs run before the repeating ones, and plain workers run before
        /// managed ones.
        /// </summary>
        private void InternalLateUpdateInvokes()
        {
            lateUpdateOnceWorker.Invoke(0);
            managedLateUpdateOnceWorker.Invoke(0);
            lateUpdateWorker.Invoke(0);
            managedLateUpdateWorker.Invoke(0);
        }
        
        /// <summary>
        /// Runs after rendering, from the coroutine, with the frameCount that the same frame's
        /// Update stored.
        /// </summary>
        private void InternalEndOfFrameInvokes()
        {
            endOfFrameOnceActionWorker.Invoke(0);
            managedEndOfFrameOnceActionWorker.Invoke(0);
            endOfFrameActionWorker.Invoke(0);
            managedEndOfFrameActionWorker.Invoke(0);
        }

        /// <summary>
        /// Base for jobs whose delegate takes a float; the subclasses decide whether it gets a
        /// delta or a progress value.
        /// </summary>
        private class ActionFloatJob : BaseJob
        {
            public Action<float> Job;
        }
        /// <summary>
        /// Base for jobs with a parameterless delegate, shared by the fire-once, delayed, repeat,
        /// conditional and per-frame kinds.
        /// </summary>
        private class ActionJob : BaseJob
        {
            public Action Job;
        }
        /// <summary>
        /// Shared pooling and stepping logic for every worker. After a Sort, active jobs sit in
        /// array[0 .. firstAvailableIndex) and finished ones follow. T is the concrete worker, W
        /// the job type it creates, and ListTemplate supplies array, size and Add.
        /// </summary>
        private abstract class BaseWorker<T, W> : ListTemplate<W>, IJobFinish where T : BaseWorker<T, W> where W : BaseJob
        {
            /// <summary>
            /// Means that no reusable slot is known, so GetJob has to create and append a new job.
            /// </summary>
            private const int DEFAULT_INDEX = -1;

            /// <summary>
            /// Set by OnJobFinish and cleared by Sort, so compaction only runs on a pass after some
            /// job has reported finishing.
            /// </summary>
            private bool needCheckConsistency;
            /// <summary>
            /// Index of the next finished job that GetJob may reuse; valid only while it lies
            /// between 0 and size minus 1.
            /// </summary>
            private int firstAvailableIndex = DEFAULT_INDEX;
            /// <summary>
            /// While false, Invoke returns at once without touching the array. GetJob sets it, and
            /// Sort clears it once it finds no active job at all.
            /// </summary>
            private bool isActive;

            /// <summary>
            /// Visits every slot up to size, finished ones included, and steps only jobs that are
            /// Active and whose Frame differs from this frame's frameCount. size is re-read on each
            /// iteration, so a job that a callback appends during the loop is reached in the same
            /// pass unless its Frame stops it.
            /// </summary>
            public void Invoke(float delta)
            {
                if (!isActive)
                    return;

                for (int i = 0; i < size; i++)
                {
                    var job = array[i];
                    if (job.Active && job.Frame != frameCount)
                    {
                        job.MoveNext(delta);
                    }
                }
                // Compaction runs only after the loop. Slots never move while callbacks are
                // running, so the index i stays valid.
                Sort();
            }

            /// <summary>
            /// Fills each inactive slot, left to right, with the last active job found scanning
            /// from the back. delta marks where the unscanned tail ends, so no back slot is checked
            /// twice. Example, with x for finished: [A,x,C,x] becomes [A,C,x,x] and
            /// firstAvailableIndex ends at 2. Job order is not kept, so a job can run before one
            /// registered earlier.
            /// </summary>
            private void Sort()
            {
                if (!needCheckConsistency)
                    return;

                // Remains -1 if no slot is inactive, which tells GetJob that every slot is in use.
                firstAvailableIndex = DEFAULT_INDEX;

                int delta = size - 1;
                for (int i = 0; i < size; i++)
                {
                    var job = array[i];
                    if (!job.Active)
                    {
                        bool getLastActive = false;
                        // Only slots after i and no further back than delta are candidates; slots
                        // past delta are already known to be inactive.
                        for (int j = delta; j > i; j--)
                        {
                            var j_job = array[j];
                            if (j_job.Active)
                            {
                                array[i] = j_job;
                                array[j] = job;
                                // Provisional: the slot after the swapped-in job is the earliest
                                // possible free slot. A later inactive slot with no active job
                                // behind it overwrites this value.
                                firstAvailableIndex = i + 1;
                                // The job just taken from j is now finished-side, so the next
                                // search starts one slot nearer the front.
                                delta = j - 1;
                                getLastActive = true;
                                break;
                            }
                        }

                        // No active job remains behind i, so every slot from i onward is finished
                        // and i is the first free one.
                        if (!getLastActive)
                        {
                            firstAvailableIndex = i;

                            // Slot 0 is free with nothing to move into it, so the worker holds no
                            // active job and goes idle.
                            if (i == 0)
                                isActive = false;

                            break;
                        }
                    }
                }

                needCheckConsistency = false;
            }

            /// <summary>
            /// Creates a new job of the worker's type when no finished job is free for reuse.
            /// </summary>
            protected abstract W GetObject { get; }

            /// <summary>
            /// Reuses the job at firstAvailableIndex and moves the index on. When the index is -1
            /// or has reached size, it creates and appends a new job instead. Example: with size 4
            /// and index 2, two calls return array[2] and array[3], and a third finds 4 == size and
            /// appends a fifth job.
            /// </summary>
            protected W GetJob
            {
                get
                {
                    W instance;
                    if (firstAvailableIndex > DEFAULT_INDEX && firstAvailableIndex < size)
                    {
                        instance = array[firstAvailableIndex];
                        firstAvailableIndex++;
                    }
                    else
                    {
                        instance = GetObject;
                        // Set only when the job is created, since a job only ever lives in the
                        // array of the worker that made it.
                        instance.worker = this;
                        Add(instance);
                        // The appended job is in use, so no free slot is known until the next
                        // Sort.
                        firstAvailableIndex = DEFAULT_INDEX;
                    }

                    // Reset runs before the register methods fill in delegates and timings, so
                    // those must be assigned after GetJob. The Reset overrides clear leftovers
                    // such as currentDelay from the job's previous use.
                    instance.Reset();
                    // Wakes the worker so the next Invoke steps the new job, even if Sort had put
                    // the worker to sleep.
                    isActive = true;

                    return instance;
                }
            }

            /// <summary>
            /// Only raises the flag; the array is reordered later, at the end of the next Invoke.
            /// </summary>
            public void OnJobFinish()
            {
                needCheckConsistency = true;
            }
        }
        /// <summary>
        /// Checks Condition on each step. The first true result runs Job once and then cancels the
        /// job.
        /// </summary>
        private class ConditionalActionJob : ActionJob
        {
            public Func<bool> Condition;

            public override void MoveNext(float delta)
            {
                if (Condition())
                {
                    Job();
                    Cancel();
                }
            }
        }
        private class ConditionalActionWorker : BaseWorker<ConditionalActionWorker, ConditionalActionJob>
        {
            protected override ConditionalActionJob GetObject => new ConditionalActionJob();

            public void INTERNAL_RegisterAction(Func<bool> condition, Action job)
            {
                var instance = GetJob;
                instance.Condition = condition;
                instance.Job = job;
            }

            /// <summary>
            /// The token pairs the job object with its Version read right after GetJob, because the
            /// same object can be handed out again after this registration ends.
            /// </summary>
            public JobCancellationToken INTERNAL_RegisterCancelableAction(Func<bool> condition, Action job)
            {
                var instance = GetJob;
                instance.Condition = condition;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Fires once after accumulated time first exceeds Delay. Example: with Delay 1 and steps
        /// of 0.5, the totals are 0.5, then 1.0 (not greater than 1), and the job fires on the
        /// third step at 1.5.
        /// </summary>
        private class DelayedActionJob : ActionJob
        {
            public float Delay;
            /// <summary>
            /// Protected so the repeat subclass can reset it after each firing.
            /// </summary>
            protected float currentDelay;

            public override void Reset()
            {
                base.Reset();
                currentDelay = 0;
            }

            public override void MoveNext(float delta)
            {
                // A step with a delta of 0, such as scaled time while paused, adds nothing. A
                // Delay of 0 then fires on the first step with a positive delta.
                currentDelay += delta;

                if (currentDelay > Delay)
                {
                    Job();
                    Cancel();
                }
            }
        }
        private class DelayedActionWorker : BaseWorker<DelayedActionWorker, DelayedActionJob>
        {
            protected override DelayedActionJob GetObject => new DelayedActionJob();

            public void INTERNAL_RegisterAction(Action job, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Per-frame job run from the end-of-frame coroutine, after rendering, until it is
        /// cancelled.
        /// </summary>
        private class EndOfFrameActionWorker : BaseWorker<EndOfFrameActionWorker, UpdateJob>
        {
            protected override UpdateJob GetObject => new UpdateJob();

            public void INTERNAL_RegisterAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Fire-once job run from the end-of-frame coroutine.
        /// </summary>
        private class EndOfFrameOnceActionWorker : BaseWorker<EndOfFrameOnceActionWorker, FireOnceJob>
        {
            protected override FireOnceJob GetObject => new FireOnceJob();

            public void INTERNAL_RegisterAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Runs Job on its first step and then cancels, whatever the delta.
        /// </summary>
        private class FireOnceJob : ActionJob
        {
            public override void MoveNext(float delta)
            {
                Job();
                Cancel();
            }
        }
        /// <summary>
        /// Fire-once job stepped from LateUpdate.
        /// </summary>
        private class LateUpdateOnceWorker : BaseWorker<LateUpdateOnceWorker, FireOnceJob>
        {
            protected override FireOnceJob GetObject => new FireOnceJob();

            public void INTERNAL_RegisterAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Per-frame job stepped from LateUpdate until it is cancelled.
        /// </summary>
        private class LateUpdateWorker : BaseWorker<LateUpdateWorker, UpdateJob>
        {
            protected override UpdateJob GetObject => new UpdateJob();

            public void INTERNAL_RegisterAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Base for caller-passing jobs whose delegate takes the stored Caller followed by a float.
        /// </summary>
        private class ManagedActionFloatJob : BaseJob
        {
            public Action<object, float> Job;
            public object Caller;
        }
        /// <summary>
        /// Base for caller-passing jobs whose delegate takes only the stored Caller.
        /// </summary>
        private class ManagedActionJob : BaseJob
        {
            public Action<object> Job;
            public object Caller;
        }

        /// <summary>
        /// Same shape as the other caller-passing jobs, but Caller is typed as ActionTweenRunner
        /// and passed directly to Job.
        /// </summary>
        private class ManagedActionTweenJob : BaseJob
        {
            public Action<ActionTweenRunner> Job;
            public ActionTweenRunner Caller;
        }
        /// <summary>
        /// Passes Caller to Condition on each step; when it is true, passes Caller to Job and
        /// cancels.
        /// </summary>
        private class ManagedConditionalActionJob : ManagedActionJob
        {
            public Func<object, bool> Condition;

            public override void MoveNext(float delta)
            {
                if (Condition(Caller))
                {
                    Job(Caller);
                    Cancel();
                }
            }
        }
        private class ManagedConditionalActionWorker : BaseWorker<ManagedConditionalActionWorker, ManagedConditionalActionJob>
        {
            protected override ManagedConditionalActionJob GetObject => new ManagedConditionalActionJob();

            public void INTERNAL_RegisterAction(Func<object, bool> condition, Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Condition = condition;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Func<object, bool> condition, Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Condition = condition;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Same timing as DelayedActionJob, with a strict greater-than check on Delay, but Job
        /// receives Caller.
        /// </summary>
        private class ManagedDelayedActionJob : ManagedActionJob
        {
            public float Delay;
            protected float currentDelay;

            public override void Reset()
            {
                base.Reset();
                currentDelay = 0;
            }

            public override void MoveNext(float delta)
            {
                currentDelay += delta;

                if (currentDelay > Delay)
                {
                    Job(Caller);
                    Cancel();
                }
            }
        }
        private class ManagedDelayedActionWorker : BaseWorker<ManagedDelayedActionWorker, ManagedDelayedActionJob>
        {
            protected override ManagedDelayedActionJob GetObject => new ManagedDelayedActionJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Caller-passing per-frame job run from the end-of-frame coroutine.
        /// </summary>
        private class ManagedEndOfFrameActionWorker : BaseWorker<ManagedEndOfFrameActionWorker, ManagedUpdateJob>
        {
            protected override ManagedUpdateJob GetObject => new ManagedUpdateJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Caller-passing fire-once job run from the end-of-frame coroutine.
        /// </summary>
        private class ManagedEndOfFrameOnceActionWorker : BaseWorker<ManagedEndOfFrameOnceActionWorker, ManagedFireOnceJob>
        {
            protected override ManagedFireOnceJob GetObject => new ManagedFireOnceJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }

        /// <summary>
        /// Holds the enumerator that ManagedUpdateEnumeratorJob advances.
        /// </summary>
        private class ManagedEnumeratorJob : BaseJob
        {
            public IEnumerator Job;
        }
        
        /// <summary>
        /// Passes Caller to Job on the first step, then cancels.
        /// </summary>
        private class ManagedFireOnceJob : ManagedActionJob
        {
            public override void MoveNext(float delta)
            {
                Job(Caller);
                Cancel();
            }
        }
        /// <summary>
        /// Caller-passing fire-once job stepped from LateUpdate.
        /// </summary>
        private class ManagedLateUpdateOnceWorker : BaseWorker<ManagedLateUpdateOnceWorker, ManagedFireOnceJob>
        {
            protected override ManagedFireOnceJob GetObject => new ManagedFireOnceJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Caller-passing per-frame job stepped from LateUpdate.
        /// </summary>
        private class ManagedLateUpdateWorker : BaseWorker<ManagedLateUpdateWorker, ManagedUpdateJob>
        {
            protected override ManagedUpdateJob GetObject => new ManagedUpdateJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Turns elapsed time into progress for Job(Caller, value), where value is elapsed time
        /// divided by delay.
        /// </summary>
        private class ManagedPeriodicActionFloatJob : ManagedActionFloatJob
        {
            protected float currentDelay;
            protected float delay;
            protected float normalizationMultiplier;

            /// <summary>
            /// Write-only. Storing the reciprocal turns each progress value into one
            /// multiplication. A delay of 0 makes the multiplier infinite, but currentDelay &lt; 0
            /// is then false on the first step, so the final call with 1 runs and the infinite
            /// value is never used.
            /// </summary>
            public float Delay
            {
                set
                {
                    delay = value;
                    normalizationMultiplier = 1 / value;
                }
            }

            public override void Reset()
            {
                base.Reset();
                currentDelay = 0;
            }

            /// <summary>
            /// Example: with delay 2 and steps of 0.5, Job receives 0.25, 0.5 and 0.75. On the
            /// fourth step the total reaches 2.0, which is not below 2, so Job receives exactly 1
            /// and the job cancels.
            /// </summary>
            public override void MoveNext(float delta)
            {
                currentDelay += delta;

                if (currentDelay < delay)
                    Job(Caller, normalizationMultiplier * currentDelay);
                else
                {
                    Job(Caller, 1);
                    Cancel();
                }
            }
        }
        /// <summary>
        /// Same progress sequence as its base; after the final Job(Caller, 1), EndJob(Caller) runs
        /// before the cancel.
        /// </summary>
        private class ManagedPeriodicActionFloatWithCallbackJob : ManagedPeriodicActionFloatJob
        {
            public Action<object> EndJob;

            public override void MoveNext(float delta)
            {
                currentDelay += delta;

                if (currentDelay < delay)
                    Job(Caller, normalizationMultiplier * currentDelay);
                else
                {
                    Job(Caller, 1);
                    EndJob(Caller);
                    Cancel();
                }
            }
        }
        /// <summary>
        /// Registers caller-passing progress jobs with an end callback, setting Delay last so the
        /// multiplier matches the new duration.
        /// </summary>
        private class ManagedPeriodicActionFloatWithCallbackWorker : BaseWorker<ManagedPeriodicActionFloatWithCallbackWorker, ManagedPeriodicActionFloatWithCallbackJob>
        {
            protected override ManagedPeriodicActionFloatWithCallbackJob GetObject => new ManagedPeriodicActionFloatWithCallbackJob();

            public void INTERNAL_RegisterAction(Action<object, float> job, Action<object> endJob, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.EndJob = endJob;
                instance.Caller = caller;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object, float> job, Action<object> endJob, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.EndJob = endJob;
                instance.Caller = caller;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers caller-passing progress jobs without an end callback.
        /// </summary>
        private class ManagedPeriodicActionFloatWorker : BaseWorker<ManagedPeriodicActionFloatWorker, ManagedPeriodicActionFloatJob>
        {
            protected override ManagedPeriodicActionFloatJob GetObject => new ManagedPeriodicActionFloatJob();

            public void INTERNAL_RegisterAction(Action<object, float> job, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object, float> job, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Fires each time accumulated time exceeds Delay and never cancels itself. Resetting to 0
        /// drops the overshoot. Example: Delay 1 with steps of about 0.3 fires at about 1.2, and
        /// then again about 1.2 later rather than every 1.0.
        /// </summary>
        private class ManagedRepeatActionJob : ManagedDelayedActionJob
        {
            public override void MoveNext(float delta)
            {
                currentDelay += delta;
                if (currentDelay > Delay)
                {
                    Job(Caller);
                    currentDelay = 0;
                }
            }
        }
        /// <summary>
        /// Registers caller-passing repeating jobs; Reset in GetJob clears the timer before Delay
        /// is set.
        /// </summary>
        private class ManagedRepeatActionWorker : BaseWorker<ManagedRepeatActionWorker, ManagedRepeatActionJob>
        {
            protected override ManagedRepeatActionJob GetObject => new ManagedRepeatActionJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers caller-passing jobs that receive this worker's delta on every step.
        /// </summary>
        private class ManagedUpdateActionFloatWorker : BaseWorker<ManagedUpdateActionFloatWorker, ManagedUpdateFloatJob>
        {
            protected override ManagedUpdateFloatJob GetObject => new ManagedUpdateFloatJob();

            public void INTERNAL_RegisterAction(Action<object, float> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object, float> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers tween jobs; this worker is invoked with 0, and its jobs pass only the runner.
        /// </summary>
        private class ManagedUpdateActionTweenWorker : BaseWorker<ManagedUpdateActionTweenWorker, ManagedUpdateTweenJob>
        {
            protected override ManagedUpdateTweenJob GetObject => new ManagedUpdateTweenJob();

            public void INTERNAL_RegisterAction(Action<ActionTweenRunner> job, ActionTweenRunner caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<ActionTweenRunner> job, ActionTweenRunner caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers caller-passing jobs that run on every Update pass.
        /// </summary>
        private class ManagedUpdateActionWorker : BaseWorker<ManagedUpdateActionWorker, ManagedUpdateJob>
        {
            protected override ManagedUpdateJob GetObject => new ManagedUpdateJob();

            public void INTERNAL_RegisterAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<object> job, object caller)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Caller = caller;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Calls MoveNext once per step and cancels on the first false result. Current is never
        /// read, so whatever a step yields only ends that frame's work, and the next step comes on
        /// the next pass.
        /// </summary>
        private class ManagedUpdateEnumeratorJob : ManagedEnumeratorJob
        {
            public override void MoveNext(float delta)
            {
                if (!Job.MoveNext())
                {
                    Cancel();
                }
            }
        }
        /// <summary>
        /// Registers enumerator jobs. Start is the only public entry, and it uses the cancelable
        /// form.
        /// </summary>
        private class ManagedUpdateEnumeratorWorker : BaseWorker<ManagedUpdateEnumeratorWorker, ManagedUpdateEnumeratorJob>
        {
            protected override ManagedUpdateEnumeratorJob GetObject => new ManagedUpdateEnumeratorJob();

            public void INTERNAL_RegisterAction(IEnumerator job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(IEnumerator job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        
        /// <summary>
        /// Passes Caller and the worker's delta on each step and never ends itself.
        /// </summary>
        private class ManagedUpdateFloatJob : ManagedActionFloatJob
        {
            public override void MoveNext(float delta)
            {
                Job(Caller, delta);
            }
        }
        /// <summary>
        /// Passes Caller to Job on each step and never ends itself.
        /// </summary>
        private class ManagedUpdateJob : ManagedActionJob
        {
            public override void MoveNext(float delta)
            {
                Job(Caller);
            }
        }
        
        /// <summary>
        /// Passes the runner to Job on each step and never ends itself; the delta is ignored.
        /// </summary>
        private class ManagedUpdateTweenJob : ManagedActionTweenJob
        {
            public override void MoveNext(float delta)
            {
                Job(Caller);
            }
        }
        
        /// <summary>
        /// Parameterless-caller version of the progress job: Job gets currentDelay times 1/delay
        /// while below delay, then 1.
        /// </summary>
        private class PeriodicActionFloatJob : ActionFloatJob
        {
            protected float currentDelay;
            protected float delay;
            protected float normalizationMultiplier;

            /// <summary>
            /// Same reciprocal rule as the caller-passing version: a delay of 0 goes straight to
            /// the final call with 1.
            /// </summary>
            public float Delay
            {
                set
                {
                    delay = value;
                    normalizationMultiplier = 1 / value;
                }
            }

            public override void Reset()
            {
                base.Reset();
                currentDelay = 0;
            }

            /// <summary>
            /// Example: with delay 1 and steps of 0.25, Job receives 0.25, 0.5 and 0.75. On the
            /// fourth step the total reaches 1.0, so Job gets 1 and the job ends.
            /// </summary>
            public override void MoveNext(float delta)
            {
                currentDelay += delta;

                if (currentDelay < delay)
                    Job(normalizationMultiplier * currentDelay);
                else
                {
                    Job(1);
                    Cancel();
                }
            }
        }
        /// <summary>
        /// Adds EndJob, which runs once right after the final Job(1) and before the cancel.
        /// </summary>
        private class PeriodicActionFloatWithCallbackJob : PeriodicActionFloatJob
        {
            public Action EndJob;

            public override void MoveNext(float delta)
            {
                currentDelay += delta;

                if (currentDelay < delay)
                    Job(normalizationMultiplier * currentDelay);
                else
                {
                    Job(1);
                    EndJob();
                    Cancel();
                }
            }
        }
        /// <summary>
        /// Registers progress jobs with an end callback, for either time base depending on which
        /// instance is used.
        /// </summary>
        private class PeriodicActionFloatWithCallbackWorker : BaseWorker<PeriodicActionFloatWithCallbackWorker, PeriodicActionFloatWithCallbackJob>
        {
            protected override PeriodicActionFloatWithCallbackJob GetObject => new PeriodicActionFloatWithCallbackJob();

            public void INTERNAL_RegisterAction(Action<float> job, Action endJob, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.EndJob = endJob;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<float> job, Action endJob, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.EndJob = endJob;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers progress jobs without an end callback.
        /// </summary>
        private class PeriodicActionFloatWorker : BaseWorker<PeriodicActionFloatWorker, PeriodicActionFloatJob>
        {
            protected override PeriodicActionFloatJob GetObject => new PeriodicActionFloatJob();

            public void INTERNAL_RegisterAction(Action<float> job, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<float> job, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Repeats without ending; currentDelay returns to 0 after each firing, so time past Delay
        /// is not carried into the next interval.
        /// </summary>
        private class RepeatActionJob : DelayedActionJob
        {
            public override void MoveNext(float delta)
            {
                currentDelay += delta;
                if (currentDelay > Delay)
                {
                    Job();
                    currentDelay = 0;
                }
            }
        }
        /// <summary>
        /// Registers repeating jobs; scaled and unscaled instances differ only in the delta they
        /// are invoked with.
        /// </summary>
        private class RepeatActionWorker : BaseWorker<RepeatActionWorker, RepeatActionJob>
        {
            protected override RepeatActionJob GetObject => new RepeatActionJob();

            public void INTERNAL_RegisterAction(Action job, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Delay = delay;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job, float delay)
            {
                var instance = GetJob;
                instance.Job = job;
                instance.Delay = delay;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers jobs that receive the worker's delta every Update; the scaled instance gets 0
        /// while Time.timeScale is 0.
        /// </summary>
        private class UpdateActionFloatWorker : BaseWorker<UpdateActionFloatWorker, UpdateFloatJob>
        {
            protected override UpdateFloatJob GetObject => new UpdateFloatJob();

            public void INTERNAL_RegisterAction(Action<float> job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action<float> job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Registers parameterless jobs that run on every Update pass.
        /// </summary>
        private class UpdateActionWorker : BaseWorker<UpdateActionWorker, UpdateJob>
        {
            protected override UpdateJob GetObject => new UpdateJob();

            public void INTERNAL_RegisterAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
            }

            public JobCancellationToken INTERNAL_RegisterCancelableAction(Action job)
            {
                var instance = GetJob;
                instance.Job = job;
                return new JobCancellationToken(instance, instance.Version);
            }
        }
        /// <summary>
        /// Passes the worker's delta straight to Job on each step and never ends itself.
        /// </summary>
        private class UpdateFloatJob : ActionFloatJob
        {
            public override void MoveNext(float delta)
            {
                Job(delta);
            }
        }
        /// <summary>
        /// Calls Job on each step, ignoring the delta, and never ends itself; it serves the Update,
        /// LateUpdate and end-of-frame per-frame workers.
        /// </summary>
        private class UpdateJob : ActionJob
        {
            public override void MoveNext(float delta)
            {
                Job();
            }
        }
    }
}
