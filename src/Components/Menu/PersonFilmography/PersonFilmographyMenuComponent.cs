/*
 * Shows one person's name, biography, portrait and associated media, using data fetched from the
 * server for the name and role stored by SetPersonData. InitMenuCoroutine fills the name, sizes
 * and initialises the grid list, links its left navigation to the modules list, then waits on
 * RetrievePersonData. That coroutine hides the content behind a wait indicator, writes the
 * biography, stores the media buttons in MenuModel.Buttons and downloads the portrait.
 * OnRefreshMenuCoroutine turns MenuModel.Buttons into showcase elements and moves focus onto the
 * list, so the media only appear once a refresh runs after the fetch.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Menu.PersonFilmography
{
    public class PersonFilmographyMenuComponent : BaseMenuComponent
    {
        #region SerializeFields

        /// <summary>
        /// Root object shown or hidden by SetActive; the component's own GameObject is not toggled
        /// there.
        /// </summary>
        [SerializeField] private GameObject _menuContainer;
        [SerializeField] private Image _personPortraitImage;
        [SerializeField] private Text _personNameText;
        [SerializeField] private Text _personBiographyText;
        [SerializeField] private GameObject _filmographyShowcasePrefab;

        /// <summary>
        /// The indicator and the content group below are swapped by RetrievePersonData: indicator
        /// on with content alpha 0 during the fetch, then indicator off with alpha 1.
        /// </summary>
        [SerializeField] private GameObject _pleaseWait;
        [SerializeField] private CanvasGroup _personContentCvsGroup;

        #endregion SerializeFields

        #region Public Fields

        /// <summary>
        /// Grid list that gets one ShowcaseModuleElement per associated media button; its padding
        /// and spacing are derived from its own size during init.
        /// </summary>
        public ScrollListPersonFilmography FilmographyShowcaseResults;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Used both as the displayed name and as the server query key, so SetPersonData has to run
        /// before InitMenuCoroutine.
        /// </summary>
        private string _personName;
        private PersonRole _personRole;

        /// <summary>
        /// Only its Selectable is used, as the menu's entrance point.
        /// </summary>
        public GameObject EntranceFilmographyShowcaseScroll;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Ordering, filtering and the sort bar are all turned off for this menu.
        /// </summary>
        public override bool CanOrderButtons
        {
            get
            {
                return false;
            }
        }

        public override bool CanFilterButtons
        {
            get
            {
                return false;
            }
        }

        public override bool IsSortBarAllowed()
        {
            return false;
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Only stores the query; nothing is fetched until the menu initialises.
        /// </summary>
        public void SetPersonData(string personName, PersonRole personRole)
        {
            _personName = personName;
            _personRole = personRole;
        }

        /// <summary>
        /// One quarter of a grid unit in pixels: with a calculated width of 800 px and
        /// RelativeSize.x of 20, a unit is 40 px, so left, right padding and spacing become 10; the
        /// int cast truncates fractions.
        /// </summary>
        private void ApplyPaddingValuesToFilmographyShowcaseScroll()
        {
            var rectTr = FilmographyShowcaseResults.GetComponent<GridElement>();

            FilmographyShowcaseResults.PaddingInPixel.left = FilmographyShowcaseResults.PaddingInPixel.right = (int)(0.25f * rectTr.GetCalculatedSize().x / rectTr.RelativeSize.x);
            FilmographyShowcaseResults.SpacingInPixel = (int)(0.25f * rectTr.GetCalculatedSize().x / rectTr.RelativeSize.x);
        }

        #endregion Public Methods

        /// <summary>
        /// Null when nothing is selected or the selected item has no model.
        /// </summary>
        public override Button GetCurrentlySelectedButton()
        {
            return FilmographyShowcaseResults.SelectedItem?.Model?.Button;
        }

        public override void SetActive(bool value)
        {
            _menuContainer.gameObject.SetActive(value);
        }


        #region BaseMenuComponent Callback

        protected override Selectable GetEntranceSelectable()
        {
            return EntranceFilmographyShowcaseScroll.GetComponent<Selectable>();
        }

        protected override StageComponent[] GetMenuStages()
        {
            // No stages; an empty array rather than null.
            return new StageComponent[] { };
        }

        protected override IEnumerator InitMenuCoroutine()
        {
            _personNameText.text = _personName;

            // Padding is set before Init so the list is created with the computed values.
            ApplyPaddingValuesToFilmographyShowcaseScroll();

            FilmographyShowcaseResults.Init(_filmographyShowcasePrefab, this);

            // Pressing left from the list's entrance moves focus to the modules list's entrance
            // trigger.
            FilmographyShowcaseResults.ChangeEntranceTriggerNavigation(NavDirection.LEFT, ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>());

            // Initialisation finishes only after the person data request has completed.
            yield return OnMenuRequestFromServer();
        }

        /// <summary>
        /// No fade animation; visibility goes through SetActive.
        /// </summary>
        protected override IEnumerator OnFadeInCoroutine() { yield break; }

        protected override IEnumerator OnActionBeforeFadeOutCoroutine() { yield break; }

        protected override IEnumerator OnFadeOutCoroutine() { yield break; }

        protected override IEnumerator OnMenuRequestFromServer()
        {
            yield return RetrievePersonData();
        }

        protected override IEnumerator OnRefreshButtonCoroutine(Button btn) { yield break; }

        protected override IEnumerator OnRefreshMenuCoroutine()
        {
            RefreshFilmographyShowcase();
            yield break;
        }
        #endregion BaseMenuComponent Callback

        #region Private Methods

        private void RefreshFilmographyShowcase()
        {
            // Leaves the list untouched when there are no buttons to show.
            if (MenuModel.Buttons == null) return;

            // Each button gives one element with its text as title and its background as image,
            // and keeps the button for selection and opening.
            FilmographyShowcaseResults.Replace(MenuModel.Buttons.Select(k => new ShowcaseModuleElement
            {
                Title = k.Text,
                Image = k.Background,
                Button = k
            }).ToArray());

            // After the contents change, the navigation controller is pointed at this view with
            // the list's entrance trigger as the active object.
            NavigationController.Instance.SetCurentlyActive(GetComponent<Components.NavigationHelpers.ViewComponent>(), FilmographyShowcaseResults.EntranceListTrigger.gameObject);
        }

        private IEnumerator RetrievePersonData()
        {
            _pleaseWait.SetActive(true);
            _personContentCvsGroup.alpha = 0;

            // Preset to a failure so that, if the callback never sets a result, the error branch
            // runs.
            GetPersonFilmographyResult result = new GetPersonFilmographyResult { ErrorCode = ErrorCode.UNKNOWN_ERROR };

            yield return VelmeLin.GetPersonFilmography(_personName, RvolutionBusiness.Instance.Settings.InterfaceLanguage, _personRole, (k) =>
            {
                result = k;
            });

            // On success the biography, the media buttons and then the awaited portrait are set;
            // on failure or a null result only the placeholder biography is shown, leaving the
            // buttons and the portrait as they were.
            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                SetPersonBiography(result.Biography);

                SetPersonFilmographyData(result.MediasAssociated);

                yield return DownloadPersonImage(result.PosterUrl);
            }
            else
            {
                SetPersonBiography(string.Empty);
            }

            // Reached on both branches, so the indicator is cleared even when the fetch failed.
            _pleaseWait.SetActive(false);
            _personContentCvsGroup.alpha = 1;
        }

        private IEnumerator DownloadPersonImage(string url)
        {
            // An empty or whitespace URL keeps the current portrait.
            if (string.IsNullOrWhiteSpace(url))
                yield break;

            url = url.Replace("http:", "https:");

            using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(url))
            {
                yield return webRequest.SendWebRequest();

                // A failed download leaves the current sprite; the using block still disposes the
                // request on this early exit.
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    yield break;
                }

                Texture2D texture = DownloadHandlerTexture.GetContent(webRequest);
                // Sprite covers the whole texture with its pivot at the bottom-left corner.
                _personPortraitImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            }
        }

        private void SetPersonBiography(string biography)
        {
            // Null, empty or whitespace text shows the localized placeholder instead.
            if (string.IsNullOrWhiteSpace(biography))
            {
                _personBiographyText.text = LocalizationComponent.TranslateText("PersonFilmography.BiographyEmpty");
            }
            else
            {
                _personBiographyText.text = PurgeBiography(biography);
            }

        }

        private string PurgeBiography(string biography)
        {
            // Splitting on '\n' with RemoveEmptyEntries drops blank lines; lines mentioning
            // Wikipedia in either spelling, case-insensitively, are removed and the rest joined by
            // a blank line, so "A\n\nB (Wikipedia)\nC" becomes "A\n\nC".
            List<string> paragraphs = biography.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            return string.Join("\n\n", paragraphs.Where(k => !k.ToLowerInvariant().Contains("wikipedia") && !k.ToLowerInvariant().Contains("wikipédia")));
        }


        private void SetPersonFilmographyData(Button[] mediasAssociated)
        {
            // Stored on the model only; RefreshFilmographyShowcase is what turns these into list
            // elements.
            MenuModel.Buttons = mediasAssociated;
        }

        #endregion Private Methods

        /// <summary>
        /// Reports success without acting on the given id.
        /// </summary>
        public override bool SimulateClickOnButton(Guid buttonId)
        {
            return true;
        }
    }
}
