/*
 * An answer button that shows an answer text and a one-based number and stores a zero-based answer
 * value. On click it raises OnReponse with that value so a listener can react to the chosen
 * answer. SetResponseValue also restores the image colour captured in Start, which undoes any tint
 * applied through GetImage.
 */
using Assets.Scripts.Helpers;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Game
{
    public class BlindTestAnswerButtonComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Text _index;

        private int _responseValue;

        private Color _defaultColor;

        public event Action<int> OnReponse;
        // Use this for initialization
        void Start()
        {
            // The colour is captured once here so that every later SetResponseValue call can reset
            // the image to it.
            this._defaultColor = this._image.color;
        }

        public void SetResponseValue(int value)
        {
            this._image.color = this._defaultColor;

            _responseValue = value;
            // The number is shown one-based, so a value of 0 displays "1" and a value of 3
            // displays "4".
            _index.text = (value + 1).ToString();
        }

        public void SetText(string message)
        {
            _text.text = message;
        }

        public void ClickResponse()
        {
            if (OnReponse != null)
                OnReponse(this._responseValue);
        }

        #region Bonus

        public string GetText()
        {
            return _text.text;
        }

        public int GetResponseValue()
        {
            return _responseValue;
        }

        public Image GetImage()
        {
            return _image;
        }
        #endregion
    }
}
