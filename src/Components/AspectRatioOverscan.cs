/*
 * Makes the attached AspectRatioFitter envelope its parent, and handles overscan: ApplyOverscan,
 * hooked to RootController's OnRefreshOverscan event, moves the RectTransform down by the
 * configured top overscan, and OnDestroy unhooks it.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Business;

namespace Assets.Scripts.Components
{
    public class AspectRatioOverscan : MonoBehaviour
    {
        private IEnumerator Start()
        {
            GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;

            Destroy(this);

            // Waits frame by frame until RootController exists, because the subscription below
            // needs its instance.
            yield return new WaitUntil(() => RootController.Instance != null);

            RootController.Instance.OnRefreshOverscan += ApplyOverscan;
        }

        /// <summary>
        /// apply the overscan top as position y
        /// </summary>
        private void ApplyOverscan()
        {
            OverscanConfig config = RvolutionBusiness.Instance.Configuration.OverscanConfig;

            if (config == null) return;

            RectTransform rectTransform = GetComponent<RectTransform>();
            if (rectTransform == null)
                return;

            // Example: Top = 20 gives anchoredPosition (0, -20), and x is always reset to 0. A
            // missing config or RectTransform leaves the position unchanged.
            rectTransform.anchoredPosition = new Vector2(0, -config.Top);
        }

        private void OnDestroy()
        {
            // The check is needed because RootController may no longer exist when this component
            // is destroyed.
            if (RootController.Instance != null)
            {
                RootController.Instance.OnRefreshOverscan -= ApplyOverscan;
            }
        }
    }
}
