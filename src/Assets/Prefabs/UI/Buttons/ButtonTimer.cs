/*
 * Counts down a number of seconds, showing the remaining whole seconds in a Text label, then
 * clicks the attached Button by invoking its onClick. Init must run before Start, which otherwise
 * throws; Init copies the timer length, cancel flag, format string and label from a
 * ButtonTimerModel. Each Update recomputes the remaining time from the start time recorded in
 * Start, and a key press can cancel the countdown.
 */
using Assets.Scripts.Models.Buttons;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Prefabs.UI.Buttons
{
    [RequireComponent(typeof(Button))]
    public class ButtonTimer : MonoBehaviour
    {
        /// <summary>
        /// Label sur lequel le temps sera affiché
        /// </summary>
        public Text CountDownText;

        /// <summary>
        /// Temps avant l'execution du code du bouton
        /// </summary>
        public float Timer = 0;

        /// <summary>
        /// Si true, le timer est annulé si une touche de clavier est touchée
        /// </summary>
        public bool CancelOnAnyPress = true;

        private float _startTime;
        private float _curr;
        private Button _targetButton;
        private string _initialText;
        private string _countdownText;
        private bool _isInit;

        void Start()
        {
            if (!_isInit)
            {
                throw new Exception("NOT INITED ERROR");
            }
            _startTime = Time.time;
            _curr = Timer;
            _targetButton = GetComponent<Button>();

            // Without a label from Init, the first child Text is used and its current text is kept
            // so it can be restored when the countdown ends. A label passed by Init leaves
            // _initialText null, so that label is hidden at the end instead.
            if (CountDownText == null)
            {
                CountDownText = _targetButton.GetComponentInChildren<Text>();
                _initialText = CountDownText.text;
            }
        }

        public void Init(ButtonTimerModel buttonTimerModel)
        {
            Timer = buttonTimerModel.TimerValue;
            CancelOnAnyPress = buttonTimerModel.CancelOnAnyButtonPress;
            _countdownText = buttonTimerModel.CountDownLabel;
            CountDownText = buttonTimerModel.CountDownTarget;
            _isInit = true;
        }

        void Update()
        {
            // Once the count is at or below zero, finished or cancelled, nothing runs again, so
            // the click fires at most once. A Timer of zero or less never clicks.
            if (_curr <= 0)
                return;

            // The count is recomputed from the start time rather than decremented: Timer 5 with
            // 2.3 s elapsed gives 2.7, shown as "3".
            _curr = Timer - (Time.time - _startTime);
            UpdateTimer();

            if (_curr <= 0)
                TimerEnd();
            if (CancelOnAnyPress && Input.anyKeyDown)
            {
                CancelTimer();
            }
        }

        private void CancelTimer()
        {
            this._curr = 0;
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (CountDownText != null)
            {
                if (_curr > 0)
                {
                    CountDownText.text = string.Format(_countdownText, _curr.ToString("0"));
                    CountDownText.gameObject.SetActive(true);
                }
                else
                {
                    if (string.IsNullOrEmpty(_initialText))
                    {
                        CountDownText.gameObject.SetActive(false);
                    }
                    else
                    {
                        CountDownText.text = _initialText;
                    }
                }
            }
        }

        private void TimerEnd()
        {
            if (_targetButton.onClick != null)
            {
                _targetButton.onClick.Invoke();
            }
        }

        public float TimerState { get { return _curr; } }

    }
}
