/*
 * Runs functions on one long-lived STA worker thread on behalf of other threads, one at a time in
 * queue order. runAsSTA wraps a function in a job, enqueues it, wakes the worker and blocks until
 * the job finishes, then returns its result or rethrows its exception on the caller's thread. The
 * worker loops waiting on a stop event and a data-available event; Close sets the stop event and
 * joins the worker.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace BRATEDOR.Common.UI.Tools.STATools
{
    /// <summary>
    /// Non-generic base so one queue can hold jobs of any result type; FinishedSignal is set once
    /// the job has run.
    /// </summary>
    abstract class STAJob
    {
        public System.Threading.ManualResetEvent FinishedSignal { get; } = new ManualResetEvent(false);

        abstract internal void Run();

        internal System.Exception Exception
        {
            get;
            private protected set;
        }
    }

    class STAJob<TResult> : STAJob
    {
        private readonly System.Func<TResult> _func;
        public STAJob(System.Func<TResult> func) => _func = func;

        internal TResult Result
        {
            get;
            private set;
        }

        internal override void Run()
        {
            try
            {
                Result = _func();
            }
            catch(Exception e)
            {
                Exception = e;
            }
            finally
            {
                // Set in finally so the waiting caller is released whether the function returns or
                // throws.
                FinishedSignal.Set();
            }
        }
    }

    public class STAJobQueue
    {
        private ConcurrentQueue<STAJob> _jobQueue = new ConcurrentQueue<STAJob>();
        private AutoResetEvent _dataAvailable = new AutoResetEvent(false);
        private ManualResetEvent _stoppedEvent = new ManualResetEvent(false);

        private Thread _thread;

        public STAJobQueue()
        {
            _thread = new System.Threading.Thread(run) {Name = "STA-JobQueue"};
            _thread.SetApartmentState(ApartmentState.STA);
            // Clears the stopped state before the worker starts running.
            _stoppedEvent.Reset();
            _thread.Start();
        }

        public T runAsSTA<T>(System.Func<T> func)
        {
            // A zero timeout checks the stop state without blocking.
            if (_stoppedEvent.WaitOne(0))
                throw new System.InvalidOperationException("STA-Job failed - queue is stopped");

            STAJob<T> job = new STAJob<T>(func);
            _jobQueue.Enqueue(job);

            // Wakes the worker and blocks this thread until the job signals completion.
            WaitHandle.SignalAndWait(_dataAvailable, job.FinishedSignal);

            if (job.Exception != null)
                throw job.Exception;

            return job.Result;
        }

        public void Close()
        {
            _stoppedEvent.Set();
            _thread.Join();
            _thread = null;
        }

        ~STAJobQueue()
        {
            _stoppedEvent.Set();
            _thread?.Join();
        }

        private void run()
        {
            // WaitAny reports the lowest signaled index, so a set stop event ends the loop even
            // when data is also pending.
            WaitHandle[] myEvents = new WaitHandle[2] { _stoppedEvent, _dataAvailable };

            while (WaitHandle.WaitAny(myEvents) != 0)
            {
                // All queued jobs are taken per wake-up of the AutoResetEvent.
                while (_jobQueue.TryDequeue(out STAJob job))
                    job.Run();
            }
        }
    }
}
