/*
 * Lets the user pick which episodes of a TV show to rescrape and reports the choice as a compact
 * text. Init stores the scrapper id and starts a coroutine that fetches the seasons and episodes
 * for it, pre-marks those found in the passed season/episode pairs, then builds one button per
 * season. Season buttons call back into ShowEpidodesFromSeason to fill the shared episode scroll
 * list and into SelectOrDeselectAllFromThisSeason to toggle a whole season, while episode rows
 * call SelectOrRemoveEpisode. All of them change the same _episodes entities, and Validate turns
 * the selected ones into a string for OnValidate before destroying this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RescrapView
{
    public class RescrapTvShowComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _seasonButtonPrefab;
        [SerializeField]
        private GameObject _scrollListEpisodePrefab;
        [SerializeField]
        private Transform _seasonsContainer;
        [SerializeField]
        private ScrollRect _scrollSeasons;
        [SerializeField]
        private ScrollListRescrapTvShow _scrollListEpisodes;
        [SerializeField]
        private GameObject _entranceListTrigger;
        [SerializeField]
        private TriggerSelectableComponent _triggerSeasonsButtonsArea;
        [SerializeField]
        private RectTransform _container;
        [SerializeField]
        private Selectable _validateButton;
        [SerializeField]
        private Text _mediumTitle;

        /// <summary>
        /// Raised by Validate with the selected episodes written as space separated season x
        /// episode ranges, for example "1x1-3 2x4".
        /// </summary>
        public event Action<string> OnValidate;

        private ViewComponent _view;
        private string _scrapperId;
        /// <summary>
        /// One button per distinct season number, in the order each season first appears in the
        /// fetched episodes; only the specials button (season 0) is later moved to the end of the
        /// container.
        /// </summary>
        private List<RescrapTvShowSeasonButtonComponent> _seasonsButtons;
        /// <summary>
        /// Every fetched episode of the show; the same instances are handed to the scroll list as
        /// models, so a selection change made through either side is seen by both.
        /// </summary>
        private List<RescrapEpisodeEntity> _episodes;
        /// <summary>
        /// Season whose episodes are currently listed; ShowEpidodesFromSeason uses it to skip
        /// reloading that season and to clear the previous highlight.
        /// </summary>
        private RescrapTvShowSeasonButtonComponent _lastSeasonSelected;
        public Selectable ValidateButton => _validateButton;

        /// <summary>
        /// The season buttons and _episodes are created only when the fetch started here succeeds,
        /// and the other methods read them.
        /// </summary>
        public void Init(string scrapperId, string mediumName, SeasonEpisodeNumber[] episodes)
        {
            _view = GetComponent<ViewComponent>();
            _mediumTitle.text = mediumName;
            _triggerSeasonsButtonsArea.OnSelected += SelectLastSeasonSelected;
            _scrapperId = scrapperId;
            StartCoroutine(InitCoroutine(episodes));
        }

        private void SelectLastSeasonSelected()
        {
            // Falls back to the first season button when none has been shown yet; the last selected
            // one is only marked when it exists.
            NavigationController.Instance.SetCurentlyActive(_view, _lastSeasonSelected != null ? _lastSeasonSelected.ToggleComponent.gameObject : _seasonsButtons.First().ToggleComponent.gameObject);
            _lastSeasonSelected?.Selected();
        }

        public void Validate()
        {
            // With no episode selected the string passed to listeners is empty.
            OnValidate?.Invoke(GroupEpisodes());
            Destroy(gameObject);
        }

        private string GroupEpisodes()
        {
            // Keeps only selected episodes, groups them by season in order of first appearance,
            // and sorts each season's episode numbers ascending so consecutive runs can be found.
            var grouped = _episodes.Where(k => k.Selected).GroupBy(episode => episode.SeasonNumber).Select(g => new { Season = g.Key, Episodes = g.Select(e => e.Number).OrderBy(n => n).ToList() }).ToList();

            var result = new List<string>();

            foreach (var entry in grouped)
            {
                var ranges = new List<string>();
                // Each group has at least one episode, so index 0 exists. The loop tracks the open
                // run from start to previous and closes it at a gap: for season 1 with 1, 2, 3, 5,
                // the jump to 5 emits "1x1-3" and starts a new run at 5.
                var start = entry.Episodes[0];
                var previous = start;
                for (var i = 1; i < entry.Episodes.Count; i++)
                {
                    if (entry.Episodes[i] != previous + 1)
                    {
                        ranges.Add(start == previous ? $"{entry.Season}x{start}" : $"{entry.Season}x{start}-{previous}");
                        start = entry.Episodes[i];
                    }
                    previous = entry.Episodes[i];
                }
                // Flushes the run still open after the loop, giving "1x5" in the example; a run of
                // one number is written without a dash.
                ranges.Add(start == previous ? $"{entry.Season}x{start}" : $"{entry.Season}x{start}-{previous}");
                result.Add(string.Join(" ", ranges));
            }

            // Seasons use the same space separator as ranges, so adding season 2 episode 4 to the
            // example gives "1x1-3 1x5 2x4".
            return string.Join(" ", result.ToArray());
        }

        private IEnumerator InitCoroutine(SeasonEpisodeNumber[] episodes)
        {
            // The loading indicator stays up for the whole fetch and build and is disposed when
            // the coroutine leaves this block.
            using (new LoadingItem())
            {
                // Starts as a failure so that, if the callback never assigns a result, the error
                // branch runs.
                var result = new TVShowEpisodesResult {ErrorCode = ErrorCode.Failed};

                yield return VelmeLin.GetTVShowSeasonsAndEpisodes(_scrapperId, k => { result = k; });

                // An empty episode list is handled like a failed fetch.
                if (result is {ErrorCode: ErrorCode.Success} && result.Episodes.Count > 0)
                {
                    _episodes = new List<RescrapEpisodeEntity>();
                    foreach (var episodeResult in result.Episodes)
                    {
                        // An episode starts selected when a pair in the passed array has the same
                        // season and episode numbers, both given as strings and parsed to
                        // integers.
                        _episodes.Add(new RescrapEpisodeEntity
                        {
                            Name = episodeResult.EpisodeName,
                            Number = episodeResult.EpisodeNumber,
                            SeasonNumber = episodeResult.SeasonNumber,
                            Selected = episodes.Any(k => int.Parse(k.Episode) == episodeResult.EpisodeNumber && int.Parse(k.Season) == episodeResult.SeasonNumber)
                        });
                    }
                    BuildContent();
                }
                else
                {
                    // On failure the user sees a localized error and focus leaves this view; no
                    // buttons are built.
                    NotificatorComponent.Instance.Show("RescrapTVShow.FailedRetrievingData", NotificationType.Error);
                    GetComponent<ViewComponent>().FocusOut();
                }
            }
        }

        private void BuildContent()
        {
            _seasonsButtons = new List<RescrapTvShowSeasonButtonComponent>();
            Transform specialSeasonButton = null;
            foreach (var episode in _episodes)
            {
                // Many episodes share a season, so only the first episode met for each season
                // creates a button.
                if (_seasonsButtons.Any(k => k.GetSeasonNumber() == episode.SeasonNumber))
                {
                    continue;
                }

                var seasonButton = Instantiate(_seasonButtonPrefab, _seasonsContainer);
                var seasonButtonComponent = seasonButton.GetComponent<RescrapTvShowSeasonButtonComponent>();
                seasonButtonComponent.AttachTransformToGridElement(_container);

                var text = string.Empty;
                // Season 0 gets the specials label and is remembered so it can be moved last.
                if (episode.SeasonNumber == 0)
                {
                    specialSeasonButton = seasonButton.transform;
                    text = LocalizationComponent.TranslateText("RescrapTVShow.SpecialSeason");
                }
                else
                {
                    text = string.Format(LocalizationComponent.TranslateText("RescrapTVShow.Season"), episode.SeasonNumber);
                }

                _seasonsButtons.Add(seasonButtonComponent);
                seasonButtonComponent.Prepare(this, text, episode.SeasonNumber);
            }

            // Navigation is wired before the specials button is moved; it is based on season
            // numbers, not on sibling order.
            SetNavigationForSeasonsButtons();
            
            if (specialSeasonButton != null)
            {
                // Putting specials last matches its navigation, where down from the highest season
                // leads to specials, and sets the sibling index UpdateSeasonsScroll later
                // receives.
                specialSeasonButton.SetAsLastSibling();
            }

            // Initial focus goes to the lowest numbered regular season; a show with only specials
            // falls back to the specials season.
            var firstSeasonNumber = _seasonsButtons.Where(k => k.GetSeasonNumber() != 0).OrderBy(k => k.GetSeasonNumber()).FirstOrDefault()?.GetSeasonNumber() ?? 0;
            var firstSeason = _seasonsButtons.Where(k => k.GetSeasonNumber() == firstSeasonNumber).First();
            if (firstSeason != null)
            {
                EventSystem.current.SetSelectedGameObject(firstSeason.ToggleComponent.gameObject);
            }
            else
            {
                Debug.LogError("Associated season button is missing.");
            }
        }

        /// <summary>
        /// Scrolls the seasons list just enough to bring the button at the given sibling index into
        /// view, taking every button to have the first button's height and stacking them from the
        /// top.
        /// </summary>
        private void UpdateSeasonsScroll(int index)
        {
            var buttonHeight = _seasonsButtons.FirstOrDefault().GetComponent<RectTransform>().sizeDelta.y;
            // How far the content can scroll: content height minus viewport height, never
            // negative.
            var maxMovementLength = Mathf.Max(0, _scrollSeasons.content.sizeDelta.y - _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y);

            if (Mathf.Approximately(maxMovementLength, 0))
            {
                // Content fits in the viewport, so it is pinned to the top (normalized position
                // 1).
                _scrollSeasons.verticalNormalizedPosition = 1;
                return;
            }

            var min = _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2;
            var max = Mathf.Max(_scrollSeasons.content.sizeDelta.y - _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2, _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2);
            // lerp is the viewport centre measured from the top of the content, because normalized
            // position 1 means scrolled to the top; min and max are its values at the top and at
            // the bottom.
            var lerp = Mathf.Lerp(min, max, 1 - _scrollSeasons.verticalNormalizedPosition);

            // The button spans index*buttonHeight to (index+1)*buttonHeight from the top;
            // desiredHeight becomes the distance of the viewport's new bottom edge from the
            // content bottom.
            var desiredHeight = _scrollSeasons.content.sizeDelta.y - index * buttonHeight;
            // Button starts above the viewport top: align the viewport top with the button top.
            if (lerp - _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2 > index * buttonHeight)
            {
                desiredHeight -= _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y;
            }
            else if (lerp + _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2 < (index + 1) * buttonHeight)
            {
                // Button ends below the viewport bottom: align the viewport bottom with the button
                // bottom. Example: content 500, viewport 200, button height 50, scrolled to the
                // top (lerp 100); index 5 ends at 300, below 200, so desiredHeight is 500-250-50 =
                // 200 and the position becomes 200/300, about 0.67.
                desiredHeight -= buttonHeight;
            }
            else
            {
                // Button already fully visible: the scroll is left as is.
                return;
            }

            _scrollSeasons.verticalNormalizedPosition = Mathf.Clamp(desiredHeight / maxMovementLength, 0, 1);
        }

        /// <summary>
        /// Links regular seasons to the nearest lower and higher regular season, and every button
        /// to the episode list entrance on the right; down from specials leads to the lowest
        /// regular season because GetNextSeasonSelectable(0) skips season 0.
        /// </summary>
        private void SetNavigationForSeasonsButtons()
        {
            foreach (var seasonButtonComponent in _seasonsButtons)
            {
                var component = seasonButtonComponent.ToggleComponent.GetComponent<DynamicNavigation>();
                // At either end of the chain the lookups return null, as no regular neighbour
                // exists.
                component.OnTop.Add(GetPreviousSeasonSelectable(seasonButtonComponent.GetSeasonNumber()));
                component.OnDown.Add(GetNextSeasonSelectable(seasonButtonComponent.GetSeasonNumber()));
                component.OnRight.Add(_entranceListTrigger.GetComponent<Selectable>());
            }

            var specialSeasonButton = _seasonsButtons.Where(k => k.GetSeasonNumber() == 0).FirstOrDefault();
            var lastSeasonButton = _seasonsButtons.OrderByDescending(k => k.GetSeasonNumber()).FirstOrDefault();

            if (specialSeasonButton != null)
            {
                var component = specialSeasonButton.ToggleComponent.GetComponent<DynamicNavigation>();
                // Up from specials reaches the highest-numbered season, matching specials being
                // placed last.
                component.OnTop.Add(lastSeasonButton.ToggleComponent.GetComponent<Selectable>());
                component.OnRight.Add(_entranceListTrigger.GetComponent<Selectable>());
            }

            if (lastSeasonButton == null)
            {
                return;
            }

            var lastSeasonComponent = lastSeasonButton.ToggleComponent.GetComponent<DynamicNavigation>();
            lastSeasonComponent.OnTop.Add(GetPreviousSeasonSelectable(lastSeasonButton.GetSeasonNumber()));
            lastSeasonComponent.OnRight.Add(_entranceListTrigger.GetComponent<Selectable>());

            if (specialSeasonButton != null)
            {
                // Down from the highest season goes to specials, pairing with the up link added
                // from specials above.
                lastSeasonComponent.OnDown.Add(specialSeasonButton.ToggleComponent.GetComponent<Selectable>());
            }
        }

        /// <summary>
        /// Nearest higher regular season; season 0 is never returned, and null means there is none.
        /// </summary>
        private Selectable GetNextSeasonSelectable(int sourceSeason)
        {
            var button = _seasonsButtons.Where(k => k.GetSeasonNumber() > sourceSeason && k.GetSeasonNumber() != 0).OrderBy(k => k.GetSeasonNumber()).FirstOrDefault();
            if (button != null)
            {
                return button.ToggleComponent.GetComponent<Selectable>();
            }

            return null;
        }

        /// <summary>
        /// Nearest lower regular season; season 0 is never returned, and null means there is none.
        /// </summary>
        private Selectable GetPreviousSeasonSelectable(int sourceSeason)
        {
            var button = _seasonsButtons.Where(k => k.GetSeasonNumber() < sourceSeason && k.GetSeasonNumber() != 0).OrderByDescending(k => k.GetSeasonNumber()).FirstOrDefault();
            if (button != null)
            {
                return button.ToggleComponent.GetComponent<Selectable>();
            }

            return null;
        }

        /// <summary>
        /// Toggles a whole season as a unit: if any of its episodes is selected all are cleared,
        /// otherwise all are selected. Example: two of three episodes selected gives false and
        /// clears all three. The returned state drives the season checkmark.
        /// </summary>
        public bool SelectOrDeselectAllFromThisSeason(int seasonNumber)
        {
            var episodesFromSeasonNumber = _episodes.Where(k => k.SeasonNumber == seasonNumber).ToArray();

            var newState = false;
            if (episodesFromSeasonNumber.Any(k => k.Selected))
            {
                newState = false;
            }
            else
            {
                newState = true;
            }

            foreach (var episode in episodesFromSeasonNumber)
            {
                episode.Selected = newState;
            }

            // Redraws the episode rows so their checkmarks follow the new state.
            _scrollListEpisodes.Refresh();
            return newState;
        }

        /// <summary>
        /// Fills the episode list with one season and moves the highlight and scroll to its button;
        /// asking again for the season already shown does nothing.
        /// </summary>
        public void ShowEpidodesFromSeason(int seasonNumber)
        {
            if (_lastSeasonSelected != null && _lastSeasonSelected.GetSeasonNumber() == seasonNumber)
            {
                return;
            }

            // Re-initialising the list before adding drops the previous season's rows.
            _scrollListEpisodes.Init(_scrollListEpisodePrefab, this);

            var episodesFromSeasonNumber = _episodes.Where(k => k.SeasonNumber == seasonNumber).ToArray();
            _scrollListEpisodes.Add(episodesFromSeasonNumber.ToArray());

            if (_lastSeasonSelected != null)
            {
                _lastSeasonSelected.Unselect();
            }

            var seasonButton = _seasonsButtons.Where(k => k.GetSeasonNumber() == seasonNumber).FirstOrDefault();
            seasonButton.Selected();
            _lastSeasonSelected = seasonButton;
            // Every season's checkmark is recomputed from _episodes, not only the shown season's.
            PreselectSeasonsCheckmarks();

            // Uses the sibling index, so the scroll follows container order, where specials come
            // last.
            UpdateSeasonsScroll(seasonButton.transform.GetSiblingIndex());
        }

        private void PreselectSeasonsCheckmarks()
        {
            foreach (var seasonButton in _seasonsButtons)
            {
                CheckIfSeasonMustBeChecked(seasonButton);
            }
        }

        /// <summary>
        /// Checkmark is on when at least one episode of the season is selected, so a partly
        /// selected season shows as checked.
        /// </summary>
        private void CheckIfSeasonMustBeChecked(RescrapTvShowSeasonButtonComponent seasonButton)
        {
            if (seasonButton == null)
            {
                return;
            }

            if (_episodes.Any(k => k.SeasonNumber == seasonButton.GetSeasonNumber() && k.Selected))
            {
                seasonButton.ActivateCheckmark();
            }
            else
            {
                seasonButton.DeactivateCheckmark();
            }
        }

        /// <summary>
        /// Flips one episode's selection on behalf of an episode row and then updates that season's
        /// checkmark.
        /// </summary>
        public void SelectOrRemoveEpisode(RescrapEpisodeEntity entity)
        {
            if (entity == null)
            {
                return;
            }

            // Matched by name, number and season rather than by reference, so an equal entity maps
            // back to the stored instance.
            var targetEpisode = _episodes.Where(k => k.Name == entity.Name && k.Number == entity.Number && k.SeasonNumber == entity.SeasonNumber).FirstOrDefault();
            if (targetEpisode == null)
            {
                Debug.LogError("Target episode is missing while trying to select it");
                return;
            }

            // Only acts when a pooled row is bound to that stored instance; otherwise the
            // selection is left unchanged.
            var targetElement = _scrollListEpisodes.GetPool().Where(k => k.Model == targetEpisode).FirstOrDefault() as RescrapTvShowEpisodeButtonComponent;
            if (targetElement == null)
            {
                return;
            }

            targetEpisode.Selected = !targetEpisode.Selected;

            CheckIfSeasonMustBeChecked(_seasonsButtons.Where(k => k.GetSeasonNumber() == entity.SeasonNumber).FirstOrDefault());
        }
    }
}
