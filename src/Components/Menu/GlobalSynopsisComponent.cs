/*
 * Shows a synopsis panel with two groups of fields: menu-level fields filled from the bound menu's
 * MenuModel, and fields for the selected button, filled from the Button and from Media fetched for
 * its Id. UpdateSynopsisDetails records the button and clears Media, then starts
 * UpdateSynopsisCoroutine through a StoppableCoroutine. That coroutine waits a delay, fetches
 * Media unless the bound menu is a showcase menu, and loads theme settings if none are held. It
 * then runs each setter in turn and loads the poster last. The setters share _button, Media and
 * _synoSettings; when Media is null, most fields fall back to the button's own values.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using Button = Rvolution.Api.Common.Button;
using Rvolution.Api.Common.Results;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu {

    /// <summary>
    /// Every display field is optional: each setter first checks its reference and does nothing
    /// when that reference is unbound.
    /// </summary>
    public class GlobalSynopsisComponent : MonoBehaviour
    {
        #region inspector bind

        /// <summary>
        /// Menu whose MenuModel feeds RefreshMenuValues and whose selected button Refresh shows;
        /// both methods expect this reference to be bound.
        /// </summary>
        [SerializeField]
        private BaseMenuComponent _menuBindedToSynopsis;

        [Header("Informations du menu")]
        [Space(10)]
        [SerializeField]
        private Text _menuTitle;

        [SerializeField]
        private RatingComponent _menuRating;

        [SerializeField]
        private ClassificationAgeComponent _menuClassificationAge;

        [SerializeField]
        private SeenStateComponent _menuSeenStatus;

        [SerializeField]
        private ReleaseYearComponent _menuReleaseYear;

        [SerializeField]
        [Tooltip("ex : 6 saisons, 23 épisodes")]
        private ItemCountComponent _menuCountElement;

        [SerializeField]
        private Text _menuSummary;

        [Header("Informations générales de l'élément sélectionné")]
        [SerializeField]
        private ItemTypeComponent _selectedItemType;

        [SerializeField]
        private Text _selectedItemTitle;

        [SerializeField]
        private Text _selectedItemSummary;

        [SerializeField]
        private ClassificationAgeComponent _selectedItemClassificationAge;

        [SerializeField]
        private RatingComponent _selectedItemRating;

        [SerializeField]
        private SeenStateComponent _selectedItemSeenStatus;

        [SerializeField]
        private ReleaseYearComponent _selectedItemReleaseYear;

        [SerializeField]
        private DurationComponent _selectedItemDuration;

        [SerializeField]
        private CategoriesComponent _selectedItemCategories;

        [SerializeField]
        private ActorsComponent _selectedItemActors;

        [SerializeField]
        private DirectorsComponent _selectedItemDirectors;

        [SerializeField]
        private Image _selectedItemPoster;

        [Header("Informations Techniques")]
        [Space(10)]
        [SerializeField]
        private AudioTracksComponent _selectedItemAudioTracks;

        [SerializeField]
        private SubtitleLanguageComponent _selectedItemSubtitles;

        [SerializeField]
        private HdrAndDefinitionComponent _selectedItemHdrAndDefinition;

        #endregion

        /// <summary>
        /// Button currently shown; the setters read it for type checks and fallback values, so it
        /// is set before any update runs.
        /// </summary>
        private Button _button;

        /// <summary>
        /// Handle to the running update; UpdateSynopsisDetails stops it when a different button
        /// arrives.
        /// </summary>
        private StoppableCoroutine _updateSynopsisCoroutine;

        /// <summary>
        /// Poster size settings for the current button type; null until first loaded, and null
        /// again after a button type with no settings.
        /// </summary>
        private SynopsisSettings _synoSettings;

        /// <summary>
        /// Taken from the poster's GameObject in Awake; LoadPosterCoroutine sets its ratio from the
        /// loaded texture.
        /// </summary>
        private AspectRatioFitter _posterAspectRatio;
        /// <summary>
        /// Awake sets its alpha to 0, and the first update that loads settings sets it to 1, so the
        /// panel stays hidden until then.
        /// </summary>
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Fetched details for _button; reset to null on each new selection, and never fetched for
        /// showcase menus.
        /// </summary>
        public Media Media { get; set; }

        /// <summary>
        /// Null arguments leave the current reference in place, so this call can replace bound
        /// fields but cannot clear them.
        /// </summary>
        public void SetMenuReference(Text menuTitle = null, RatingComponent menuRating = null, ClassificationAgeComponent menuClassificationAge = null, SeenStateComponent menuSeenStatus = null, ReleaseYearComponent menuReleaseYear = null, ItemCountComponent menuCountElement = null, Text menuSummary = null)
        {
            if (menuTitle != null)
            { _menuTitle = menuTitle; }

            if (menuRating != null)
            { _menuRating = menuRating; }

            if (menuClassificationAge != null)
            { _menuClassificationAge = menuClassificationAge; }

            if (menuSeenStatus != null)
            { _menuSeenStatus = menuSeenStatus; }

            if (menuReleaseYear != null)
            { _menuReleaseYear = menuReleaseYear; }

            if (menuCountElement != null)
            { _menuCountElement = menuCountElement; }

            if (menuSummary != null)
            { _menuSummary = menuSummary; }
        }

        /// <summary>
        /// Same rule as SetMenuReference: only non-null arguments replace the inspector-bound
        /// references.
        /// </summary>
        public void SetSelectedItemReference(ItemTypeComponent itemType = null, Text title = null, Text summary = null, ClassificationAgeComponent classificationAge = null, RatingComponent rating = null, SeenStateComponent seenStatus = null, ReleaseYearComponent releaseYear = null, DurationComponent duration = null, CategoriesComponent categories = null, ActorsComponent actors = null, DirectorsComponent directors = null, Image poster = null, AudioTracksComponent audioTracks = null, SubtitleLanguageComponent subtitles = null, HdrAndDefinitionComponent hdrAndDefinition = null)
        {
            if (itemType != null)
            { _selectedItemType = itemType; }

            if (title != null)
            { _selectedItemTitle = title; }

            if (summary != null)
            { _selectedItemSummary = summary; }

            if (classificationAge != null)
            { _selectedItemClassificationAge = classificationAge; }

            if (rating != null)
            { _selectedItemRating = rating; }

            if (seenStatus != null)
            { _selectedItemSeenStatus = seenStatus; }

            if (releaseYear != null)
            { _selectedItemReleaseYear = releaseYear; }

            if (duration != null)
            { _selectedItemDuration = duration; }

            if (categories != null)
            { _selectedItemCategories = categories; }

            if (actors != null)
            { _selectedItemActors = actors; }

            if (directors != null)
            { _selectedItemDirectors = directors; }

            if (poster != null)
            { _selectedItemPoster = poster; }

            if (audioTracks != null)
            { _selectedItemAudioTracks = audioTracks; }

            if (subtitles != null)
            { _selectedItemSubtitles = subtitles; }

            if (hdrAndDefinition != null)
            { _selectedItemHdrAndDefinition = hdrAndDefinition; }
        }
        /// <summary>
        /// Runs as a coroutine because the seen-state component's SetValue is yielded on; the other
        /// menu fields are set synchronously.
        /// </summary>
        public IEnumerator RefreshMenuValues()
        {
            if (_menuBindedToSynopsis == null)
            {
                yield break;
            }

            if (_menuTitle)
            {
                _menuTitle.text = _menuBindedToSynopsis.MenuModel.Title;
            }

            if (_menuRating)
            {
                SetRating(_menuRating, _menuBindedToSynopsis.MenuModel.Rating100);
            }

            if (_menuClassificationAge)
            {
                _menuClassificationAge.gameObject.SetActive(true);
                _menuClassificationAge.SetValue(_menuBindedToSynopsis.MenuModel.AmericanCertification);
            }

            if (_menuReleaseYear)
            {
                _menuReleaseYear.SetValue(_menuBindedToSynopsis.MenuModel.ReleaseDate);
            }

            if (_menuSeenStatus)
            {
                _menuSeenStatus.gameObject.SetActive(true);
                yield return _menuSeenStatus.SetValue(_menuBindedToSynopsis.MenuModel.SeenState);
            }

            if (_menuSummary)
            {
                _menuSummary.text = _menuBindedToSynopsis.MenuModel.Summary;
            }

            // Only two menu codes set the count: HOME_GENRE_LIST shows the ordering size as movies
            // and HOME_YEAR_LIST as series; any other code leaves the count unchanged.
            if (_menuCountElement)
            {
                if (_menuBindedToSynopsis.MenuModel.Code == MenuCode.HOME_GENRE_LIST)
                {
                    _menuCountElement.SetValue(ItemType.Movie, _menuBindedToSynopsis.CurrentOrdering.Count);
                }
                else if (_menuBindedToSynopsis.MenuModel.Code == MenuCode.HOME_YEAR_LIST)
                {
                    _menuCountElement.SetValue(ItemType.Serie, _menuBindedToSynopsis.CurrentOrdering.Count);
                }
            }
        }

        private void SetSelectedItemRating()
        {
            if (!_selectedItemRating)
            {
                return;
            }

            // Simulcast episodes hide the rating, as they also hide the classification age and
            // seen state.
            if (_button.Type == ButtonType.MenuSimulcastEpisode)
            {
                _selectedItemRating.gameObject.SetActive(false);
                return;
            }

            SetRating(_selectedItemRating, _button.Rating100);
        }

        /// <summary>
        /// A null value hides the component; any other value shows it and passes the value on, e.g.
        /// 85 makes it visible with 85.
        /// </summary>
        private void SetRating(RatingComponent component, int? value)
        {
            if (value == null)
            {
                component.gameObject.SetActive(false);
                return;
            }

            component.gameObject.SetActive(true);
            component.SetValue(value);
        }
        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();

            if (_canvasGroup)
            {
                _canvasGroup.alpha = 0;
            }

            if (_selectedItemPoster)
            {
                _posterAspectRatio = _selectedItemPoster.GetComponent<AspectRatioFitter>();
            }
        }

        /// <summary>
        /// Re-runs the full update for whatever button the bound menu has selected now.
        /// </summary>
        public void Refresh()
        {
            UpdateSynopsisDetails(_menuBindedToSynopsis.GetCurrentlySelectedButton());
        }

        public void UpdateSynopsisDetails(Button button)
        {
            if (button == null)
            {
                return;
            }

            // Only a change of button stops the running update and hides the old poster; passing
            // the same button again starts a new update without stopping the previous one.
            if (_button != button)
            {
                _updateSynopsisCoroutine?.Stop();

                if (_selectedItemPoster)
                {
                    _selectedItemPoster.enabled = false;
                }
            }

            _button = button;

            // Cleared so that, until the fetch completes, fields set from this update fall back to
            // the button's values rather than the previous item's Media.
            Media = null;
            StartCoroutine(StartUpdate());
        }

        private IEnumerator StartUpdate()
        {
            // Wrapped so that a later selection can stop this update through
            // _updateSynopsisCoroutine.
            _updateSynopsisCoroutine = new StoppableCoroutine(this, UpdateSynopsisCoroutine());
            yield return _updateSynopsisCoroutine.WaitFor();
        }

        private void LoadSynopsisThemeSettings()
        {
            _synoSettings = null;

            // Movie, RawVideo and both playlist item types share the movie settings; TVEpisode
            // gets its own; any other type leaves _synoSettings null, so no poster is loaded.
            if (_button.Type == ButtonType.Movie || _button.Type == ButtonType.RawVideo || _button.Type == ButtonType.PlaylistItemMovie || _button.Type == ButtonType.PlaylistItemRawVideo)
            {
                _synoSettings = RvolutionBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
            }
            else
            if (_button.Type == ButtonType.TVEpisode)
            {
                _synoSettings = RvolutionBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
            }
        }

        private IEnumerator UpdateSynopsisCoroutine()
        {
            // The delay lets quick navigation pass over items: a newer selection stops this
            // coroutine before the request is made.
            yield return new WaitForSeconds(NavigationController.DelayInSecondBeforeHeavyRequest);

            // For showcase menus Media stays null, so every field uses the button's values and the
            // poster is skipped.
            if (!(_menuBindedToSynopsis is Showcase.ShowcaseMenuComponent))
            {
                using (new LoadingItem())
                {
                    yield return VelmeLin.GetMedia(_button.Id, x => { Media = x.MediaInfo; });
                }
            }

            // Settings load on the first update, or again after a button type that had none; the
            // panel becomes visible at that point.
            if (_synoSettings == null)
            {
                LoadSynopsisThemeSettings();

                if(_canvasGroup)
                {
                    _canvasGroup.alpha = 1;
                }
            }

            SetItemSelectedTitle();
            SetType();
            SetSelectItemSummary();
            SetClassificationAge();
            SetSelectedItemRating();
            SetReleaseYearAndDuration();
            SetActors();
            SetDirectors();
            SetSubtitles();

            // These setters run one after another, each waiting for its component before the next
            // starts, and the poster loads last.
            yield return SetAudioTracks();
            yield return SetHDRAndDefinition();
            yield return SetCategories();
            yield return SetSeenState();

            yield return LoadPosterCoroutine();
        }

        IEnumerator LoadPosterCoroutine()
        {
            // Requires a poster image, fetched Media and theme settings; without any of them the
            // poster stays disabled, as UpdateSynopsisDetails left it.
            if (!_selectedItemPoster || Media == null || _synoSettings == null)
            {
                yield break;
            }

            RvolutionBusiness.Instance.IsPictureInCache(Media.Poster, PictureTypeEnum.Poster, _synoSettings.PosterWidth, _synoSettings.PosterHeight);

            using (new LoadingItem())
            {
                yield return RvolutionBusiness.Instance.GetSprite(Media.Poster, PictureTypeEnum.Poster, _synoSettings.PosterWidth, _synoSettings.PosterHeight, x => { _selectedItemPoster.sprite = x; }, true);

                // If no sprite was produced, the poster stays disabled rather than showing an
                // empty image.
                if (_selectedItemPoster.sprite == null)
                {
                    yield break;
                }

                // Matches the fitter to the texture's shape, e.g. a 600×900 texture gives 0.6667.
                _posterAspectRatio.aspectRatio = (float)_selectedItemPoster.sprite.texture.width / (float)_selectedItemPoster.sprite.texture.height;
                _selectedItemPoster.enabled = true;
            }
        }

        private void SetSubtitles()
        {
            if (!_selectedItemSubtitles)
            {
                return;
            }

            _selectedItemSubtitles.SetValue(Media?.TechnicalInfo?.Subtitles);
        }

        private IEnumerator SetAudioTracks()
        {
            if (!_selectedItemAudioTracks)
            {
                yield break;
            }

            yield return _selectedItemAudioTracks.SetValue(Media?.TechnicalInfo?.AudioTrackTechnicalInfos);
        }

        private void SetDirectors()
        {
            if (_selectedItemDirectors)
            {
                _selectedItemDirectors.SetValue(Media?.Directors);
            }
        }

        private void SetActors()
        {
            if (_selectedItemActors)
            {
                _selectedItemActors.SetValue(Media?.Actors);
            }
        }

        private IEnumerator SetCategories()
        {
            if (_selectedItemCategories)
            {
                yield return _selectedItemCategories.SetValue(Media);
            }
        }

        /// <summary>
        /// If the release year sits under a ReleaseYearAndDurationComponent, that parent gets both
        /// values and the separate year and duration components are not set.
        /// </summary>
        private void SetReleaseYearAndDuration()
        {
            ReleaseYearAndDurationComponent parentReleaseDateAndDuration = null;

            if (_selectedItemReleaseYear)
            {
                parentReleaseDateAndDuration = _selectedItemReleaseYear.gameObject.GetComponentInParent<ReleaseYearAndDurationComponent>();
            }

            if (parentReleaseDateAndDuration != null)
            {
                // Each value prefers Media and falls back to the button: with Media null,
                // _button.ReleaseDate and _button.Duration are shown.
                parentReleaseDateAndDuration.SetValues(Media?.ReleaseDate ?? _button.ReleaseDate, Media?.TechnicalInfo?.Runtime ?? _button.Duration);
            }
            else
            {
                if (_selectedItemReleaseYear)
                {
                    _selectedItemReleaseYear.SetValue(Media?.ReleaseDate ?? _button.ReleaseDate);
                }

                if (_selectedItemDuration)
                {
                    _selectedItemDuration.SetValue(Media?.TechnicalInfo?.Runtime ?? _button.Duration);
                }
            }
        }

        private void SetItemSelectedTitle()
        {
            if (_selectedItemTitle)
            {
                // Falls back to the button's text when Media is null or has no title.
                _selectedItemTitle.text = Media?.Title ?? _button.Text;
            }
        }

        private void SetType()
        {
            if (_selectedItemType)
            {
                _selectedItemType.SetValue(_button.Type);
            }
        }

        private void SetSelectItemSummary()
        {
            if (!_selectedItemSummary)
            {
                return;
            }

            _selectedItemSummary.text = Media?.Synopsis;

            // After the text changes, the parent's repeat-scroll is re-initialised, started on
            // this component so it runs alongside the update.
            var repeatScrollComponent = _selectedItemSummary.GetComponentInParent<RepeatScrollComponent>();
            if (repeatScrollComponent != null)
            {
                StartCoroutine(repeatScrollComponent.Init());
            }
        }

        private IEnumerator SetHDRAndDefinition()
        {
            // When Media has no TechnicalInfo, this component is not updated at all, unlike
            // subtitles and audio, which receive null.
            if (_selectedItemHdrAndDefinition && Media?.TechnicalInfo != null)
            {
                yield return _selectedItemHdrAndDefinition.SetValue(Media.TechnicalInfo.HDR, Media.TechnicalInfo.Height);
            }
        }

        private void SetClassificationAge()
        {
            if (!_selectedItemClassificationAge)
            {
                return;
            }

            if (_button.Type == ButtonType.MenuSimulcastEpisode)
            {
                _selectedItemClassificationAge.gameObject.SetActive(false);
                return;
            }

            _selectedItemClassificationAge.gameObject.SetActive(true);
            // Uses the Media certification when available, otherwise the button's.
            _selectedItemClassificationAge.SetValue(Media?.AmericanCertification ?? _button.AmericanCertification);
        }

        private IEnumerator SetSeenState()
        {
            if (!_selectedItemSeenStatus)
            {
                yield break;
            }

            if (_button.Type == ButtonType.MenuSimulcastEpisode)
            {
                _selectedItemSeenStatus.gameObject.SetActive(false);
            }
            else
            {
                _selectedItemSeenStatus.gameObject.SetActive(true);
                // Waits for the seen-state component, preferring the Media value over the
                // button's.
                yield return _selectedItemSeenStatus.SetValue(Media?.SeenState ?? _button.SeenState);
            }
        }
    }

}
