/*
 * Lists the episodes of one season. The server request reloads MenuModel by its id and type with
 * the parental control flag, and the refresh rebuilds the episode list from MenuModel.Buttons and
 * writes the season label. Selection changes in the list refresh the global synopsis once
 * InitMenuCoroutine has subscribed. GiveFirstFocus selects the first episode not yet seen, and
 * SelectNextEpisode moves one step forward and reports the new button only when the selection
 * actually advanced. Fades set the canvas group alpha instantly.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Stage;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.SeasonDetails
{
    /// <summary>
    /// Visibility is driven only by the fade callbacks; SetActive does nothing.
    /// </summary>
    public class SeasonDetailsMenu : BaseMenuComponent
    {

        /// <summary>
        /// List of episode title rows, built from MenuModel.Buttons on each refresh.
        /// </summary>
        [Header("Liste des épisodes :"), SerializeField]
        private ScrollListEpisodeTitle _scrollListEpisodeTitle;

        [SerializeField]
        private GameObject _scrollListEpisodeTitlePrefab;
        [SerializeField]
        private Text _seasonNumber;

        #region Properties

        /// <summary>
        /// The menu in showcase.
        /// </summary>
        public Rvolution.Api.Common.Menu MenuInShowcase { get; set; }

        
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

        /// <summary>
        /// Is the sort bar allowed in this menu?
        /// </summary>
        public override bool IsSortBarAllowed()
        {
            return false;
        }

        public override bool GoBackIfEmptyIsAllowed
        {
            get
            {
                return true;
            }
        }
        #endregion Properties

        protected override Selectable GetEntranceSelectable()
        {
            return _scrollListEpisodeTitle.EntranceListTrigger.Selectable;
        }

        #region Triggers

        /// <summary>
        /// The synopsis refreshes on any selection change, including to null; nothing happens
        /// without a synopsis component.
        /// </summary>
        private void TriggerOnButtonSelectedChanged(Components.ScrollList.AbstractScrollListElementComponent<EpisodeTitleElement, SeasonDetailsMenu> element)
        {
            if (GlobalSynopsisComponent != null)
            {
                GlobalSynopsisComponent.Refresh();
            }
        }


        #endregion Triggers

        #region Menu Callbacks

        protected override IEnumerator InitMenuCoroutine()
        {
            _scrollListEpisodeTitle.OnSelectionChanged += TriggerOnButtonSelectedChanged;
            yield break;
        }

        /// <summary>
        /// Alpha jumps to 1 with no animation.
        /// </summary>
        protected override IEnumerator OnFadeInCoroutine()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1f;

            yield break;
        }

        protected override IEnumerator OnActionBeforeFadeOutCoroutine() { yield break; }

        protected override IEnumerator OnFadeOutCoroutine()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            yield break;
        }

        #endregion Menu Callbacks

        public override Rvolution.Api.Common.Button GetCurrentlySelectedButton()
        {
            return _scrollListEpisodeTitle.SelectedItem?.Model?.Button;
        }

        /// <summary>
        /// Gets all the menu stage.
        /// </summary>
        protected override StageComponent[] GetMenuStages()
        {
            return new StageComponent[] { };
        }

        #region Interface Callbacks

        /// <summary>
        /// Updates that button's row; the synopsis refreshes only when the updated button is the
        /// selected one.
        /// </summary>
        protected override IEnumerator OnRefreshButtonCoroutine(Rvolution.Api.Common.Button button)
        {
            _scrollListEpisodeTitle.UpdateEpisodeTitleButton(button);

            if(GlobalSynopsisComponent != null && _scrollListEpisodeTitle.SelectedItem?.Model?.Button?.Id == button.Id)
                GlobalSynopsisComponent.Refresh();

            yield break;
        }

        public override void SetActive(bool value)
        {
        }

        public override void GiveFirstFocus()
        {
            // FindIndex returns −1 when every episode is seen and Math.Max turns that into 0; with
            // states Seen, Seen, Ongoing the index is 2.
            int index = CurrentOrdering.FindIndex(k => k.SeenState != Rvolution.Api.Common.SeenState.Seen);

            // Select the first not-watched element
            _scrollListEpisodeTitle.SelectElementAtIndex(Math.Max(0, index), true);
        }
        #endregion Interface Callbacks

        #region RequestCallbacks

        protected override IEnumerator OnMenuRequestFromServer()
        {
            // MenuModel becomes the returned menu, or null when the result is null.
            yield return VelmeLin.GetMenu(MenuModel.Id, MenuType, RvolutionBusiness.Instance.IsParentalControlActive, (result) =>
            {
                MenuModel = result?.Menu;
            });
        }

        protected override IEnumerator OnRefreshMenuCoroutine()
        {
            InitEpisodeList();

            // The label is the localized prefix, a space and the text before the first 'x' of the
            // first episode, so "2x05" shows season 2; without an 'x' the whole string is used.
            if (_seasonNumber && MenuModel.Buttons != null && MenuModel.Buttons.Any())
                _seasonNumber.text = LocalizationComponent.TranslateText("ItemType.TVShowSeason") + " " + MenuModel.Buttons[0].Episode.Split('x')[0];

            yield break;
        }

        #endregion

        private void InitEpisodeList()
        {
            // Init runs before every Replace; null buttons give an empty list.
            _scrollListEpisodeTitle.Init(_scrollListEpisodeTitlePrefab, this);

            var data = new System.Collections.Generic.List<EpisodeTitleElement>();
            if (MenuModel.Buttons != null)
            {
                foreach (var each in MenuModel.Buttons)
                {
                    data.Add(new EpisodeTitleElement
                    {
                        Button = each,
                        Title = each.Text,
                        SeenState = each.SeenState
                    });
                }
            }
            _scrollListEpisodeTitle.Replace(data.ToArray());
        }

        public IEnumerator SelectNextEpisode( Action<Rvolution.Api.Common.Button> onNextEpisodeFound )
        {
            if(_scrollListEpisodeTitle == null)
            {
                yield break;
            }

            // With episode 3 selected, 4 is requested; after one frame the selection is read back,
            // and the callback runs only if it moved past 3.
            var previousIndex = _scrollListEpisodeTitle.IndexSelected;
            _scrollListEpisodeTitle.SelectElementAtIndex(_scrollListEpisodeTitle.IndexSelected + 1);
            yield return null;

            if(previousIndex < _scrollListEpisodeTitle.IndexSelected)
            {
                onNextEpisodeFound?.Invoke(_scrollListEpisodeTitle?.SelectedItem?.Model?.Button);
            }
        }

        /// <summary>
        /// Reports success without acting on the given id.
        /// </summary>
        public override bool SimulateClickOnButton(Guid buttonId)
        {
            return true;
        }
    }
}
