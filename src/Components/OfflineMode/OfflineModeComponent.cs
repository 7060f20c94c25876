/*
 * Walks the menu tree once and requests every menu, media, picture, soundtrack and setting
 * reachable from it while RvolutionBusiness.Instance.PutRequestResultsInCache is true, then
 * records cache details in the configuration. Start launches DoWork, which clears the previous
 * cache, runs LoadNode from the root and then loads settings. LoadNode recurses through
 * LoadPictureFromButtonsInMenu, which calls LoadNode for each enabled button whose Id is not yet
 * in _scannedGuid, so each button id is followed once. Cancel stops the work and clears the cache.
 * Both paths end by destroying the object, after which WaitUntilDisposed reports whether Cancel
 * ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.OfflineMode
{
    public class OfflineModeComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _disclaimer;
        [SerializeField]
        private Text _message;
        /// <summary>
        /// Ids of buttons already visited; it exists only while DoWork walks the tree and is null
        /// before and after.
        /// </summary>
        private HashSet<Guid> _scannedGuid;
        private bool _isDisposed;
        /// <summary>
        /// The coroutine handle and the iterator are both kept so Cancel can stop the coroutine and
        /// also dispose the iterator itself.
        /// </summary>
        private Coroutine _workCoroutine;
        private IEnumerator _work;
        /// <summary>
        /// Set only by Cancel and reported by WaitUntilDisposed.
        /// </summary>
        private bool _canceled;

        private void Start()
        {
            _workCoroutine = StartCoroutine(_work = DoWork());
        }

        private IEnumerator DoWork()
        {
            // When Cancel disposes this iterator while it is suspended inside the using block, the
            // LoadingItem's Dispose runs.
            using (new LoadingItem())
            {
                _disclaimer.text = LocalizationComponent.TranslateText("OfflineMode.WaitingMessage");

                RvolutionBusiness.Instance.PutRequestResultsInCache = true;

                // Old cache entries and files are removed before the new walk starts.
                ClearAll();

                _scannedGuid = new HashSet<Guid>();

                yield return LoadNode();

                SettingsResult settingsResult = null;

                // Settings are requested after the tree walk, while the cache flag is still on.
                yield return VelmeLin.GetSettings(result => { settingsResult = result; });

                // The flag is turned off before the result is checked, so it ends up off on both
                // success and failure.
                _scannedGuid = null;

                RvolutionBusiness.Instance.PutRequestResultsInCache = false;

                // Cache details are saved only when settings came back with Success; otherwise the
                // configuration keeps the reset state left by ClearAll.
                if(settingsResult != null)
                    if (settingsResult.ErrorCode.Equals(ErrorCode.Success))
                    {
                        // The timestamp is written with the invariant culture, so its format does
                        // not depend on the device locale.
                        RvolutionBusiness.Instance.Configuration.PutInCache = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                        RvolutionBusiness.Instance.Configuration.CacheCollection = RvolutionBusiness.Instance.Collection;
                        RvolutionBusiness.Instance.Configuration.CacheAuthKey = RvolutionBusiness.Instance.AuthKey.ToString();
                        RvolutionBusiness.Instance.SaveConfiguration();
                    }

                // Destroy runs whether or not settings succeeded, and OnDestroy then sets
                // _isDisposed.
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// A null button loads the root: sort and filter menus, demo trailers, the main menu and
        /// the showcase modules. Otherwise the button's type decides what is loaded. If both
        /// results are Success, it then loads the icons of the returned menu's buttons, recursing
        /// into each one, plus the media pictures and collection stats.
        /// </summary>
        public IEnumerator LoadNode(Button button = null)
        {
            // Both results start as Success because only one of them is filled for a given button
            // type; the other must not stop the recursion below.
            MenuResult menuResult = new MenuResult { ErrorCode = ErrorCode.Success};
            MediaResult mediaResult = new MediaResult { ErrorCode = ErrorCode.Success };
            if (button == null)
            {
                yield return VelmeLin.GetMenusSortAndFilters(null);
                yield return VelmeLin.GetAllDemoTrailers(null);
                yield return VelmeLin.GetMenu(MenuName.Main, MenuType.Other, false, result => { menuResult = result; }, false);
                if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                {
                    yield return VelmeLin.GetMenu(MenuName.Main, MenuType.Other, true);
                }
                yield return PutInCacheShowCaseMenu();
            }
            else
            {
                // Example: a Media button leaves menuResult at its default and fills mediaResult
                // from GetMedia, while a DisplayCategory button does the reverse.
                yield return LoadMenusFromButton(button, k => { menuResult = k; });

                yield return LoadMediasFromButton(button, k => { mediaResult = k; });

                if (mediaResult.MediaInfo != null)
                {
                    yield return LoadAssociatedCategories(mediaResult.MediaInfo.Id);
                }

                yield return LoadSoundtrackFromButton(button);

                yield return LoadAnimatedBackgroundFromButton(button);
            }

            // A null or non-Success result stops this node: no pictures, no recursion into child
            // buttons and no stats request.
            if (mediaResult == null || menuResult == null || mediaResult.ErrorCode != ErrorCode.Success ||
                menuResult.ErrorCode != ErrorCode.Success)
                yield break;

            if (menuResult.Menu != null)
            {
                yield return LoadPictureFromButtonsInMenu(menuResult);
            }
            if (mediaResult.MediaInfo != null)
            {
                yield return LoadPosterAndBackgroundFromMedia(mediaResult);
            }
            // Stats are requested once for every node that gets this far, the root included.
            yield return VelmeLin.GetCollectionStats(null);
        }

        private IEnumerator LoadPosterAndBackgroundFromMedia(MediaResult media)
        {
            // _message shows the title currently being processed.
            _message.text = media.MediaInfo.Title;
            Models.SynopsisSettings synoSettings = null;

            // Only TV episodes, movies and trailers have synopsis settings here; other media types
            // get no pictures.
            if (MediaType.TVEpisode.Equals(media.MediaInfo.Type))
                synoSettings = RvolutionBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
            else if (MediaType.Movie.Equals(media.MediaInfo.Type) || MediaType.Trailer.Equals(media.MediaInfo.Type))
                synoSettings = RvolutionBusiness.Instance.ThemeSettings.MovieSynopsisSettings;

            if (synoSettings != null)
            {
                if (media.MediaInfo.Background != null)
                    yield return VelmeLin.GetPicture(media.MediaInfo.Background,
                        PictureTypeEnum.Background,
                        synoSettings.BackgroundWidth,
                        synoSettings.BackgroundHeight);

                if (media.MediaInfo.Poster != null)
                    yield return VelmeLin.GetPicture(media.MediaInfo.Poster,
                        PictureTypeEnum.Poster,
                        synoSettings.PosterWidth,
                        synoSettings.PosterHeight);
            }
        }

        private IEnumerator LoadPictureFromButtonsInMenu(MenuResult menuResult)
        {
            _message.text = string.Empty;
            Models.MenuSettings themeSettings = null;

            // With a null ThemeSettings or no entry for this menu's code, icons are skipped but
            // children are still walked. More than one entry with the same code makes
            // SingleOrDefault throw.
            if (RvolutionBusiness.Instance.ThemeSettings != null)
                themeSettings = RvolutionBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == menuResult.Menu.Code);

            if (menuResult.Menu.Buttons != null)
                foreach (Button b in menuResult.Menu.Buttons)
                {
                    // Disabled buttons and ids already seen are neither fetched nor followed.
                    // Adding the id before recursing keeps a menu that links back to an ancestor
                    // from looping.
                    if (!_scannedGuid.Contains(b.Id) && !b.IsDisabled)
                    {
                        _scannedGuid.Add(b.Id);

                        // Icons starting with "component/Themes/" are not requested; the size
                        // comes from the matching menu settings' TextureSizeInPixel.
                        if (themeSettings != null && b.Icon != null && !b.Icon.StartsWith("component/Themes/"))
                        {
                            _message.text = b.Text;
                            yield return VelmeLin.GetPicture(b.Icon, PictureTypeEnum.Poster,
                                themeSettings.TextureSizeInPixel.x,
                                themeSettings.TextureSizeInPixel.y);
                        }

                        // The walk is depth-first: a button's whole subtree finishes before its
                        // next sibling starts.
                        yield return LoadNode(b);
                    }
                }
        }

        private IEnumerator LoadMenusFromButton(Button button, Action<MenuResult> onMenuResult)
        {
            // Button types not listed here produce no menu request, leaving the caller's default
            // Success result.
            switch (button.Type)
            {
                case ButtonType.DisplayCategory:

                    // Only the first request's result reaches the caller. The second request, made
                    // with the flag true when parental control is configured, is not reported.
                    yield return VelmeLin.GetMenu(button.Id, MenuType.Other, false,
                        result => { onMenuResult?.Invoke(result); });
                    if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                    {
                        yield return VelmeLin.GetMenu(button.Id, MenuType.Other, true);
                    }
                    break;
                case ButtonType.Search:

                    // Search menus are requested by the button's Text rather than its Id.
                    yield return VelmeLin.GetMenu(button.Text, MenuType.Search, false, result => { onMenuResult?.Invoke(result); });
                    if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                    {
                        yield return VelmeLin.GetMenu(button.Text, MenuType.Search, true);
                    }
                    break;
                case ButtonType.Submodule:

                    yield return VelmeLin.GetMenu(button.Id, MenuType.SubModule, false, result => { onMenuResult?.Invoke(result); });
                    if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                    {
                        yield return VelmeLin.GetMenu(button.Id, MenuType.SubModule, true);
                    }
                    break;
                case ButtonType.Category:
                case ButtonType.List:
                case ButtonType.Episode:
                    
                    yield return VelmeLin.GetMenu(button.Id, MenuType.Medias, false, result => { onMenuResult?.Invoke(result); });
                    if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                    {
                        yield return VelmeLin.GetMenu(button.Id, MenuType.Medias, true);
                    }
                    break;

            }
        }

        private IEnumerator LoadMediasFromButton(Button button, Action<MediaResult> onMediaResult)
        { 
            // Media, Trailer and Html buttons fetch media by Id; other types leave the caller's
            // default result.
            switch (button.Type)
            {
                case ButtonType.Media:
                case ButtonType.Trailer:
                case ButtonType.Html:
                    yield return VelmeLin.GetMedia(button.Id, result =>
                    {
                        onMediaResult?.Invoke(result);
                    });
                    break;
            }
        }

        private IEnumerator LoadAnimatedBackgroundFromButton(Button button)
        {
            // Html buttons are not checked here, though LoadSoundtrackFromButton does handle them.
            if (button.Type == ButtonType.Category ||
                button.Type == ButtonType.List ||
                button.Type == ButtonType.Media ||
                button.Type == ButtonType.Episode ||
                button.Type == ButtonType.Trailer)
            {
                yield return RvolutionController.Instance.AnimatedBackgroundManager.CheckAnimatedBackgroundCoroutine(button);
            }
        }

        private IEnumerator LoadAssociatedCategories(Guid mediaId)
        {
            // The result callback does nothing; only the request itself is made.
            yield return VelmeLin.GetAssociatedCategories(mediaId,
                ItemType.Media, k => { });
        }

        private IEnumerator LoadSoundtrackFromButton(Button button)
        {
            switch (button.Type)
            {
                case ButtonType.Trailer:
                case ButtonType.Category:
                case ButtonType.List:
                case ButtonType.Media:
                case ButtonType.Episode:
                case ButtonType.Html:
                    yield return RvolutionController.Instance.SoundtrackHelper.
                        UpdateAndLoadSoundtrackForButton(button);
                    break;
            }
        }

        /// <summary>
        /// Requests the showcase module's menu and then the menu of each recommended module whose
        /// action is Menu. Each menu is requested again with the flag true when parental control is
        /// configured.
        /// </summary>
        private IEnumerator PutInCacheShowCaseMenu()
        {
            ModuleShowcaseResult moduleShowcaseResult = null;

            yield return VelmeLin.GetShowcaseModule(result => { moduleShowcaseResult = result; });

            MenuResult menu = null;

            // A missing showcase result or module is skipped.
            if (moduleShowcaseResult?.ModuleShowcase != null && moduleShowcaseResult.ModuleShowcase.Action == ModuleActionType.Menu)
            {
                yield return VelmeLin.GetMenu(moduleShowcaseResult.ModuleShowcase.Id, MenuType.Other, false, result => { menu = result; });
                if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                {
                    yield return VelmeLin.GetMenu(moduleShowcaseResult.ModuleShowcase.Id, MenuType.Other, true, result => { menu = result; });
                }
            }

            ModulesResult modulesResult = null;

            // Only the Recommended subset is requested.
            yield return VelmeLin.GetModulesForOfflineMode(Rvolution.Api.Common.Requests.ModuleRequestSubSet.Recommended, modules => { modulesResult = modules; });

            if (modulesResult?.Modules != null)
            foreach (var module in modulesResult.Modules)
            {
                if (module.Action == ModuleActionType.Menu)
                {
                    yield return VelmeLin.GetMenu(module.Id, MenuType.Other, false, result => { menu = result; });
                    if (RvolutionBusiness.Instance.IsParentalControlConfigured)
                    {
                        yield return VelmeLin.GetMenu(module.Id, MenuType.Other, true, result => { menu = result; });
                    }
                }
            }
        }

        /// <summary>
        /// The stop can land at any yield, so Cancel clears the partial cache itself and switches
        /// the flag off, since DoWork will not reach its own reset.
        /// </summary>
        public void Cancel()
        {
            _canceled = true;

            if (_workCoroutine != null)
                StopCoroutine(_workCoroutine);
            (_work as IDisposable)?.Dispose();
            ClearAll();
            RvolutionBusiness.Instance.PutRequestResultsInCache = false;
            Destroy(gameObject);
        }

        /// <summary>
        /// Resets the offline-cache fields in the configuration, saves it, and deletes every file
        /// in the request cache folder.
        /// </summary>
        private void ClearAll()
        {
            RvolutionBusiness.Instance.Configuration.ResetOfflineCache();
            RvolutionBusiness.Instance.SaveConfiguration();
            BusinessPath.Instance.DeleteAllFilesInsideFolder(BusinessPath.Instance.RequestCachePath);
        }

        /// <summary>
        /// Polls once per frame until OnDestroy has run, then passes true if Cancel ended the work
        /// or false if DoWork finished on its own.
        /// </summary>
        public IEnumerator WaitUntilDisposed(Action<bool> onCanceled)
        {
            while (!_isDisposed)
                yield return null;

            onCanceled?.Invoke(_canceled);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }
    }
}
