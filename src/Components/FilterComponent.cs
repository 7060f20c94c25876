/*
 * Connects the seen, unseen, ongoing and custom-video filter toggles to RvolutionController and
 * shows or hides their panel. Each value-changed handler passes a filter key, taken from the name
 * of a SeenState or ItemType value, to OnFilterChanged along with the toggle's current state. The
 * Tick methods flip a toggle from code, and isActive reports whether the panel is visible.
 */
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components {
    public class FilterComponent : MonoBehaviour {
        public Toggle SeenToggle;
        public Toggle UnseenToggle;
        public Toggle OngoingToggle;
        public Toggle CustomVideoToggle;
        public GameObject TogglePanel;
        /// <summary>
        /// Flips the panel's visibility on each call, so one button both opens and closes it.
        /// </summary>
        public void ShowTogglesPanel() {
            TogglePanel.SetActive(!TogglePanel.activeSelf);
        }
        public void SeenValueChanged() {
            // When no controller instance exists, the change is dropped.
            if (RvolutionController.Instance != null) {
                RvolutionController.Instance.OnFilterChanged(SeenState.Seen.ToString(), SeenToggle.isOn);
            }
        }
        public void UnseenValueChanged() {
            if (RvolutionController.Instance != null) {
                RvolutionController.Instance.OnFilterChanged(SeenState.NotSeen.ToString(), UnseenToggle.isOn);
            }
        }
        public void OngoingValueChanged() {
            if (RvolutionController.Instance != null) {
                RvolutionController.Instance.OnFilterChanged(SeenState.Ongoing.ToString(), OngoingToggle.isOn);
            }
        }
        public void CustomVideoValueChanged() {
            if (RvolutionController.Instance != null) {
                // Custom videos are filtered by item type rather than seen state, so the key comes
                // from ItemType.
                RvolutionController.Instance.OnFilterChanged(ItemType.Video.ToString(), CustomVideoToggle.isOn);
            }
        }
        public void TickSeen() {
            // Only flips the toggle; whether a value-changed handler then runs depends on what is
            // bound to the toggle's event.
            SeenToggle.isOn = !SeenToggle.isOn;
        }
        public void TickUnseen() {
            UnseenToggle.isOn = !UnseenToggle.isOn;
        }
        public void TickOngoing() {
            OngoingToggle.isOn = !OngoingToggle.isOn;
        }
        public void TickCustomVideo() {
            CustomVideoToggle.isOn = !CustomVideoToggle.isOn;
        }
        public bool isActive() {
            return TogglePanel.activeSelf;
        }
        void Update() {
        }
    }
}
