/*
 * Shortens a Text's string to at most _maxSizeInChars by cutting out a stretch and putting " ... "
 * in its place, at the start, middle, end or a custom index. Init records the current text as the
 * source, and Refresh always rebuilds from that source, so it can run again without shortening
 * twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class StringBuffer : MonoBehaviour
    {
        [SerializeField] private Text _targetText;
        [SerializeField] private int _maxSizeInChars = 20;
        [SerializeField] private int _customIndex = 0;
        [SerializeField] private CutMode _cutMode = CutMode.Middle;
        private string _initialValue;
        private string _separatorText = " ... ";

        void Start()
        {
            Init();
        }

        public void Init()
        {
            if (_targetText != null)
            {
                _initialValue = _targetText.text;
            }
            Refresh();
        }

        public void Refresh()
        {
            // Text that is empty, already short enough, or no longer than the separator is left
            // untouched.
            if (string.IsNullOrEmpty(_initialValue))
            {
                return;
            }
            if (_initialValue.Length <= _maxSizeInChars)
            {
                return;
            }
            if (_separatorText.Length >= _initialValue.Length)
            {
                return;
            }
            switch (_cutMode)
            {
                case CutMode.Begin:
                    InsertSeparatorInText(0);
                    break;
                case CutMode.Middle:
                    int _centralIndex = _initialValue.Length / 2;
                    // Example: 30 characters with a max of 20 and a separator of 5 gives 15 to
                    // remove, starting at 15 - 7 = 8, which leaves 8 + 5 + 7 = 20 characters.
                    InsertSeparatorInText(_centralIndex - (CharsToRemove() / 2));
                    break;
                case CutMode.End:
                    InsertSeparatorInText(_maxSizeInChars - _separatorText.Length);
                    break;
                case CutMode.Custom:
                    // _customIndex must be at least the separator length and must leave
                    // CharsToRemove characters after the computed position, or Remove throws.
                    InsertSeparatorInText(_customIndex - _separatorText.Length);
                    break;
                default:
                    break;
            }
        }

        private int CharsToRemove()
        {
            return (_initialValue.Length + _separatorText.Length - _maxSizeInChars);
        }

        private void InsertSeparatorInText(int separatorPos)
        {
            string partialString = _initialValue.Remove(separatorPos, CharsToRemove());
            // Trim drops the separator's outer space when it lands at either end, so Begin and End
            // results come out one character shorter.
            _targetText.text = partialString.Insert(separatorPos, _separatorText).Trim();
        }
    }
}
