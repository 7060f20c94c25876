/*
 * Watches input each frame for the button sequence in keycodes and invokes onKc once the whole
 * sequence is entered in time. Update moves an index forward on each press of the expected button.
 * A wrong press or a timeout resets it: no more than 4 seconds may pass between presses, and no
 * more than 20 seconds from the first press. Each static getter builds a new five-input array
 * starting with Up. Start subscribes to the numeric-key event, and OnDestroy unsubscribes.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Helpers
{
    public class KceeHelper : MonoBehaviour
    {
        public UnityEvent onKc;
        const float _timeKey = 4;
        const float _timeCode = 20;
        /// <summary>
        /// Each entry's ToString() is used as a Unity input button name, so the InputEnum names
        /// must match buttons defined in the input settings; an empty array makes keycodes[_index]
        /// throw on the first key press.
        /// </summary>
        public InputEnum[] keycodes;
        private int _index = 0;
        private float _timeSinceStartCode;
        private float _timeSinceLastKey;

#region Accesor

        private void Start()
        {
            InputsController.OnNumKeyPressed += OnKey;
        }

        private void OnDestroy()
        {
            InputsController.OnNumKeyPressed -= OnKey;
        }

        private void OnKey(InputEnum obj)
        {
        }
#endregion

#region Monobehaviours

        // Update is called once per frame
        void Update()
        {
            // Both timers grow every frame, even without input, so a pause longer than either
            // limit is caught on the next press.
            _timeSinceLastKey += Time.deltaTime;
            _timeSinceStartCode += Time.deltaTime;

            // Frames with no key down keep the current progress.
            if (!Input.anyKeyDown)
            {
                return;
            }

            // A wrong button, or a press after a timeout, resets to 0, and the same press is then
            // tested as the first element; with Up, 3, 3, 8, 1, pressing Up at step three restarts
            // the sequence at step two.
            if (!Input.GetButtonDown(keycodes[_index].ToString()) || IsTimeOver())
            {
                _index = 0;
            }

            if (Input.GetButtonDown(keycodes[_index].ToString()))
            {
                if (_index == 0)
                {
                    // The 20-second window starts at the first matching press.
                    _timeSinceStartCode = 0;
                }

                _timeSinceLastKey = 0;
                _index++;

                // Reaching the length means the last element has just matched; the index goes back
                // to 0 so the sequence can be entered again.
                if (_index >= keycodes.Length)
                {
                    if (onKc != null)
                    {
                        onKc.Invoke();
                    }

                    _index = 0;
                }
            }
        }
#endregion

#region Helpers to know when to call the method.

        /// <summary>
        /// For example, a 4-second gap between presses, or 20 seconds since the first press, counts
        /// as over, since both tests use &gt;=.
        /// </summary>
        bool IsTimeOver()
        {
            return _timeSinceStartCode >= _timeCode || _timeSinceLastKey >= _timeKey;
        }

        public static InputEnum[] GetReadOnlyCode()
        {
            return new[]
            {
                InputEnum.Up,
                InputEnum.key_3,
                InputEnum.key_3,
                InputEnum.key_8,
                InputEnum.key_1
            };
        }

        public static InputEnum[] GetIntegratorCode()
        {
            return new[]
            {
                InputEnum.Up,
                InputEnum.key_6,
                InputEnum.key_2,
                InputEnum.key_1,
                InputEnum.key_9
            };
        }

        public static InputEnum[] GetStandardCode()
        {
            return new[]
            {
                InputEnum.Up,
                InputEnum.key_1,
                InputEnum.key_0,
                InputEnum.key_6,
                InputEnum.key_5
            };
        }
#endregion
    }
}
