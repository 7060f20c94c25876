using UnityEngine.Events;

namespace Assets.Scripts.Models.Popups
{
    /// <summary>
    /// One answer of a SimpleFlexibleQuestionPopupComponent: its text (a translation key), what it
    /// does, and whether it has the focus when the popup opens.
    /// </summary>
    public class SimpleFlexibleQuestionButtonModel
    {
        public string AnswerValue { get; set; }

        /// <summary>
        /// May be null: the button then only closes the popup.
        /// </summary>
        public UnityAction OnSelected { get; set; }

        public bool DefaultSelected { get; set; }
    }
}
