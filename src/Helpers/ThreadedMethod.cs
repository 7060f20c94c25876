/*
 * Runs a delegate on its own thread, started in the constructor, with an optional one-shot timer
 * that aborts the thread when it fires. Exceptions thrown by the delegate are logged and kept in
 * Exception instead of escaping. Both the thread body and the timer callback clear the running
 * flag that IsRunning and WaitThreadOver poll. Callers can wait with Join, yield WaitThreadOver in
 * a coroutine, or stop the work with Abort.
 */
using System;
using System.Collections;
using System.Threading;
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers
{
    public class ThreadedMethod
    {
        /// <summary>
        /// Called only by Abort, before the thread is aborted; a timeout does not call it.
        /// </summary>
        public Action OnAbort { get; set; }

        /// <summary>
        /// This flag is written by the worker thread and the timer callback and read from the
        /// caller's thread.
        /// </summary>
        private bool _isThreadRunning;
        private readonly Thread _thread;
        private Timer _timer;
        /// <summary>
        /// Stays null after a normal run; otherwise holds the exception from the delegate, or the
        /// one from creating or starting the thread.
        /// </summary>
        public Exception Exception { get; private set; }

        public bool IsAbortExceptionsMessagesHidden { get; set; }

        /// <summary>
        /// Set only by the timer callback, which runs on a thread-pool thread.
        /// </summary>
        public bool HasTimedOut { get; private set; }
        private void TimeOut(object state)
        {
            try
            {
                _thread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
                // .NET has no thread abort: a thread still running is left to end on its own.
            }
            HasTimedOut = true;
            _isThreadRunning = false;
        }


        public ThreadedMethod(Action methodToThread, TimeSpan? timeout = null)
        {
            // The Infinite period makes the timer fire once; for example, a 5-second timeout
            // becomes a 5000 ms due time.
            if (timeout.HasValue)
                _timer = new Timer(TimeOut, null, (int)timeout.Value.TotalMilliseconds, Timeout.Infinite);
            _thread = null;
            try
            {
                _isThreadRunning = true;
                _thread = new Thread(
                () =>
                {
                    try
                    {
                        // A null delegate is allowed; the thread then just disposes the timer and
                        // clears the flag.
                        if (methodToThread != null)
                            methodToThread();
                    }
                    catch (ThreadAbortException ex)
                    {
                        // Abort exceptions are logged unless hidden; all other exceptions are
                        // always logged.
                        if (!IsAbortExceptionsMessagesHidden)
                            Debug.LogException(ex, null);
                        Exception = ex;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex, null);
                        Exception = ex;
                    }
                    // Also reached after an abort has been caught, so the running flag clears
                    // either way, and a timeout not yet due no longer fires.
                    _timer?.Dispose();
                    _isThreadRunning = false;
                });
                _thread.Start();
            }
            catch (Exception ex)
            {
                // This catches failures in creating or starting the thread, not exceptions from
                // the delegate, which are caught inside the thread body.
                Debug.LogError("Error Executing thread, message:" + ex);
                if (_thread != null && _thread.IsAlive)
                    _thread.Abort();
                _isThreadRunning = false;
                Exception = ex;
            }
        }

        /// <summary>
        /// Returns true if the thread ended within the given time and false if it is still running.
        /// </summary>
        public bool Join(TimeSpan timeout)
        {
            return _thread.Join(timeout);

        }

        /// <summary>
        /// Yields once per frame until the running flag clears, so a coroutine can wait without
        /// blocking the main thread.
        /// </summary>
        public IEnumerator WaitThreadOver()
        {
            while (_isThreadRunning)
                yield return null;
        }

        public bool IsRunning()
        {
            return _isThreadRunning;
        }

        /// <summary>
        /// Any exception from OnAbort or from aborting the thread is swallowed; if OnAbort throws,
        /// the thread is not aborted.
        /// </summary>
        public void Abort()
        {
            try
            {
                if (OnAbort != null) 
                    OnAbort();
                _thread.Abort();
            }
            catch
            {
                //ignored
            }
        }

    }
}
