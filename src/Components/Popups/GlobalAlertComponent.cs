/*
 * Shows a global alert message with its leading "#GlobalAlert" header line removed. Prepare stores
 * the alert index and fills the text; the continue button saves that index into the configuration
 * and closes the popup, while the quit button exits the application. WaitForClose yields until
 * OnDestroy runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Controllers;
using UnityEngine.UI;
using Assets.Scripts.Business;

namespace Assets.Scripts.Components.Popups
{

    class GlobalAlertComponent : MonoBehaviour
    {

        [SerializeField]
        private Text _globalAlertText;

        private int _lastGlobalAlertIndex;
        private bool _isDisposed = false;

        public void OnClickContinueButton()
        {
            // The index given to Prepare is stored and saved before the popup closes.
            RvolutionBusiness.Instance.Configuration.LastGlobalAlertIndex = this._lastGlobalAlertIndex;
            RvolutionBusiness.Instance.SaveConfiguration();
            MonoBehaviour.Destroy(this.gameObject);
        }

        public void OnClickQuitButton()
        {
            Application.Quit();
        }

        public void Prepare(string alertTextData, int lastGlobalAlertIndex)
        {
            this._lastGlobalAlertIndex = lastGlobalAlertIndex;
            this._globalAlertText.text = this.RemoveGlobalAlertHeader(alertTextData);
        }

        /// <summary>
        /// Only the first line is checked. Example: "#GlobalAlert 3\nHello\nWorld" becomes
        /// "Hello\nWorld"; null or whitespace input gives an empty string.
        /// </summary>
        private string RemoveGlobalAlertHeader(string message)
        {
            if (String.IsNullOrWhiteSpace(message))
                return String.Empty;

            List<string> splitted = message.Split('\n', StringSplitOptions.None).ToList();
            if (splitted.First().StartsWith("#GlobalAlert"))
                splitted.RemoveAt(0);

            return String.Join("\n", splitted);
        }

        void OnDestroy()
        {
            this._isDisposed = true;
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets _isDisposed.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (this._isDisposed == false)
            {
                yield return null;
            }
        }

    }

}
