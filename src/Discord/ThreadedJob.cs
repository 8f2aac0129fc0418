using System.Threading;

namespace Discord
{
    /// <summary>
    /// Runs ThreadFunction on a worker thread. Update, called from the main thread each frame,
    /// calls OnFinished there once the work is done and then reports the job as finished. An
    /// aborted job is dropped: its thread runs out, and OnFinished is never called.
    /// </summary>
    public class ThreadedJob
    {
        private volatile bool isDone;
        private volatile bool isAborted;
        private Thread thread;

        public void Start()
        {
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Abort()
        {
            isAborted = true;
        }

        /// <summary>True once the job is over: finished (OnFinished has run) or aborted.</summary>
        public bool Update()
        {
            if (isAborted)
            {
                return true;
            }
            if (isDone)
            {
                OnFinished();
                return true;
            }
            return false;
        }

        protected virtual void ThreadFunction()
        {
        }

        protected virtual void OnFinished()
        {
        }

        private void Run()
        {
            ThreadFunction();
            isDone = true;
        }
    }
}
