using UnityEngine.UI;

namespace Assets.Scripts.Models.Buttons
{
    /// <summary>
    /// Settings of a ButtonTimer, which clicks its button when the countdown ends.
    /// </summary>
    public class ButtonTimerModel
    {
        /// <summary>
        /// Seconds before the click.
        /// </summary>
        public float TimerValue { get; set; }

        /// <summary>
        /// A key press stops the countdown.
        /// </summary>
        public bool CancelOnAnyButtonPress { get; set; }

        /// <summary>
        /// Format of the countdown text, {0} receiving the seconds left.
        /// </summary>
        public string CountDownLabel { get; set; }

        /// <summary>
        /// Where the countdown shows; null for the button's own text.
        /// </summary>
        public Text CountDownTarget { get; set; }
    }
}
