/*
 * Runs a hash computation on Unity's main loop for a caller that blocks until the result is ready.
 * ComputeHash stores the path, raises a flag and waits on an AutoResetEvent. Update sees the flag
 * and starts a coroutine around RvolutionBusiness.GetHash, which writes Result and then signals
 * the event.
 */
using Assets.Scripts.Business;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class GetHashComponent : MonoBehaviour
    {
        private string _pathToCompute;
        public string Result;

        /// <summary>
        /// Created on first access and starts unsignalled, so WaitOne blocks until Set is called.
        /// </summary>
        private AutoResetEvent _autoResetEvent;
        public AutoResetEvent AutoResetEvent
        {
            get
            {
                if (_autoResetEvent == null)
                {
                    _autoResetEvent = new AutoResetEvent(false);
                }
                return _autoResetEvent;
            }
        }

        private bool _hasToCompute;

        private void Start()
        {
            Result = null;
            _pathToCompute = null;
        }

        private void Update()
        {
            if (_hasToCompute)
            {
                // The flag is cleared before the coroutine starts, so one request starts one
                // coroutine.
                _hasToCompute = false;
                StartCoroutine(ComputeCall());
            }
        }

        public void ComputeHash(string path)
        {
            _pathToCompute = path;
            Result = null;
            _hasToCompute = true;
            // Blocks until the coroutine finishes; Update runs on Unity's main thread, so the
            // caller has to be on a different thread or this never returns.
            AutoResetEvent.WaitOne();
        }

        private IEnumerator ComputeCall()
        {
            try
            {
                yield return RvolutionBusiness.Instance.GetHash(_pathToCompute, s => Result = s);
            }
            finally
            {
                // The finally block signals the waiting caller even when the coroutine ends early
                // or is stopped; Result stays null if the callback never ran.
                _pathToCompute = null;
                AutoResetEvent.Set();
            }
        }
    }
}
