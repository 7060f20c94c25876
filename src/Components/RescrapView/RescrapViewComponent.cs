/*
 * Lets the user pick a search match for one media item and rescrap its metadata with it. Start
 * builds a query from the item's file name, cleaned of excluded words and, for episodes and
 * series, cut before the first season/episode marker. It then runs an id search and a title search
 * with the same text and merges both into the scroll list. Selecting a result stores it and
 * downloads its poster. Save reads that stored result, so a result must be selected first: it asks
 * for a season/episode through a popup when an episode has none, can move the file through
 * MoveNasFileHelper, then rescraps and closes the view.
 */
#pragma warning disable 618

#region using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Assets.Scripts;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.NasHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#endregion

namespace Assets.Scripts.Components.RescrapView
{
    public class RescrapViewComponent : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Item being rescrapped; its Path, Type, Id, Hash and Size feed the query and the rescrap
        /// calls, and Path is replaced after a successful file move.
        /// </summary>
        public MediaScas Media;
        public bool NeedTechnicalInformation;

        #region Views

        /// <summary>
        /// Entry prefab handed to the scroll list on every search, which builds one element per
        /// result from it.
        /// </summary>
        [SerializeField] private GameObject _rescrapResultEntryPrefab;
        [SerializeField] Text _pathtext;
        [SerializeField] Text _titleText;
        [SerializeField] InputField _searchInputField;
        [SerializeField] ScrollListComponent<SearchEntity, RescrapViewComponent> _scrollListScrapResult;
        [SerializeField] Image _poster;

        #endregion

        private ViewComponent _view;
        private bool _started;
        /// <summary>
        /// Query candidate: the cleaned file name, shortened to the part before the season/episode
        /// marker for episodes and series.
        /// </summary>
        private string _title;
        /// <summary>
        /// Poster download now running, kept so the next selection can stop and dispose it.
        /// </summary>
        private IEnumerator _currCoroutine;
        /// <summary>
        /// The prefab's own poster sprite, captured in Start and restored at each search and each
        /// selection.
        /// </summary>
        private Sprite DefaultSprite;
        #endregion

        #region TvShow

        /// <summary>
        /// Season/episode chosen in the popup; while empty, Save on an episode opens the popup
        /// again. A failed rescrap resets it to "".
        /// </summary>
        private string _seasonEpisode;
        /// <summary>
        /// Every season/episode pair found in the file name, handed to the popup as candidates.
        /// </summary>
        public SeasonEpisodeNumber[] _saison;

        #endregion

        /// <summary>
        /// True for the whole of a search, so a second request made meanwhile is dropped rather
        /// than run alongside.
        /// </summary>
        private bool _isSearching;
        /// <summary>
        /// Cleared when each search starts and set only by OnSelectSearchResult.
        /// </summary>
        private SearchEntity _currentSearchEntity;
        /// <summary>
        /// Invoked by FinalizeRescrap after the error count update and before the view closes;
        /// RescrapTvShow adds a listener on each call.
        /// </summary>
        public UnityEvent OnSave;
        public bool MoveFileBeforeRescrap;

        #region Constructor
        // Use this for initialization
        void Start()
        {
            try
            {
                _view = GetComponent<ViewComponent>();
                InitPlaceHolder();
                // Captured before any search or selection can swap the sprite.
                DefaultSprite = _poster.sprite;
                // Each typed character passes through this validator before it enters the field.
                _searchInputField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
                var path = Media.Path;
                // For a series, the path label shows the item's Title rather than its path.
                if (Media.Type == ItemType.Serie)
                {
                    _title = Media.Path;
                    path = Media.Title;
                }

                _pathtext.text = AbstractPathHelper.GetFakePath(path);
                // Last segment after splitting on both separators, e.g.
                // "/media/Show/Show.1x02-03.mkv" gives "Show.1x02-03.mkv"; an empty path gives
                // null, which the next two steps pass on as null.
                var filename = Media.Path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                //dossier ou fichier ?
                filename = Path.GetFileNameWithoutExtension(filename);
                // Sets _title, replacing the value assigned just above for series.
                CleanTitle(filename);

                //tvshow
                if (Media.Type == ItemType.Episode || Media.Type == ItemType.Serie)
                {
                    _titleText.text = LocalizationComponent.TranslateText("RescrapView.CurrentTitle");
                    // Parsed from the raw file name, not the cleaned title, so the marker text may
                    // not appear in _title.
                    _saison = SeasonEpisodeNumber.ParseNumbers(filename);
                    if (_saison != null && _saison.Any())
                    {
                        // Only the part before a range dash is looked up: a DataFound of "1x02-03"
                        // searches for "1x02". With _title "Show 1x02 03" it is found at index 5,
                        // leaving "Show".
                        var episodeStart = _saison[0].DataFound.Split('-')[0];
                        var f = _title.IndexOf(episodeStart, StringComparison.Ordinal);

                        // A marker at index 0 or one not found (-1) leaves the title whole, so the
                        // query is never cut to nothing.
                        if (f > 0 && f < _title.Length)
                            _title = _title.Substring(0, f).Trim();
                    }
                }

                if (!string.IsNullOrEmpty(_title))
                {
                    // Text before the first parenthesis, e.g. "Movie (2010)" gives "Movie"; with
                    // an empty title the field keeps its prefab text.
                    _searchInputField.text = _title.Split('(')[0].Trim();
                }
                _scrollListScrapResult.EmptyMessage?.SetMessage("RescrapView.NoResultDisclaimer");

                // Stays false if anything above throws, so EndEdit never starts a search for a
                // view that failed to set up.
                _started = true;
            }
            catch (Exception ex)
            {
                // The view is destroyed and only the message is logged.
                Cancel();
                Debug.LogError(ex.Message);
            }

            // Initial search with whatever query the steps above left in the field.
            SearchByByIdAndTitleCoroutine();
        }


        /// <summary>
        /// Clean Title
        /// </summary>
        /// <param name="filename"></param>
        private void CleanTitle(string filename)
        {
            var tm = new TitleCleaner();
            tm.InitExclusionList(RvolutionBusiness.Instance.Settings.ExcludedWords, false);
            _title = tm.CleanMovieTitle(filename);
        }
        #endregion

        #region Public methodes

        /// <summary>
        /// Start the search by id and by title
        /// </summary>
        /// <returns></returns>
        public void SearchByByIdAndTitleCoroutine()
        {
            StartCoroutine(SearchByIdAndTitleCoroutine());
        }
        #endregion

        #region Private methodes

        /// <summary>
        /// Search by Id or by Title
        /// </summary>
        /// <returns></returns>
        public IEnumerator SearchByIdAndTitleCoroutine()
        {
            // Requests made while a search runs, such as EndEdit, are ignored rather than queued.
            if (_isSearching)
                yield break;

            _isSearching = true;
            _poster.sprite = DefaultSprite;
            _currentSearchEntity = null;
            // Reinitialized with the entry prefab and this component as owner before any new
            // results arrive.
            _scrollListScrapResult.Init(_rescrapResultEntryPrefab, this);
            _scrollListScrapResult.EmptyMessage?.SetMessage("RescrapView.Searching");
            _scrollListScrapResult.EmptyMessage?.gameObject?.SetActive(true);

            var result = new List<SearchEntity>();
            // Id search runs first and title search second, both on the same text; results are
            // joined in that order, and a failed or empty search adds nothing.
            yield return StartCoroutine(SearchById(k => { if (k != null) result.AddRange(k); }, true));
            yield return StartCoroutine(SearchByTitle(k => { if (k != null) result.AddRange(k); }));

            _scrollListScrapResult.Add(result.ToArray());
            // Switched back from the searching text once the results are added.
            _scrollListScrapResult.EmptyMessage?.SetMessage("RescrapView.NoResultDisclaimer");
            _isSearching = false;
        }

        /// <summary>
        /// Search
        /// </summary>
        private IEnumerator SearchByTitle(Action<SearchEntity[]> titleResult, bool purge = false)
        {
            ScrapSearchResult searchResults = null;
            // The query is passed in the title slot with no id, the mirror of SearchById; a null
            // or unsuccessful result skips the callback.
            yield return VelmeLin.ScrapSearch(null, _searchInputField.text, Media.Type, result => searchResults = result);
            if (searchResults == null || searchResults.ErrorCode != ErrorCode.Success) yield break;
            titleResult?.Invoke(searchResults.SearchEntities);
        }

        /// <summary>
        /// Search
        /// </summary>
        private IEnumerator SearchById(Action<SearchEntity[]> idResult, bool purge = false)
        {
            ScrapSearchResult searchResults = null;
            // The query is passed in the id slot with no title; a null or unsuccessful result
            // leaves the callback uncalled.
            yield return VelmeLin.ScrapSearch(_searchInputField.text, null, Media.Type, result => searchResults = result);
            if (searchResults == null || searchResults.ErrorCode != ErrorCode.Success) yield break;

            idResult?.Invoke(searchResults.SearchEntities);
        }

        #endregion

        #region Events methodes
        /// <summary>
        /// On Select search entity
        /// </summary>
        /// <param name="element"></param>
        public void OnSelectSearchResult(AbstractScrollListElementComponent<SearchEntity, RescrapViewComponent> element)
        {
            // A null element changes neither the selection nor the poster.
            if (element == null) return;

            _currentSearchEntity = element.Model;
            // A downloaded poster's texture is destroyed as the default sprite replaces it, since
            // nothing else holds it afterwards; the default sprite's texture belongs to the prefab
            // and must survive. Downloaded textures are not freed by Unity on their own.
            if (_poster.sprite != DefaultSprite)
                Destroy(_poster.sprite.texture);
            _poster.sprite = DefaultSprite;
            // Stops any poster download still running so a slow earlier one cannot overwrite the
            // newly selected poster. A stopped routine runs none of its finally blocks, so it is
            // disposed too, which releases its loading item.
            if (_currCoroutine != null)
            {
                StopCoroutine(_currCoroutine);
                (_currCoroutine as IDisposable)?.Dispose();
                _currCoroutine = null;
            }
            // A result without a poster keeps the default sprite.
            if (!string.IsNullOrEmpty(_currentSearchEntity.Poster))
            {
                // Stored before starting so the next selection can stop this exact routine.
                _currCoroutine = OnSelectSearchResultCoroutine(_currentSearchEntity.Poster);
                StartCoroutine(_currCoroutine);
            }

            NavigationController.Instance.Refresh(false);
        }

        private IEnumerator OnSelectSearchResultCoroutine(string poster)
        {
            // The loading item is disposed when the block exits, whether by the early break,
            // normal completion or Dispose from OnSelectSearchResult.
            using (new LoadingItem())
            {
                Texture2D texture = null;
                // Requested at 300 by 400; the callback leaves texture null on failure.
                yield return RvolutionBusiness.Instance.DownloadPicture(poster, 300, 400, k => texture = k);
                if (texture == null) yield break;

                // The sprite it replaces is always the default one, which OnSelectSearchResult put
                // back after destroying the previous download's texture.
                yield return null;
                // Sprite covers the whole texture, centred pivot, one pixel per unit.
                var spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
                _poster.sprite = spr;
            }
        }
        #endregion

        #region Rescrap methodes

        /// <summary>
        /// Cancel
        /// </summary>
        public void Cancel()
        {
            // Used both to close without saving and to close after a finished rescrap or a failed
            // move.
            Destroy(gameObject);
        }

        /// <summary>
        /// Save Media
        /// </summary>
        public void Save()
        {
            // Episodes need a season/episode: the popup calls back through SetSeasonEpisode, which
            // sets the value and calls Save again, so the second pass goes on to SaveCoroutine. An
            // empty validated value reopens the popup.
            if (Media.Type == ItemType.Episode && string.IsNullOrEmpty(_seasonEpisode))
            {
                StartCoroutine(ShowSeasonEpisodePopup());
                return;
            }

            StartCoroutine(SaveCoroutine());
        }

        private IEnumerator ShowSeasonEpisodePopup()
        {
            RescrapTvShowComponent tmp = null;
            // If the popup cannot be created, nothing is saved and no message is shown.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<RescrapTvShowComponent>("ContextualViews/Rescrap/OutlinedRescrapTvShowPopup", result => tmp = result);
            if (tmp == null) yield break;
            // Pre-filled with the selected result and the pairs parsed from the file name.
            tmp.Init(_currentSearchEntity.Id, _currentSearchEntity.Title, _saison);
            tmp.OnValidate += SetSeasonEpisode;
        }
        private void SetSeasonEpisode(string value)
        {
            _seasonEpisode = value;
            // Re-enters Save with the value now set.
            Save();
        }
        private IEnumerator SaveCoroutine()
        {
            const string prefab = "ContextualViews/PopupWindows/LoadingOverlay";
            // The chosen season/episode goes onto the entity, which both the move helper and
            // RescrapVideo read.
            if (Media.Type == ItemType.Episode)
                _currentSearchEntity.SeasonAndEpisode = _seasonEpisode;

            LoadingOverlayComponent overlay = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>(prefab, result => overlay = result);
            // Without an overlay the save stops before any move or rescrap.
            if (overlay == null) yield break;

            /// change the path of the media before rescrape if needed
            if (MoveFileBeforeRescrap)
            {
                string newFilePath = null;
                var errorCode = ErrorCode.Error;
                ButtonRefresh[] buttonsToRefresh = null;

                // Move target name is the title plus year when present, e.g. "Alien" and "1979"
                // give "Alien (1979)"; a blank year adds nothing.
                var title = _currentSearchEntity.Title;
                if (!string.IsNullOrWhiteSpace(_currentSearchEntity.Year))
                {
                    title += " (" + _currentSearchEntity.Year + ")";
                }

                var moveFileHelper = new MoveNasFileHelper(Media.Id, Media.Type, Media.Path, title, _currentSearchEntity.SeasonAndEpisode);
                // The locals keep their defaults (Error, null path, no buttons) if the callback
                // never runs.
                yield return moveFileHelper.Execute((path, error, buttons) =>
                {
                    newFilePath = path;
                    errorCode = error;
                    buttonsToRefresh = buttons;
                });

                switch (errorCode)
                {
                    case ErrorCode.Success:
                        // A successful move that returns no path refreshes any buttons, shows an
                        // error notification and finalizes without rescrapping.
                        if (string.IsNullOrWhiteSpace(newFilePath))
                        {
                            if (buttonsToRefresh != null)
                            {
                                yield return RvolutionController.Instance.ApplyButtonRefresh(buttonsToRefresh);
                            }

                            NotificatorComponent.Instance.Show("Notifications.SCAS", NotificationType.Error);
                            yield return FinalizeRescrap(overlay);
                            yield break;
                        }

                        ChangeVideoPathResult result = null;
                        // The call's result is left unread, and Media.Path takes the new path so
                        // the rescrap below uses it.
                        yield return VelmeLin.ChangeVideoPath(Media.Path, newFilePath, (k) => result = k);

                        Media.Path = newFilePath;
                        break;

                    // Both codes show the same scrap-request message; codes not listed here show
                    // nothing but still end the save below.
                    case ErrorCode.Error:
                    case ErrorCode.ScrapRequestError:
                        NotificatorComponent.Instance.Show("Messages.ScrapRequestError", NotificationType.Error);
                        break;

                    case ErrorCode.BadHostName:
                        NotificatorComponent.Instance.Show("MountErrorCode.BadHostName", NotificationType.Error);
                        break;

                    case ErrorCode.MissingMedia:
                        NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.ErrorMissingMedia"), Media.Path) , NotificationType.Error);
                        break;
                    case ErrorCode.CantDialogWithRvolutionServer:
                        NotificatorComponent.Instance.Show("Messages.CantDialogWithValvatroNas", NotificationType.Error);
                        break;

                    case ErrorCode.CantMoveFile:
                        NotificatorComponent.Instance.Show("Messages.CantMoveFile", NotificationType.Error);
                        break;
                }

                // Any non-success outcome removes the overlay and closes the view without
                // rescrapping.
                if (errorCode != ErrorCode.Success)
                {
                    overlay.Destroy();
                    Cancel();
                    yield break;
                }
            }

            switch (Media.Type)
            {
                // Movies and videos are both rescrapped as movies.
                case ItemType.Movie:
                case ItemType.Video:
                    yield return RescrapItem(ItemType.Movie, overlay);
                    break;
                case ItemType.Episode:
                    yield return RescrapItem(ItemType.Episode, overlay);
                    break;
                case ItemType.Serie:
                    yield return RescrapItem(ItemType.Serie, overlay);
                    break;
            }
        }

        private IEnumerator RescrapItem(ItemType itemType, LoadingOverlayComponent overlay)
        {
            // Starts as a failure so that a call which never reports back takes the error path.
            var scrapResult = new RescrapVideoResult { ErrorCode = ErrorCode.Error };
            if (itemType == ItemType.Serie)
            {
                // Series use their own request, converted into the same result shape as videos.
                yield return RescrapTvShow(result => scrapResult = result);
            }
            else
            {
                yield return VelmeLin.RescrapVideo(Media.Path
                    , Media.Hash
                    , null
                    , _currentSearchEntity
                    , Media.Size
                    , itemType
                    , result => scrapResult = result);
            }

            // On failure the overlay goes but the view stays open, and the season/episode is
            // cleared so the next Save asks for it again.
            if (scrapResult == null || scrapResult.ErrorCode != ErrorCode.Success)
            {
                DisplayResultMessage(scrapResult);
                _seasonEpisode = "";
                overlay.Destroy();
                yield break;
            }
            // On success buttons refresh, the view finalizes and closes, and the message is still
            // shown because Destroy takes effect only at the end of the frame.
            yield return RvolutionController.Instance.ApplyButtonRefresh(scrapResult.ButtonToRefresh);
            yield return FinalizeRescrap(overlay);
            DisplayResultMessage(scrapResult);
        }

        private IEnumerator FinalizeRescrap(LoadingOverlayComponent overlay)
        {
            // The error count update finishes before OnSave listeners run and before the overlay
            // and view are destroyed.
            yield return RvolutionController.Instance.MediaScasErrorManagerComponent.UpdateMediaScasErrorCount(null);
            OnSave?.Invoke();
            overlay.Destroy();
            Cancel();
        }

        private void DisplayResultMessage(RescrapVideoResult scrapResult)
        {
            // Checked in order: null result, EpisodeNotFound, CantMoveFile, any other failure,
            // then success.
            if (scrapResult == null)
            {
                NotificatorComponent.Instance.Show("Messages.ScrapRequestError", NotificationType.Error);
                return;
            }
            if (scrapResult.ErrorCode == ErrorCode.EpisodeNotFound)
            {
                NotificatorComponent.Instance.Show("Messages.EpisodeNotFound", NotificationType.Error);
                return;
            }
            if (scrapResult.ErrorCode == ErrorCode.CantMoveFile)
            {
                NotificatorComponent.Instance.Show("Messages.CantMoveFile", NotificationType.Error);
                return;
            }
            if (scrapResult.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Messages.ScrapRequestError", NotificationType.Error);
                return;
            }

            if (scrapResult.ErrorCode == ErrorCode.Success)
                NotificatorComponent.Instance.Show("Messages.ThanksForScraping", NotificationType.Information);
        }

        private IEnumerator RescrapTvShow(Action<RescrapVideoResult> onResult)
        {
            RescrapTvShowResult rescrapResult = null;
            // Sends the selected result's year, title and id along with the media id.
            yield return VelmeLin.RescrapTvShow(_currentSearchEntity.Year, _currentSearchEntity.Title, Media.Id, _currentSearchEntity.Id, result => rescrapResult = result);
            // Added whatever the result, so each attempt adds one more NotificatorShow call to the
            // next OnSave.
            OnSave.AddListener(() => RvolutionController.Instance.NotificatorShow());
            if (rescrapResult == null)
            {
                onResult?.Invoke(null);
                yield break;
            }
            // Only the buttons and error code carry over into the video result shape.
            onResult?.Invoke(new RescrapVideoResult
            {
                ButtonToRefresh = rescrapResult.ButtonToRefresh,
                ErrorCode = rescrapResult.ErrorCode
            });
        }
        #endregion

        #region Search methodes

        /// <summary>
        /// Init place holder
        /// </summary>
        private void InitPlaceHolder()
        {
            var textplaceHolder = _searchInputField.placeholder.GetComponent<Text>();
            // The placeholder text is used as a translation key and ", TMDb ID" is appended to
            // what it returns.
            textplaceHolder.text = LocalizationComponent.TranslateText(textplaceHolder.text) + ", TMDb ID";
        }

        /// <summary>
        /// End of edition: launch the search
        /// </summary>
        public void EndEdit()
        {
            // An edit ended by cancelling, or any edit before Start finishes, does not search.
            if (!_searchInputField.wasCanceled && _started)
            {
                SearchByByIdAndTitleCoroutine();
            }
        }
        #endregion
    }
}
