/*
 * Shows subtitles that can be downloaded for one media item, grouped by the user's preferred
 * subtitle languages, each with a flag tab. Start reads the language order from settings and
 * builds a fixed row of flag tabs. It then searches for the first language. Left and right input
 * or a tab click moves the selected index, scrolls the tab window, and restarts the search, whose
 * filtered and ranked results are cached per language. Choosing a result runs a download routine
 * that mounts the media's folder, saves the subtitle file there, and registers it on the media.
 * Cancel stops both routines and destroys the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine.UI;
using UnityEngine;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.EditMedia;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Subtitles
{
    public class DownloadSubtitleComponent : MonoBehaviour
    {
        [SerializeField] private Text _languageTitle;

        [SerializeField] private DownloadSubtitleScrollList _subtitlesScrollList;

        [SerializeField] private Transform _flagsTabContainer;

        [SerializeField] private Transform _flagSelector;

        [SerializeField] private CanvasGroup _flagArrowsCvsGroup;

        [SerializeField] private GameObject _leftArrow;

        [SerializeField] private GameObject _rightArrow;

        [SerializeField] private LanguageSelectAsset _fallbackLanguagesResource;

        /// <summary>
        /// Must be set through SetSourceButton before Start runs, because the first search reads
        /// its Id and Type without any delay.
        /// </summary>
        private Button _mediaButtonSource;
        /// <summary>
        /// Ranked results keyed by the language code of the tab that produced them. Revisiting a
        /// tab reuses these results instead of querying again, so later changes to the AI or
        /// hearing-impaired settings do not affect entries already cached.
        /// </summary>
        private Dictionary<string, SearchSubtitleElement[]> _allSubtitlesCache;
        private string[] _userLanguages;

        /// <summary>
        /// Always holds _maxFlag tabs once InitFlags has run; tabs beyond the number of languages
        /// stay disabled.
        /// </summary>
        private List<DownloadSubtitleFlagTab> _flagTabs;
        /// <summary>
        /// Position of the selected language in _userLanguages, not in _flagTabs.
        /// </summary>
        private int _flagIndex;
        /// <summary>
        /// Index in _userLanguages of the language shown by the first tab, so tab i displays
        /// language _flagIndexOffset + i.
        /// </summary>
        private int _flagIndexOffset;
        private int _maxFlag = 11;

        private string _currentLanguage;
        /// <summary>
        /// Set while a download runs so DownloadSubtitle ignores further requests until the
        /// routine's finally block clears it.
        /// </summary>
        private bool _downloadingSubtitle;
        private IEnumerator _searchSubtitlesRoutine;
        private IEnumerator _downloadSubtitleRoutine;

        public void SetSourceButton(Button button)
        {
            _mediaButtonSource = button;
        }

        /// <summary>
        /// The cache must exist and the tabs must be built before _currentLanguage is read from the
        /// selected tab. The first search passes false to skip the debounce delay.
        /// </summary>
        private void Start()
        {
            _allSubtitlesCache = new Dictionary<string, SearchSubtitleElement[]>();

            _subtitlesScrollList.Init(Resources.Load("ContextualViews/DownloadSubtitle/DownloadSubtitleElement") as GameObject, this);

            InitUserLanguages();
            InitFlags();
            InitializeHorizontalFlagNavigation();
            _currentLanguage = _flagTabs[_flagIndex].GetLanguage();
            _searchSubtitlesRoutine = SearchSubtitlesCoroutine(false);
            StartCoroutine(_searchSubtitlesRoutine);
        }

        private void InitUserLanguages()
        {
            // The setting is a comma-separated list of codes; for example "fr, en ,de" becomes
            // ["fr","en","de"].
            _userLanguages = Assets.Scripts.Business.RvolutionBusiness.Instance.Settings.SubtitlesLanguageOrder.Split(',').Select(k => k.Trim()).ToArray();
        }

        private void InitFlags()
        {
            string[] languages = GetLanguages();

            _flagTabs = new List<DownloadSubtitleFlagTab>();

            // Exactly _maxFlag tabs are created whatever the language count; with 3 languages,
            // tabs 3 to 10 are disabled.
            for (int i = 0; i < _maxFlag; i++)
            {
                GameObject flagTabGo = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/FlagTab"), _flagsTabContainer) as GameObject;

                GridElement gridElement = flagTabGo.GetComponent<GridElement>();

                if (gridElement)
                {
                    gridElement.Parent = _flagsTabContainer.GetComponent<RectTransform>();
                }

                DownloadSubtitleFlagTab flagTab = flagTabGo.GetComponent<DownloadSubtitleFlagTab>();

                flagTab.OnClick += FlagTabClicked;

                if (i < languages.Length)
                {
                    flagTab.SetLanguage(languages[i]);
                }
                else
                {
                    flagTab.Disable();
                }

                _flagTabs.Add(flagTab);
            }

            // Arrows appear only when the languages do not all fit. The left arrow starts hidden
            // because the window starts at offset 0.
            if (languages.Length > _maxFlag)
            {
                _flagArrowsCvsGroup.interactable = true;
                _flagArrowsCvsGroup.alpha = 1;
                _leftArrow.SetActive(false);
            }
            else
            {
                _flagArrowsCvsGroup.interactable = false;
                _flagArrowsCvsGroup.alpha = 0;
            }
        }

        private void FlagTabClicked(string language)
        {
            // The clicked tab reports its language code, which is mapped back to its position in
            // the full language list.
            _flagIndex = _userLanguages.ToList().IndexOf(language);
            SetFlagLanguage();
        }

        private void InitializeHorizontalFlagNavigation()
        {
            // These are static events, so Cancel must remove the handlers or they would keep
            // calling into a destroyed component.
            InputsController.OnRight += SelectNextFlag;
            InputsController.OnLeft += SelectPreviousFlag;
        }

        public void SelectPreviousFlag()
        {
            _flagIndex--;
            // Clamping makes pressing left on the first language or right on the last one reselect
            // the same index, which still restarts the search.
            _flagIndex = Mathf.Clamp(_flagIndex, 0, _userLanguages.Length - 1);
            SetFlagLanguage();
        }

        public void SelectNextFlag()
        {
            _flagIndex++;
            _flagIndex = Mathf.Clamp(_flagIndex, 0, _userLanguages.Length - 1);
            SetFlagLanguage();
        }

        private void SetFlagLanguage()
        {
            // Scrolls the visible window by at most one step so the selection stays on screen.
            // With 11 tabs, offset 0 and index 11, the gap is 11 > 10, so the offset becomes 1 and
            // the selection sits on tab 10. Moving left below the offset pulls the window back by
            // one.
            if (_flagIndex > _flagIndexOffset)
            {
                if ((Mathf.Abs(_flagIndexOffset - _flagIndex) > _maxFlag - 1))
                {
                    _flagIndexOffset++;
                }

                RefreshFlags();
            }
            else if (_flagIndex < _flagIndexOffset)
            {
                _flagIndexOffset--;
                RefreshFlags();
            }

            // The right arrow stays visible while languages remain past the window; with 14
            // languages and 11 tabs, that holds for offsets 0 to 2.
            _leftArrow.SetActive(_flagIndexOffset != 0);
            _rightArrow.SetActive(_flagIndexOffset < _userLanguages.Length - _flagTabs.Count);
            _flagSelector.GetComponent<RectTransform>().anchoredPosition =
                _flagTabs[_flagIndex - _flagIndexOffset].GetComponent<RectTransform>().anchoredPosition;

            _currentLanguage = _flagTabs[_flagIndex - _flagIndexOffset].GetLanguage();

            // Stopping the previous search before starting a new one keeps a slower reply for an
            // old language out of the shared list and cache.
            StopAndRelease(_searchSubtitlesRoutine);

            _searchSubtitlesRoutine = SearchSubtitlesCoroutine();
            StartCoroutine(_searchSubtitlesRoutine);
        }

        private void RefreshFlags()
        {
            string[] languages = GetLanguages();

            for (int i = 0; i < _maxFlag; i++)
            {
                // Reassigns languages to the existing tabs from the current offset instead of
                // creating new ones.
                DownloadSubtitleFlagTab flagTab = _flagTabs[i];

                if (i < languages.Length)
                {
                    flagTab.SetLanguage(languages[_flagIndexOffset + i]);
                }
                else
                {
                    flagTab.Disable();
                }
            }
        }

        private string[] GetLanguages()
        {
            return _userLanguages;
        }

        /// <summary>
        /// Both routines are disposed as well as stopped, so their loading items and mounted path
        /// are released before the object is destroyed.
        /// </summary>
        public void Cancel()
        {
            InputsController.OnRight -= SelectNextFlag;
            InputsController.OnLeft -= SelectPreviousFlag;

            StopAndRelease(_downloadSubtitleRoutine);
            StopAndRelease(_searchSubtitlesRoutine);

            Destroy(gameObject);
        }

        /// <summary>
        /// A stopped routine runs none of its finally blocks, so it is disposed too, which releases
        /// its loading item and mounted path.
        /// </summary>
        private void StopAndRelease(IEnumerator routine)
        {
            if (routine != null)
            {
                StopCoroutine(routine);
                (routine as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Only a result set that was actually received is cached. A failed request leaves the
        /// language uncached, so the next visit to that tab retries.
        /// </summary>
        public IEnumerator SearchSubtitlesCoroutine(bool delayBeforeRequest = true)
        {
            _subtitlesScrollList.Clear(false);

            SetLanguageTitle();

            if (_allSubtitlesCache.ContainsKey(_currentLanguage))
            {
                _subtitlesScrollList.Add(_allSubtitlesCache[_currentLanguage]);
                _subtitlesScrollList.SelectFirstElement();

                yield break;
            }

            // Each flag change restarts this routine, so the half-second wait lets quick
            // navigation stop it before any request is sent.
            if (delayBeforeRequest)
            {
                yield return new WaitForSeconds(0.5f);
            }

            using (new LoadingItem())
            {
                SearchSubtitlesResult result = null;

                // MiniboxAudio buttons are searched as Media; every other button type is cast
                // directly to the matching ItemType.
                ItemType itemType = _mediaButtonSource.Type == ButtonType.MiniboxAudio
                    ? ItemType.Media
                    : (ItemType)_mediaButtonSource.Type;

                yield return VelmeLin.SearchSubtitle(_mediaButtonSource.Id, itemType, PrepareLanguagesForSearch(), k =>
                {
                    result = k;
                });

                if (result == null)
                {
                    yield break;
                }

                string mediaPath = result.ItemPath;
                SearchSubtitleElement[] subtitlesFound = result.SearchSubtitleElements;

                // Filtering happens before ranking and caching, so hidden kinds never reach the
                // list.
                if (!RvolutionBusiness.Instance.Settings.ShowAiSubtitles)
                {
                    subtitlesFound = subtitlesFound.Where(k => !k.IsAiTranslated).ToArray();
                }

                if (!RvolutionBusiness.Instance.Settings.ShowHearingImpairedSubtitles)
                {
                    subtitlesFound = subtitlesFound.Where(k => !k.IsHearingImpairedCompliant).ToArray();
                }

                subtitlesFound = ReorderSubtitlesFound(subtitlesFound);

                _subtitlesScrollList.Add(subtitlesFound);

                _allSubtitlesCache.Add(_currentLanguage, subtitlesFound);
                _subtitlesScrollList.SelectFirstElement();
            }
        }

        private string PrepareLanguagesForSearch()
        {
            // Some codes are expanded to several regional variants the search accepts, for example
            // "PT" becomes "pt-pt,pt-br". Other codes pass through lowercased.
            string currentLanguage = _currentLanguage.ToLowerInvariant();

            switch (currentLanguage)
            {
                case "pt": return "pt-pt,pt-br";
                case "zh": return "zh-cn,zh-tw";
                case "no": return "no,nb";
                default: return currentLanguage;
            }
        }

        /// <summary>
        /// Values that do not parse are replaced with "0" first, so the Parse calls in the ranking
        /// below cannot fail. Results are then placed in tiers: hearing-impaired (only when shown),
        /// found by hash, trusted, more than one vote, exactly one vote, and the rest by downloads.
        /// Within each tier, rating comes first and downloads break ties.
        /// </summary>
        private SearchSubtitleElement[] ReorderSubtitlesFound(SearchSubtitleElement[] subtitlesFound)
        {
            foreach (SearchSubtitleElement subtitleFound in subtitlesFound)
            {
                subtitleFound.Note = float.TryParse(subtitleFound.Note, out float _) ? subtitleFound.Note : "0";
                subtitleFound.NumberOfVotes = int.TryParse(subtitleFound.NumberOfVotes, out int _) ? subtitleFound.NumberOfVotes : "0";
                subtitleFound.NumberOfDownload = int.TryParse(subtitleFound.NumberOfDownload, out int _) ? subtitleFound.NumberOfDownload : "0";
            }

            List<SearchSubtitleElement> orderedSubtitles = new List<SearchSubtitleElement>();

            List<SearchSubtitleElement> subtitlesFoundList = subtitlesFound.ToList();

            if (RvolutionBusiness.Instance.Settings.ShowHearingImpairedSubtitles)
            {
                // Each tier query is lazy and reads subtitlesFoundList when enumerated, after
                // earlier tiers have removed their elements. An entry that is both found by hash
                // and trusted therefore appears only in the hash tier.
                IOrderedEnumerable<SearchSubtitleElement> hearingImpairedSubtitles = subtitlesFoundList?.Where(k => k.IsHearingImpairedCompliant).OrderByDescending(k => float.Parse(k.Note))
                    .ThenByDescending(k => int.Parse(k.NumberOfDownload));

                ConsiderSubtitlesFound(hearingImpairedSubtitles, subtitlesFoundList, orderedSubtitles);
            }

            IOrderedEnumerable<SearchSubtitleElement> subtitlesFoundByHash = subtitlesFoundList?.Where(k => k.IsFoundByHash).OrderByDescending(k => float.Parse(k.Note))
                .ThenByDescending(k => int.Parse(k.NumberOfDownload));

            ConsiderSubtitlesFound(subtitlesFoundByHash, subtitlesFoundList, orderedSubtitles);

            IOrderedEnumerable<SearchSubtitleElement> trustedSubtitles = subtitlesFoundList?.Where(k => k.FromTrusted).OrderByDescending(k => float.Parse(k.Note))
                .ThenByDescending(k => int.Parse(k.NumberOfDownload));

            ConsiderSubtitlesFound(trustedSubtitles, subtitlesFoundList, orderedSubtitles);

            IOrderedEnumerable<SearchSubtitleElement> withVotes = subtitlesFoundList?.Where(k => int.Parse(k.NumberOfVotes) > 1).OrderByDescending(k => float.Parse(k.Note))
                .ThenByDescending(k => int.Parse(k.NumberOfDownload));

            ConsiderSubtitlesFound(withVotes, subtitlesFoundList, orderedSubtitles);

            // Entries with more than one vote were already removed, so this tier only catches
            // entries with exactly one vote.
            IOrderedEnumerable<SearchSubtitleElement> withVotesZero = subtitlesFoundList?.Where(k => int.Parse(k.NumberOfVotes) > 0).OrderByDescending(k => float.Parse(k.Note))
                .ThenByDescending(k => int.Parse(k.NumberOfDownload));

            ConsiderSubtitlesFound(withVotesZero, subtitlesFoundList, orderedSubtitles);

            // Whatever no tier claimed is appended, ordered by download count alone.
            orderedSubtitles.AddRange(subtitlesFoundList.OrderByDescending(k => int.Parse(k.NumberOfDownload)));

            return orderedSubtitles.ToArray();
        }

        /// <summary>
        /// Copying into result happens before removal from source, so the tier's contents are taken
        /// before the list they come from shrinks. Removing them keeps each element from appearing
        /// in more than one tier.
        /// </summary>
        private void ConsiderSubtitlesFound(IOrderedEnumerable<SearchSubtitleElement> subtitlesProcessed, List<SearchSubtitleElement> source, List<SearchSubtitleElement> result)
        {
            if (subtitlesProcessed?.Any() != true)
            {
                return;
            }

            result.AddRange(subtitlesProcessed);

            foreach (SearchSubtitleElement subtitleFound in subtitlesProcessed)
            {
                source.Remove(subtitleFound);
            }
        }

        /// <summary>
        /// Tries the culture's native name first. For Arabic, Persian and Khmer it shows the
        /// English name instead. If the code is not a known culture, it falls back to the asset's
        /// language list. If that lookup finds no entry, the resulting exception leads to the
        /// uppercased current code, even when a custom language was passed.
        /// </summary>
        public void SetLanguageTitle(string customLanguage = null)
        {
            try
            {
                CultureInfo ci = CultureInfo.CreateSpecificCulture(customLanguage ?? _currentLanguage);

                _languageTitle.text = ci.NativeName;

                if (ci.TextInfo.IsRightToLeft)
                {
                    _languageTitle.text = ConvertRTL(ci.NativeName);
                }

                if (ci.TwoLetterISOLanguageName == "ar" || ci.TwoLetterISOLanguageName == "fa" ||
                    ci.TwoLetterISOLanguageName == "km")
                {
                    _languageTitle.text = ci.EnglishName;
                }
            }
            catch
            {
                try
                {
                    _languageTitle.text = _fallbackLanguagesResource.Languages
                        .Where(k => k.Code.ToLowerInvariant() == (customLanguage ?? _currentLanguage).ToLowerInvariant()).FirstOrDefault().Name;
                }
                catch
                {
                    _languageTitle.text = _currentLanguage.ToUpperInvariant();
                }
            }
        }

        /// <summary>
        /// Splits on parentheses and reverses the characters of each part. An input "abc (xy)"
        /// gives parts " cba" and "yx", returned as "(yx)  cba". Any part count other than two
        /// returns just the first reversed part.
        /// </summary>
        private string ConvertRTL(string input)
        {
            string[] words = input.Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < words.Length; i++)
            {
                words[i] = new string(words[i].Reverse().ToArray());
            }

            if (words.Length != 2)
            {
                return words[0];
            }

            return "(" + words[1] + ") " + words[0];
        }

        public IEnumerator DownloadSubtitleCoroutine(Button button, SearchSubtitleElement subtitleChosen)
        {
            using (new LoadingItem())
            {
                // Created before the try so the finally block can always dispose it, including
                // when the routine exits early or is disposed by StopAndRelease.
                MountResult mountResult = new MountResult();

                try
                {
                    _downloadingSubtitle = true;

                    MediaResult mediaResult = null;

                    yield return VelmeLin.GetMedia(_mediaButtonSource.Id, k =>
                    {
                        mediaResult = k;
                    });

                    if (mediaResult == null)
                    {
                        yield break;
                    }

                    if (mediaResult.ErrorCode != ErrorCode.Success)
                    {
                        yield break;
                    }

                    // The contextual path helper is asked to mount the media's location. The
                    // subtitle file is written under MountedPath, so a null path stops the routine
                    // after telling the user.
                    yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(mediaResult.MediaInfo.Path, true, cmp =>
                    {
                        mountResult.CopyFrom(cmp);
                    });
                    
                    if (mountResult.MountedPath == null)
                    {
                        NotificatorComponent.Instance.Show(
                            string.Format(LocalizationComponent.TranslateText("Messages.PathNotFound"),
                                          mediaResult.MediaInfo.Path),
                            NotificationType.Error);

                        yield break;
                    }

                    GetSubtitleDownloadLinkResult subtitleDownloadLinkResult = null;

                    yield return VelmeLin.GetSubtitleDownloadLink(subtitleChosen.IDSubtitleFile, k =>
                    {
                        subtitleDownloadLinkResult = k;
                    });

                    if (subtitleDownloadLinkResult == null
                        || subtitleDownloadLinkResult.ErrorCode != ErrorCode.Success
                        || string.IsNullOrWhiteSpace(subtitleDownloadLinkResult.SubtitleDownloadLink))
                    {
                        yield break;
                    }

                    // The chosen subtitle's language code decides both the culture name passed to
                    // the scraper and the two-letter code registered on the media afterwards.
                    CultureInfo subtitleCultureInfo = CultureInfo.CreateSpecificCulture(subtitleChosen.Language);

                    if (subtitleCultureInfo == null)
                    {
                        yield break;
                    }

                    ErrorCode errorCode = ErrorCode.UnexpectedError;
                    SubtitlesScraper scraper = new SubtitlesScraper();

                    // The download runs on a worker thread and its outcome is written to
                    // errorCode. Until then errorCode stays UnexpectedError, which leads to the
                    // file-not-found message.
                    ThreadedMethod threadedMethod = new ThreadedMethod(() =>
                    {
                        errorCode = scraper.DownloadSubtitle(
                        subtitleDownloadLinkResult.SubtitleDownloadLink,
                        subtitleCultureInfo.Name,
                        mountResult.MountedPath,
                        subtitleChosen.IsForced);
                    });

                    yield return threadedMethod.WaitThreadOver();

                    if (errorCode == ErrorCode.Success)
                    {
                        NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.SubtitleDownloaded"), button.Text), NotificationType.Information);

                        yield return UpdateMediaSubtitles(button, subtitleCultureInfo.TwoLetterISOLanguageName);
                    }
                    else if (errorCode == ErrorCode.BackdropNotDownloaded)
                    {
                        NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.SubtitleNotDownloaded"), button.Text), NotificationType.Error);
                    }
                    else
                    {
                        NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("Messages.SubtitleFileNotFound"), NotificationType.Error);
                    }
                }
                finally
                {
                    _downloadingSubtitle = false;

                    if (mountResult != null)
                    {
                        mountResult.Dispose();
                    }
                }
            }
        }

        public void DownloadSubtitle(SearchSubtitleElement model)
        {
            if (_downloadingSubtitle)
            {
                return;
            }

            // Kept in a field so Cancel can stop and dispose the download if the view closes
            // mid-transfer.
            _downloadSubtitleRoutine = DownloadSubtitleCoroutine(_mediaButtonSource, model);
            StartCoroutine(_downloadSubtitleRoutine);
        }

        private IEnumerator UpdateMediaSubtitles(Button button, string subtitleChosen)
        {
            AddExternalSubtitleResult addSubtitleResult = null;

            // Registers the new subtitle on the media by its two-letter language code; the reply
            // lists the buttons whose display must change.
            yield return VelmeLin.AddExternalSubtitle(button.Id, subtitleChosen, k =>
            {
                addSubtitleResult = k;
            });

            if (addSubtitleResult == null || addSubtitleResult.ButtonsToRefresh == null)
            {
                yield break;
            }

            // The refresh is started on the controller rather than here, so it keeps running even
            // if Cancel destroys this object.
            RvolutionController.Instance.StartCoroutine(RvolutionController.Instance.ApplyButtonRefresh(addSubtitleResult.ButtonsToRefresh));
        }
    }
}
