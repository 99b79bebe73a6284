using UnityEngine;

namespace ActionManagment
{
    /// <summary>
    /// A pooled ActionManager job. Version goes up on every reuse and on cancel, so tokens from an
    /// earlier use stop controlling it.
    /// </summary>
    public class BaseJob
    {
        public bool Active;
        public int Version;
        /// <summary>
        /// The frame the job was scheduled in; it first runs in the next frame.
        /// </summary>
        public int Frame;
        public IJobFinish worker;

        public virtual void Reset()
        {
            Version++;
            Active = true;
            Frame = Time.frameCount;
        }

        /// <summary>
        /// One tick; delta is the worker's (scaled or unscaled) frame time, or 0 where unused.
        /// </summary>
        public virtual void MoveNext(float delta)
        {
        }

        public void Cancel()
        {
            Version++;
            Active = false;
            // The worker compacts its list after the current pass.
            worker.OnJobFinish();
        }
    }

    /// <summary>
    /// Handle to one use of a pooled job: it acts only while the job's version still matches.
    /// </summary>
    public struct JobCancellationToken
    {
        private BaseJob runningJob;
        private int cancellationVersion;

        public JobCancellationToken(BaseJob job, int version)
        {
            runningJob = job;
            cancellationVersion = version;
        }

        public bool IsRunning
        {
            get { return runningJob != null && runningJob.Active && cancellationVersion == runningJob.Version; }
        }

        public void Cancel()
        {
            if (IsRunning)
            {
                runningJob.Cancel();
            }
            runningJob = null;
        }
    }
}
