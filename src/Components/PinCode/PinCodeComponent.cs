/*
 * Collects a four-digit code from numeric key events and shows progress with one indicator per
 * digit. Init must run first: it builds the indicators, stores the completion callback and the
 * parent view, and enables input. Each digit key fills the next position, lights its indicator and
 * makes this panel the parent view's active element. When the last position is filled, the
 * callback receives the code as a string. PinReset empties the code so entry can start over, and
 * UpdateOnComplete swaps the callback without touching the entered digits.
 */
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Business;

namespace Assets.Scripts.Components.PinCode
{
    public class PinCodeComponent : Selectable
    {
        public GameObject PinDisplayerPrefab;
        public GameObject PinContainer;
        private UnityAction<string> _onCodeComplete;
        private int _currentPinIndex;
        private PinDisplayerComponent[] _pins;
        [SerializeField]
        private Sprite _onActivePinSprite;
        [SerializeField]
        private Sprite _onInactivePinSprite;
        private bool _isInit = false;
        public char[] _currentCode;

        private ViewComponent _parentView;
        private int _pinLenght = 4;

        protected override void Start()
        {

            base.Start();

            // The handler sits on a static event, so OnDestroy removes it again. Presses that
            // arrive before Init are dropped by the _isInit check.
            InputsController.OnNumKeyPressed += OnNumKey;
        }

        protected override void OnDestroy()
        {
            InputsController.OnNumKeyPressed -= OnNumKey;
            base.OnDestroy();
        }

        private void OnNumKey(InputEnum obj)
        {
            if (!_isInit)
            {
                return;
            }

            // A space means "no digit": keys outside key_0 to key_9 keep it and are ignored below.
            char digit = ' ';
            switch (obj)
            {
                case InputEnum.key_1:
                    digit = '1';
                    break;
                case InputEnum.key_2:
                    digit = '2';
                    break;
                case InputEnum.key_3:
                    digit = '3';
                    break;
                case InputEnum.key_4:
                    digit = '4';
                    break;
                case InputEnum.key_5:
                    digit = '5';
                    break;
                case InputEnum.key_6:
                    digit = '6';
                    break;
                case InputEnum.key_7:
                    digit = '7';
                    break;
                case InputEnum.key_8:
                    digit = '8';
                    break;
                case InputEnum.key_9:
                    digit = '9';
                    break;
                case InputEnum.key_0:
                    digit = '0';
                    break;
            }
            if (digit == ' ')
            {
                return;
            }

            ReactToPinPress(digit);
        }

        

        /// <summary>
        /// Creates one indicator per code position under PinContainer, all shown inactive. Only
        /// after that does it set _isInit, so key presses start counting from position 0.
        /// </summary>
        public void Init(ViewComponent parentView, UnityAction<string> OnCodeComplete)
        {
            _onCodeComplete = OnCodeComplete;
            _parentView = parentView;
            _currentPinIndex = 0;
            _currentCode = new char[_pinLenght];

            _pins = new PinDisplayerComponent[_pinLenght];
            RectTransform theRectTransform = GetComponent<RectTransform>();
            for (int i = 0; i < _pinLenght; i++)
            {
                _pins[i] = GUIHelper.Instanciate<PinDisplayerComponent>(PinDisplayerPrefab, PinContainer);
                _pins[i].GetComponent<GridElement>().Parent = theRectTransform;
                _pins[i].Init(_onActivePinSprite, _onInactivePinSprite);
                _pins[i].SetState(false);
            }
            _isInit = true;
        }

        public void UpdateOnComplete(UnityAction<string> onCodeComplete)
        {
            _onCodeComplete = onCodeComplete;
        }

        private void ReactToPinPress(char pin)
        {
            // Every digit also makes this panel the active element of the parent view for
            // navigation.
            NavigationController.Instance.SetCurentlyActive(_parentView, gameObject);
            _currentCode[_currentPinIndex] = pin;
            _pins[_currentPinIndex].SetState(true);
            _currentPinIndex++;

            // After the fourth digit, e.g. presses 1, 2, 3, 4, the callback gets "1234". The index
            // stays at 4 until PinReset sets it back to 0.
            if (_currentPinIndex >= _pinLenght)
            {
                CheckCodeOk();
            }
        }

        private void CheckCodeOk()
        {
            string code = new string(_currentCode);
            if (_onCodeComplete != null)
            {
                _onCodeComplete(code);
            }
        }

        /// <summary>
        /// Clears every indicator and stored digit, so the next press fills position 0 again.
        /// </summary>
        public void PinReset()
        {
            for (int i = 0; i < _pinLenght; i++)
            {
                _pins[i].SetState(false);
                _currentCode[i] = ' ';
            }
            _currentPinIndex = 0;
        }
    }
}
