/*
 * Runs an enumerator as a coroutine on a given MonoBehaviour and records when it ends, either by
 * finishing or through Stop. WaitFor starts a second coroutine on the same behaviour that checks
 * that flag once per frame, so callers can yield on it.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Framework
{
    public class StoppableCoroutine
    {
        private bool _isTerminated;
        private Coroutine _coroutine;
        private MonoBehaviour _monobehaviour;

        public StoppableCoroutine(MonoBehaviour monoBehaviour, IEnumerator enumerator)
        {
            _coroutine = monoBehaviour.StartCoroutine(Wrapper(enumerator));
            _monobehaviour = monoBehaviour;
        }

        public Coroutine WaitFor()
        {
            return _monobehaviour.StartCoroutine(Wait());
        }

        public void Stop()
        {
            // Set before stopping because a stopped wrapper never reaches its own flag assignment.
            // Waiters are then released on their next frame.
            _isTerminated = true;

            if (_coroutine != null)
            {
                _monobehaviour.StopCoroutine(_coroutine);
            }
        }

        IEnumerator Wrapper(IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }

            _isTerminated = true;
        }

        IEnumerator Wait()
        {
            while (!_isTerminated)
                yield return null;
        }
    }
}
