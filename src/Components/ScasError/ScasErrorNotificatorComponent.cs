/*
 * Polls the Scas media error count held by RvolutionController's MediaScasErrorManagerComponent
 * about once a second and shows a localized banner with that count. When the count is zero the
 * banner is hidden. Start hides the container and sets a loading text. Update adds up frame time
 * so the lookup runs only after more than one second has passed.
 */
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Components.Menu;

namespace Assets.Scripts.Components.ScasError
{
    public class ScasErrorNotificatorComponent : MonoBehaviour
    {
        public GameObject Container;
        public Text text;
        private float CurrTime;

        // Use this for initialization
        void Start()
        {
            Container.SetActive(false);
            text.text = LocalizationComponent.TranslateText("MainToScrap.Loading");
        }
        public void ShowScasLoader()
        {
            RvolutionController.Instance.ScasErorLoaderShow();
        }
        // Update is called once per frame
        void Update()
        {
            // The remainder over one second is dropped when CurrTime resets to 0, so checks come
            // slightly more than one second apart.
            CurrTime += Time.deltaTime;
            if (CurrTime > 1)
            {
                int count = RvolutionController.Instance.MediaScasErrorManagerComponent.MediaScasErrorCount;
                Container.SetActive(false);

                if (count != 0)
                {
                    Container.SetActive(true);
                    // String.Format places count into the first placeholder of the translated
                    // pattern.
                    text.text = String.Format(LocalizationComponent.TranslateText("MainToScrap.Text"), count);
                }
                else
                {
                    Container.SetActive(false);
                }

                CurrTime = 0;
            }
        }
    }
}
