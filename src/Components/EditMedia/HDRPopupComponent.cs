/*
 * Shows four HDR format toggles, fills them from a comma-joined format string and reports the
 * chosen formats back as a string. Init reads the string into the toggles, and Cancel passes the
 * toggle state to OnSave listeners and then destroys the popup. The destruction sets the flag that
 * ends the WaitForClose coroutine, so a caller can wait for the popup to close.
 */
using Assets.Scripts.Components.ButtonAppearanceManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Components.EditMedia
{
    public class HDRPopupComponent : MonoBehaviour
    {
        [SerializeField]
        private OutlinedButtonToggleComponent _hlgToggleComponent;
        [SerializeField]
        private OutlinedButtonToggleComponent _hdr10ToggleComponent;
        [SerializeField]
        private OutlinedButtonToggleComponent _hdr10PlusToggleComponent;
        [SerializeField]
        private OutlinedButtonToggleComponent _dolbyVisionToggleComponent;

        private bool _isDisposed = false;
        public event Action<string> OnSave;
        /// <summary>
        /// A null value leaves every toggle unchanged. The longer names are checked and cut out
        /// first so that "HDR10+" does not also turn on HDR10. For example, "HDR10+, Dolby Vision"
        /// is cut down to ", ", so only HDR10+ and Dolby Vision turn on.
        /// </summary>
        public void Init(string hdrValue)
        {
            if (hdrValue == null)
            {
                return;
            }
            if (hdrValue.Contains("Dolby Vision"))
            {
                hdrValue = hdrValue.Replace("Dolby Vision", "");
                _dolbyVisionToggleComponent.SetValue(true);
            }
            if (hdrValue.Contains("HDR10+"))
            {
                hdrValue = hdrValue.Replace("HDR10+", "");
                _hdr10PlusToggleComponent.SetValue(true);
            }
            if (hdrValue.Contains("HDR10"))
            {
                hdrValue = hdrValue.Replace("HDR10", "");
                _hdr10ToggleComponent.SetValue(true);
            }
            if (hdrValue.Contains("HLG"))
            {
                _hlgToggleComponent.SetValue(true);
            }
        }
        /// <summary>
        /// The output order is fixed as HLG, HDR10, HDR10+, Dolby Vision, joined by ", ". HDR10
        /// with Dolby Vision gives "HDR10, Dolby Vision", which Init reads back. With no toggle on,
        /// listeners get an empty string.
        /// </summary>
        void Save()
        {
            List<string> result = new List<string>();
            if (_hlgToggleComponent.GetValue())
            {
                result.Add("HLG");
            }
            if (_hdr10ToggleComponent.GetValue())
            {
                result.Add("HDR10");
            }
            if (_hdr10PlusToggleComponent.GetValue())
            {
                result.Add("HDR10+");
            }
            if (_dolbyVisionToggleComponent.GetValue())
            {
                result.Add("Dolby Vision");
            }
            string joinedString = string.Join(", ", result);
            OnSave?.Invoke(joinedString);
        }
        public void Cancel()
        {
            Save();
            Destroy(gameObject);
        }
        void OnDestroy()
        {
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}
