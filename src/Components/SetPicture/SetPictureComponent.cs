/*
 * Lets the user pick a poster or a background for SelectedButton, either from search results or
 * from a JPEG file on disk. Start sets up the two scroll lists and the upload buttons, then fills
 * each list through InitScroll, which orders the search results by language preference. A click on
 * a list entry reaches SelectPicture, and a disk upload reaches EndSelectPicture after a size
 * check. Both paths end in EndSelectPictureRequestCoroutine, which sends a URI or base64 bytes to
 * VelmeLin.SetPicture, refreshes the affected buttons and destroys this view. For System and Inter
 * buttons, a background choice first asks whether to apply it to children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Components.SetPicture
{
    public class SetPictureComponent : MonoBehaviour
    {
        #region Serializable fields

        [Tooltip("Prefab d'un bouton de poster")]
        [SerializeField]
        private SetPictureEntryComponent _setPicturePosterEntryPrefab;

        [Tooltip("Prefab d'un bouton de background")]
        [SerializeField]
        private SetPictureEntryComponent _setPictureBackgroundEntryPrefab;
        
        [SerializeField]
        private ScrollListSetPictureComponent _scrollListSetPicturePosterComponent;

        [SerializeField]
        private ScrollListSetPictureComponent _scrollListSetPictureBackgroundComponent;

        [SerializeField]
        private CustomButton _posterUploadButton;

        [SerializeField]
        private CustomButton _backgroundUploadButton;
        
        [SerializeField]
        private GameObject _posterNoImageDiclaimer;

        [SerializeField]
        private GameObject _backgroundNoImageDiclaimer;

        #endregion

        /// <summary>
        /// Must be set before Start runs, because InitScroll and the picture requests read its Id
        /// and Type.
        /// </summary>
        public Button SelectedButton { get; set; }

        private IEnumerator Start()
        {
            // The entries' scroll-list parent is typed to this component, which is how a clicked
            // entry calls SelectPicture.
            _scrollListSetPicturePosterComponent.Init(_setPicturePosterEntryPrefab.gameObject, this);
            _scrollListSetPictureBackgroundComponent.Init(_setPictureBackgroundEntryPrefab.gameObject, this);

            // Upload from disk
            _posterUploadButton.OnClick += delegate(int k)
            {
                StartCoroutine(this.GetFromDisk(PictureType.Poster));
            };

            _backgroundUploadButton.OnClick += delegate(int k)
            {
                StartCoroutine(this.GetFromDisk(PictureType.Background));
            };

            // The poster search finishes and fills its list before the background search begins.
            yield return InitScroll(PictureType.Poster);
            yield return InitScroll(PictureType.Background);
        }

        public IEnumerator InitScroll(PictureType pictureType)
        {
            SearchPictureResult searchResult = null;
            yield return VelmeLin.SearchPictures(SelectedButton.Id, pictureType, (result) => searchResult = result);

            // A missing result, an error code or an empty result set shows that type's no-image
            // notice and leaves its list empty.
            if (searchResult == null || searchResult.ErrorCode != ErrorCode.Success || searchResult.SearchEntities == null || searchResult.SearchEntities.Length == 0)
            {
                switch (pictureType)
                {
                    case PictureType.Poster:
                        _posterNoImageDiclaimer.SetActive(true);
                        break;

                    case PictureType.Background:
                        _backgroundNoImageDiclaimer.SetActive(true);
                        break;
                }
                yield break;
            }

            var list = searchResult.SearchEntities;

            var sortedList = new List<PictureResult>();

            // Get result for language first ordered by scraper priority then rate
            var language = new CultureInfo(RvolutionBusiness.Instance.Settings.Language);

            // The first group is results from priority-0 scrapers in the UI language, matched on
            // the full name such as "fr-FR" or the two-letter code such as "fr", then sorted by
            // Rating ascending.
            var pictureResults = list
                .Where(k => k.ScraperPriority == 0 &&
                    (k.CulturesName.Any(c => c != null && c.Equals(language.Name, StringComparison.InvariantCultureIgnoreCase)) ||
                    k.CulturesName.Any(c => c != null && c.Equals(language.TwoLetterISOLanguageName, StringComparison.InvariantCultureIgnoreCase))))
                .OrderBy(k => k.ScraperPriority)
                .ThenBy(k => k.Rating)
                .ToArray();

            sortedList.AddRange(pictureResults);
            // Each group is removed from the pool after it is placed, so a result appears in only
            // one group.
            list = list.Except(pictureResults).ToArray();

            // Pour les backgrounds, trier par non localisé en premier
            if (pictureType == PictureType.Background)
            {
                // For backgrounds only, results with a null or empty culture entry, meaning they
                // have no text, come second.
                var nonLocalizedResults = list
                    .Where(k => k.CulturesName.Any(c => string.IsNullOrEmpty(c)))
                    .OrderBy(k => k.ScraperPriority)
                    .ThenBy(k => k.Rating)
                    .ToArray();

                sortedList.AddRange(nonLocalizedResults);
                list = list.Except(nonLocalizedResults).ToArray();
            }

            // Get result for culture not in list
            pictureResults = list
                .Where(k => k.CulturesName.Any(c => c != null && c.Equals(language.Name, StringComparison.InvariantCultureIgnoreCase)) ||
                            k.CulturesName.Any(c => c != null && c.Equals(language.TwoLetterISOLanguageName, StringComparison.InvariantCultureIgnoreCase)))
                .OrderBy(k => k.ScraperPriority)
                .ThenBy(k => k.Rating)
                .ToArray();

            // This group holds the remaining UI-language results from scrapers of any other
            // priority, ordered by priority and then rating.
            sortedList.AddRange(pictureResults);
            list = list.Except(pictureResults).ToArray();


            // Get result for english language
            var enLanguage = new CultureInfo("en-US");
            // The English fallback matches "en-US" or "en". With the UI in "fr-FR", a poster list
            // reads French priority 0, other French, English, other languages, then leftovers.
            pictureResults = list
                .Where(k => k.CulturesName.Any(c => c != null && c.Equals(enLanguage.Name, StringComparison.InvariantCultureIgnoreCase)) ||
                            k.CulturesName.Any(c => c != null && c.Equals(enLanguage.TwoLetterISOLanguageName, StringComparison.InvariantCultureIgnoreCase)))
                .OrderBy(k => k.ScraperPriority)
                .ThenBy(k => k.Rating)
                .ToArray();

            sortedList.AddRange(pictureResults);
            list = list.Except(pictureResults).ToArray();

            // Get results for any other localized culture
            pictureResults = list
                .Where(k => k.CulturesName.Any(c => !string.IsNullOrEmpty(c)))
                .OrderBy(k => k.ScraperPriority)
                .ThenBy(k => k.Rating)
                .ToArray();

            // What stays in the pool has only null or empty culture names, or none at all, and it
            // is appended unsorted at the end.
            sortedList.AddRange(pictureResults);
            list = list.Except(pictureResults).ToArray();

            // Get leftover
            sortedList.AddRange(list);

            list = sortedList.ToArray();
            switch (pictureType)
            {
                case PictureType.Poster:
                    _scrollListSetPicturePosterComponent.Add(list.ToArray());
                    break;

                case PictureType.Background:
                    _scrollListSetPictureBackgroundComponent.Add(list.ToArray());
                    break;
            }
        }

        public void SelectPicture(string uri, byte[] bytes, PictureType resultType)
        {
            if (resultType == PictureType.Background)
            {
                // Only System and Inter buttons ask about applying a background to children; every
                // other case sends applyToChildren as false.
                if (SelectedButton.Type == ButtonType.System || SelectedButton.Type == ButtonType.Inter)
                {
                    StartCoroutine(ShowConfirmWindowCoroutine(uri, bytes, resultType));
                    return;
                }
            }

            EndSelectPicture(uri, bytes, resultType, false);
        }

        private IEnumerator ShowConfirmWindowCoroutine(string uri, byte[] bytes, PictureType resultType)
        {
            // Load Confirm
            SimpleConfirmPopup confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);

            // If the popup cannot be created, nothing is applied and the view stays open.
            if (confirmPop == null) yield break;

            confirmPop.OnYes = () => { EndSelectPicture(uri, bytes, resultType, true);};
            confirmPop.OnNo = () => { EndSelectPicture(uri, bytes, resultType, false); };

            // The message key ends with the button type, for example
            // "SetPicture.ApplyToChildrenSystem".
            confirmPop.Init("SetPicture.ApplyToChildren", string.Format("SetPicture.ApplyToChildren{0}",SelectedButton.Type));
        }

        private void EndSelectPicture(string uri, byte[] bytes, PictureType resultType, bool applyToChildren)
        {
            StartCoroutine(EndSelectPictureRequestCoroutine(uri, bytes, resultType, applyToChildren));
        }

        private IEnumerator EndSelectPictureRequestCoroutine(string uri, byte[] bytes, PictureType resultType, bool applyToChildren)
        {
            // A request needs either a URI, from a list entry, or bytes, from an upload; each
            // caller passes null for the other.
            if (string.IsNullOrEmpty(uri) && bytes == null) yield break;

            LoadingOverlayComponent overlay = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", result => overlay = result);

            if (overlay == null) yield break;

            string bytesInBase64 = null;
            if (bytes != null)
            {
                // Base64 encoding of the upload runs through ThreadedMethod, and the coroutine
                // yields until that thread is over.
                var thread = new ThreadedMethod(() =>
                {
                    bytesInBase64 = Convert.ToBase64String(bytes);
                });

                yield return thread.WaitThreadOver();
            }

            ChangePictureResult changePictureResult = null;
            yield return VelmeLin.SetPicture(uri, bytesInBase64, SelectedButton.Id, resultType, applyToChildren, result => changePictureResult = result);

            // On failure the overlay is removed, but the view stays open so the user can try
            // another picture.
            if (changePictureResult == null || !changePictureResult.ErrorCode.Equals(ErrorCode.Success))
            {
                overlay.Destroy();
                yield break;
            }

            if (changePictureResult.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            // The overlay and this view are removed only after every button returned by the server
            // has been refreshed.
            yield return StartCoroutine(RvolutionController.Instance.ApplyButtonRefresh(changePictureResult.ButtonsToRefresh));

            overlay.Destroy();
            Destroy(gameObject);
        }

        public void OnCancel()
        {
            Destroy(gameObject);
        }
        
        #region UploadPicture

        private IEnumerator GetFromDisk(PictureType pictureType)
        {
            var wasFullScreen = false;

            // De-fullscreen
            if (Screen.fullScreen)
            {
                wasFullScreen = true;
                // Fullscreen is left before the native file dialog opens and is restored
                // afterwards if it had been on.
                RootController.Instance.SwitchFullScreenMode();
            }

            LoadingOverlayComponent overlay = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", result => overlay = result);

            if (overlay == null) yield break;

            // Single selection with a jpg/jpeg filter; FirstOrDefault gives null when the returned
            // array is empty.
            var selectedFiles = SFB.StandaloneFileBrowser.OpenFilePanel("Choose Image", "", new[] { new SFB.ExtensionFilter("Image file", new[] { "jpg", "jpeg" }) }, false);

            var path = selectedFiles.FirstOrDefault();
            if (path != null)
            {
                path = Uri.UnescapeDataString(path.Replace("file://", ""));

                if (!string.IsNullOrEmpty(path))
                {
                    // Reading and sending run in their own coroutine, so this overlay is removed
                    // one frame later without waiting for the upload.
                    StartCoroutine(this.GetBytesAndSendRequest(path, pictureType));
                }
            }

            // Re-fullscreen
            if (wasFullScreen)
            {
                RootController.Instance.SwitchFullScreenMode();
            }

            yield return null;

            overlay.Destroy();
        }

        /// <summary>
        /// 2097152 bytes is 2 × 1024 × 1024, the largest upload accepted.
        /// </summary>
        private const int FILELIMITSIZE = 2097152;

        private IEnumerator GetBytesAndSendRequest(string fileName, PictureType pictureType)
        {
            byte[] bytes = null;

            var thread = new ThreadedMethod(() =>
            {
                bytes = File.ReadAllBytes(fileName);
            });
            yield return thread.WaitThreadOver();

            // bytes is still null if the threaded read did not assign it, and the user is told the
            // file could not be used.
            if (bytes == null)
            {
                NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("SetPicture.BadFile"),fileName), NotificationType.Error);
                yield break;
            }

            // A file of exactly 2097152 bytes passes; one byte more is rejected with a
            // notification.
            if (bytes.Length > FILELIMITSIZE)
            {
                NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("SetPicture.FileIsTooBig"), fileName), NotificationType.Error);
                yield break;
            }

            // Send request
            EndSelectPicture(null, bytes, pictureType, false);              
        }
        #endregion
    }
}
