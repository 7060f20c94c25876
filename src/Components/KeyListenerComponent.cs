/*
 * Groups typed keys into timed sequences. Update adds frame time to a timer while a sequence is
 * running, passes each non-blank typed string to InputTriggered, and ends the sequence once the
 * timer passes the timeout. InputTriggered asks OnVerifyAuthorizedInput whether the input counts,
 * then raises the start or update event and resets the timer. Without a verifier, no input is
 * accepted.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class KeyListenerComponent : MonoBehaviour
    {
        public event System.Action<string> OnSequenceStarted;
        public event System.Action<string> OnSequenceUpdated;
        public event System.Action OnSequenceTerminated;
        public event System.Func<string, bool> OnVerifyAuthorizedInput;


        [SerializeField]
        private float _overtime= 2;

        private bool _started;
        private float _timer;

        private void Start()
        {
            _started = false;
            _timer = 0;
        }


        private void Update()
        {
            if (_started)
            {
                _timer += Time.deltaTime;
            }

            // Keys that produce no text, such as arrow keys, leave inputString blank and are
            // ignored.
            if (Input.anyKeyDown)
            {
                if (!string.IsNullOrWhiteSpace(Input.inputString))
                {
                    InputTriggered();
                }
            }

            // Example: with a timeout of 2, an accepted key at 0 s and another at 1.5 s, the
            // sequence ends at about 3.5 s.
            if (_timer > _overtime)
            {
                if (OnSequenceTerminated != null)
                {
                    OnSequenceTerminated();
                }
                _started = false;
                _timer = 0;
            }
        }

        private void InputTriggered(string input = null)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                // With no argument, the text typed this frame is used, and it may hold several
                // characters.
                input = Input.inputString;
            }
            if (OnVerifyAuthorizedInput != null)
            {
                // With several subscribers on this Func event, only the last one's return value
                // decides.
                if (OnVerifyAuthorizedInput(input))
                {
                    if (!_started)
                    {
                        if (OnSequenceStarted != null)
                        {
                            OnSequenceStarted(input);
                        }
                        _started = true;
                    }
                    else if (_timer < _overtime)
                    {
                        if (OnSequenceUpdated != null)
                        {
                            OnSequenceUpdated(input);
                        }
                    }
                    // Every accepted input restarts the idle timeout.
                    _timer = 0;
                }
            }
        }

        /// <summary>
        /// Ends the sequence at once and raises the terminated event; ResetTimer does the same
        /// reset without the event.
        /// </summary>
        public void ForceCompleted()
        {
            if (OnSequenceTerminated != null)
            {
                OnSequenceTerminated();
            }
            _timer = 0;
            _started = false;
        }

        public float GetNormalizedTimer()
        {
            // Example: 1 s into a 2 s timeout returns 0.5.
            return _timer / _overtime;
        }

        public void ResetTimer()
        {
            _timer = 0;
            _started = false;
        }
    }
}
