/*
 * Drives a popup that edits the article filters setting. InitButton is a coroutine: it fills the
 * field from the settings, waits for the default value to be fetched, and only then attaches the
 * reset, validate and cancel listeners. Validate stores the trimmed text in the settings, persists
 * them through VelmeLin.SaveSettings, starts a TestScrapers task from the save callback and closes
 * the popup. Cancel only closes the popup and leaves the settings unchanged.
 */
using System.Runtime.Remoting;
using Assets.Scripts.Business;
using UnityEngine;
using System.Collections;
using Object = System.Object;
using UnityEngine.UI;
using Rvolution.Api.Common.Results;
using System;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Controllers;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;

namespace Assets.Scripts.Components.Settings
{
    public class InputFieldWithButtonComponent : MonoBehaviour

	{
        public Button ResetButton;
        public Button ValideButton;
        public Button CancelButton;
        public InputField ArticleField;

        void Start ()
        {

        }
	
        void Update ()
        {

        }

        public IEnumerator InitButton(PopupNoScrollNewViewComponent popup)
        {
            InitArticleField();
            // The validate and cancel listeners are attached only after the default fetch
            // finishes, so clicks before then do nothing.
            yield return InitResetButton();
            InitValidateButton(popup);
            InitCancelButton(popup);
        }

        void InitArticleField()
        {
            ArticleField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            ArticleField.text = RvolutionBusiness.Instance.Settings.ArticlesFilters;
        }


        IEnumerator InitResetButton()
        {
            string defaultArticle = null;
            yield return GetDefaultExcludeArticleCoroutine(k => defaultArticle = k);

            ResetButton.onClick.AddListener(() =>
            {
                // When the fetch failed the default is null and reset leaves the field as it is.
                if(defaultArticle != null)
                    ArticleField.text = defaultArticle;
            });

        }
        void InitValidateButton(PopupNoScrollNewViewComponent popup)
        {
            ValideButton.onClick.AddListener(() =>
            {
                SetExcludedArticleInMovieTitle(ArticleField.text);
                popup.Destroy();
            });
        }
        void InitCancelButton(PopupNoScrollNewViewComponent popup)
        {
            CancelButton.onClick.AddListener(() =>
            {
                popup.Destroy();
            });
        }

        private static IEnumerator GetDefaultExcludeArticleCoroutine(Action<string> onResult)
        {
            DefaultExcludeArticleResult result = null;
            yield return VelmeLin.GetDefaultExcludeArticle(res => result = res);
            // A missing result and a non-success error code both report null.
            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                onResult(result.DefaultValue);
            }
            else
            {
                onResult(null);
            }
        }

        static void SetExcludedArticleInMovieTitle(string value)
        {
            // Trailing newlines are stripped before the value is stored, for example "le\nla\n"
            // becomes "le\nla".
            RvolutionBusiness.Instance.Settings.ArticlesFilters = value.TrimEnd('\n');
            // The method is static and the popup is destroyed right after, so the save coroutine
            // runs on RootController; the callback starts the scraper test without checking the
            // save result.
            RootController.Instance.StartCoroutine(VelmeLin.SaveSettings(k =>
            {
                RvolutionController.Instance.StartTask(TaskType.TestScrapers);
            })
            );
        }
    }
}
