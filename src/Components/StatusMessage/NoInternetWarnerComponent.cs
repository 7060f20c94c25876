/*
 * Shows a warning canvas group when the connectivity check reports that there is no internet. A
 * check runs from Start, and Update then starts a new one whenever more than 15 seconds have
 * passed since the last start. Each check waits on ConnectivityHelper, stores the result in
 * IsInternetActive, and then updates the alpha. Awake publishes the instance through Instance.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.Scripts.Components.StatusMessage
{
    public class NoInternetWarnerComponent : MonoBehaviour
    {
        public static NoInternetWarnerComponent Instance { get; private set; }

        public CanvasGroup CanvasGroup;

        /// <summary>
        /// Starts as true so the warning stays hidden until a check completes.
        /// </summary>
        public bool IsInternetActive { get; private set; } = true;
        private DateTime _lastInternetCheck = DateTime.MinValue;

        private void Awake()
        {
            Instance = this;
        }

        private IEnumerator Start()
        {
            yield return CheckForInternetConnection();
        }

        private void Update()
        {
            RegularlyCheckInternetConnection();
        }

        private void RegularlyCheckInternetConnection()
        {
            // The timestamp is taken when a check starts, not when it ends.
            if((DateTime.Now - _lastInternetCheck).TotalSeconds > 15)
            {
                _lastInternetCheck = DateTime.Now;
                StartCoroutine(CheckForInternetConnection());
            }
        }

        private void UpdateWarner()
        {
            // In read-only mode or an offline configuration, the warning stays hidden whatever the
            // check found.
            if (RvolutionBusiness.Instance.CurrentBehaviour == RvolutionBehaviourModeEnum.ReadOnly || RvolutionBusiness.Instance.Configuration.IsOffline)
            {
                CanvasGroup.alpha = 0;
                return;
            }

            CanvasGroup.alpha = IsInternetActive ? 0 : 1;
        }

        public IEnumerator CheckForInternetConnection()
        {
            yield return CheckForConnections((b) => { IsInternetActive = b; });
            
            UpdateWarner();
        }

        public IEnumerator CheckForConnections(Action<bool> onResult)
        {
            // With no callback, no check is run at all.
            if (onResult == null)
                yield break;

            ConnectivityHelper.Instance.CheckForInternet();

            yield return ConnectivityHelper.Instance.WaitEndOfCheck();

            onResult.Invoke(ConnectivityHelper.Instance.IsInternetAvailable);
        }
    }
}
