// Stands in for the Unity engine (UnityEngine.dll): MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base class of the scripts. The loop calls their messages (Awake, OnEnable, Start, Update, ...) by
    /// reflection, private ones too.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [EngineState] internal bool _awakeCalled;
        [EngineState] internal bool _onEnableCalled;
        [EngineState] internal bool _startCalled;

        internal void Activate()
        {
            if (_destroyed)
            {
                return;
            }
            if (!_awakeCalled)
            {
                _awakeCalled = true;
                EngineLoop.SendMessage(this, "Awake");
            }
            if (_enabled && !_onEnableCalled && !_destroyed && _gameObject.activeInHierarchy)
            {
                _onEnableCalled = true;
                EngineLoop.SendMessage(this, "OnEnable");
            }
        }

        internal void Deactivate(bool stopCoroutines)
        {
            if (_onEnableCalled)
            {
                _onEnableCalled = false;
                EngineLoop.SendMessage(this, "OnDisable");
            }
            if (stopCoroutines)
            {
                EngineLoop.StopCoroutines(this, null);
            }
        }

        internal override void OnEnabledChanged()
        {
            if (_enabled)
            {
                if (_awakeCalled && _gameObject != null && _gameObject.activeInHierarchy)
                {
                    Activate();
                }
            }
            else
            {
                Deactivate(false);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (_gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                EngineLoop.StopCoroutines(this, routine);
            }
        }

        /// <summary>
        /// Stops the coroutine whichever behaviour started it, since Owner is not checked; in Unity
        /// a coroutine is stopped only through the behaviour that started it.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvoke(this, methodName);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
            {
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
            }
            EngineLoop.AddInvoke(this, methodName, time, repeatRate == 0f ? -1f : repeatRate);
        }
    }

    /// <summary>Base of the values a coroutine yields to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object WaitingOn;
        internal float ResumeAt;
        internal int LastStepFrame = -1;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            Stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            Stack.Clear();
        }
    }

    /// <summary>Waits the given scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>Resumes the coroutine at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A wait the coroutine keeps yielding on while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>Waits the given real time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_waitUntil < 0f)
                {
                    _waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < _waitUntil)
                {
                    return true;
                }
                _waitUntil = -1f;
                return false;
            }
        }
    }

    /// <summary>Waits until the predicate is true.</summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    /// <summary>An operation that completes later; a coroutine yielding it resumes once it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>Marks the operation done.</summary>
        internal void Complete()
        {
            _isDone = true;
        }
    }
}
