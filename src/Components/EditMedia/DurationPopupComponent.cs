using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// Popup editing a duration as hours and minutes; it reports the total in seconds through
    /// OnSave.
    /// </summary>
    public class DurationPopupComponent : MonoBehaviour
    {
        [SerializeField] private InputField _durationHour;
        [SerializeField] private InputField _durationMinute;
        [SerializeField] private Button _saveButton;
        [SerializeField] private GameObject _outlinedInputTimer;
        [SerializeField] private Text _numbersHint;
        [SerializeField] private NumbersFocusSelectable _numbersFocusSelectable;

        private string _duration;
        private bool _isDisposed;

        /// <summary>
        /// Event triggered when the duration is saved.
        /// </summary>
        public event Action<int> OnSave;

        // Use this for initialization
        void Start()
        {
            _durationMinute.interactable = true;
            _durationHour.interactable = true;
            _outlinedInputTimer.SetActive(false);
            _numbersHint.gameObject.SetActive(false);
            _numbersFocusSelectable.gameObject.SetActive(false);
            // Clears focus so no field captures remote input when the popup opens.
            EventSystem.current.SetSelectedGameObject(null);

            // Setting text inside these handlers raises onValueChanged again. The loop stops once
            // the corrected text no longer changes.
            _durationMinute.onValueChanged.AddListener((a) => {
                SetDuration();
                CorrectInputFields();
            });


            _durationHour.onValueChanged.AddListener((a) => {
                SetDuration();
                CorrectInputFields();
            });
        }

        public void InitDuration(int durationInSeconds)
        {
            var timeSpan = TimeSpan.FromSeconds(durationInSeconds);
            // Days are folded into hours, e.g. 93784 s gives "26" hours and "03" minutes. Seconds
            // are dropped.
            _durationHour.text = (timeSpan.Hours + (timeSpan.Days * 24)).ToString();
            _durationMinute.text = string.Format("{0:D2}", timeSpan.Minutes);
        }

        public void Save()
        {
            if (!int.TryParse(_durationHour.text, out int hours))
            {
                hours = 0;
            }

            if (!int.TryParse(_durationMinute.text, out int minutes))
            {
                minutes = 0;
            }

            // Non-numeric input counts as 0 and minutes are capped at 59, e.g. "2" and "75" give
            // 7140.
            int durationInSecond = hours * 60 * 60 + Math.Min(minutes, 59) * 60;
            OnSave?.Invoke(durationInSecond);
        }

        public bool VerifyInput(string input)
        {
            return int.TryParse(input, out int result);
        }

        /// <summary>
        /// Method used to store the int value from the 2 input fields in a _duration string
        /// </summary>
        private void SetDuration()
        {
            int.TryParse(_durationMinute.text, out int minutes);
            int.TryParse(_durationHour.text, out int hours);
            // Hours and two-digit minutes are joined into one string, e.g. 1 h 7 min gives "107".
            // Failed parses count as 0.
            _duration = hours.ToString("0") + Math.Min(minutes, 59).ToString("00");
        }

        /// <summary>
        /// Method used to correct the input fields if the user press the 00 key : 
        /// - Trim the input field to only 2 characters
        /// - Use the _duration string which contains the right value to update the 2 input fields
        /// </summary>
        private void CorrectInputFields()
        {
            // The last two characters are the minutes and the rest are the hours, so "107" splits
            // into "1" and "07".
            _durationMinute.text = _duration.Substring(_duration.Length - 2);
            _durationHour.text = _duration.Substring(0, _duration.Length - 2);
        }

        private void OnDestroy()
        {
           _isDisposed = true;
        }

        public System.Collections.IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}
