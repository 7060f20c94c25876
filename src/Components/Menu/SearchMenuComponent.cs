/*
 * Runs a text search and spreads the results over a movie showcase and four vertical lists: TV
 * shows, sagas, actors and directors. StartSearch checks the input, then starts a request.
 * OnMenuRequestFromServer hides both sections, shows the wait indicator, runs SearchCoroutine and
 * flattens the results into MenuModel.Buttons. OnRefreshMenuCoroutine then splits those buttons by
 * type into each list. The shared _isInstructionVisible flag decides which section fades in and
 * where focus lands on entry. It starts true and becomes false after the first valid search.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.Search;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Menu
{
    public class SearchMenuComponent : BaseMenuComponent
    {
        [SerializeField] private TriggerSelectableComponent _entranceMenuTrigger;
        [SerializeField] private GameObject _menuContainer;
        [SerializeField] private InputField _searchInputField;
        [SerializeField] private Selectable _searchInputFieldNavigationSelectable;
        [SerializeField] private GameObject _startingSection;
        [SerializeField] private GameObject _searchResults;
        public ScrollListMovieSearchResults MoviesShowcaseResults;
        [SerializeField] private Text _movieSelectedText;
        [SerializeField] private GameObject _moviesShowcasePrefab;

        [SerializeField] private VerticalSearchResultsComponent _tvShowsVerticalResults;
        [SerializeField] private VerticalSearchResultsComponent _sagasVerticalResults;
        [SerializeField] private VerticalSearchResultsComponent _actorsVerticalResults;
        [SerializeField] private VerticalSearchResultsComponent _directorsVerticalResults;

        /// <summary>
        /// Stays true until a search passes validation. While it is true, refresh does nothing and
        /// entry focuses the input field.
        /// </summary>
        private bool _isInstructionVisible = true;

        [SerializeField] private GameObject _pleaseWait;

        public GameObject EntranceMoviesShowcaseScroll;


        /// <summary>
        /// Search results can never be ordered, filtered or sorted.
        /// </summary>
        public override bool CanOrderButtons
        {
            get { return false; }
        }

        public override bool CanFilterButtons
        {
            get { return false; }
        }

        public override bool IsSortBarAllowed()
        {
            return false;
        }
        
        public void SetMovieTitle(string title)
        {
            _movieSelectedText.text = title;
        }
  
        public override Button GetCurrentlySelectedButton()
        {
            // Returns null when no showcase item is selected or the item has no model.
            return MoviesShowcaseResults.SelectedItem?.Model?.Button;
        }

        public override void SetActive(bool value)
        {
            _menuContainer.SetActive(value);
        }

        protected override Selectable GetEntranceSelectable()
        {
            return _entranceMenuTrigger.Selectable;
        }

        protected override StageComponent[] GetMenuStages()
        {
            // The search menu has no stages, so an empty array is returned.
            return new StageComponent[0];
        }

        protected override IEnumerator InitMenuCoroutine()
        {
            MoviesShowcaseResults.Init(_moviesShowcasePrefab, this);
            _tvShowsVerticalResults.Init(this);
            _sagasVerticalResults.Init(this);
            _actorsVerticalResults.Init(this);
            _directorsVerticalResults.Init(this);
            // Selecting the entrance trigger sends focus to the input field, the movie showcase or
            // the TV show list, depending on state.
            _entranceMenuTrigger.OnSelected += OnEntranceMenuTrigger;
            ApplyPaddingValuesToMoviesShowcaseScroll();
            // Left navigation from the showcase, the TV show list and the search field leads back
            // to the modules' entrance list.
            SetNavigationTowardModules(ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>());
            yield break;
        }

        private void OnEntranceMenuTrigger()
        {
            if (this._isInstructionVisible)
            {
                NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(), this._searchInputFieldNavigationSelectable.gameObject);
                return;
            }
            // The TV show list is the fallback whenever no movies were found.
            if(!this.MoviesShowcaseResults.IsEmpty)
                NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(), this.EntranceMoviesShowcaseScroll);
            else
                NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(), this._tvShowsVerticalResults.GetEntranceListTrigger());
        }

        private void SetNavigationTowardModules(Selectable selectable)
        {
            MoviesShowcaseResults.ChangeEntranceTriggerNavigation(NavDirection.LEFT, selectable);
            _tvShowsVerticalResults.SetSpecificEntranceTriggerNavigation(NavDirection.LEFT, selectable);
            _searchInputFieldNavigationSelectable.GetComponent<DynamicNavigation>().OnLeft.Add(selectable);
        }

        private void ApplyPaddingValuesToMoviesShowcaseScroll()
        {
            GridElement gridElement = MoviesShowcaseResults.GetComponent<GridElement>();
            // Padding and spacing are a quarter of one grid cell's width. For example, a
            // calculated width of 1600 px over a relative size of 4 cells gives 0.25 × 1600 / 4 =
            // 100 px. The int cast truncates the result.
            MoviesShowcaseResults.PaddingInPixel.left = MoviesShowcaseResults.PaddingInPixel.right = (int)((0.25f * gridElement.GetCalculatedSize().x) / gridElement.RelativeSize.x);
            MoviesShowcaseResults.SpacingInPixel = (int)((0.25f * gridElement.GetCalculatedSize().x) / gridElement.RelativeSize.x);
        }

        public void StartSearch()
        {
            // Blank input is ignored silently. Input of one or two characters shows an error
            // notification. Only text of three or more characters starts a request and hides the
            // instructions.
            if (string.IsNullOrWhiteSpace(this._searchInputField.text))
                return;
            if (this._searchInputField.text.Length < 3)
            {
                NotificatorComponent.Instance.Show("Search.TooSmall", NotificationType.Error);
                return;
            }
            this._isInstructionVisible = false;
            this.StartCoroutine(this.AskMenuFromServerCoroutine());
        }

        private IEnumerator SearchCoroutine(string searchValue, Action<SearchResult> onResult)
        {
            if (string.IsNullOrEmpty(searchValue))
                yield break;

            SearchResult result = null;

            yield return VelmeLin.Search(searchValue, r =>
            {
                result = r;
            });

            // A null result or a non-success error code means onResult is never called, so
            // MenuModel.Buttons keeps its previous contents.
            if (result == null || result.ErrorCode != ErrorCode.Success)
                yield break;

            onResult?.Invoke(result);
        }

        protected override IEnumerator OnFadeInCoroutine()
        {
            // Shows either the instruction section or the results section. The hidden results
            // section is also made non-interactive.
            if (this._isInstructionVisible)
            {
                this._startingSection.GetComponent<CanvasGroup>().alpha = 1f;
                this._searchResults.GetComponent<CanvasGroup>().alpha = 0f;
                this._searchResults.GetComponent<CanvasGroup>().interactable = false;
            }
            else
            {
                this._startingSection.GetComponent<CanvasGroup>().alpha = 0f;
                this._searchResults.GetComponent<CanvasGroup>().alpha = 1f;
                this._searchResults.GetComponent<CanvasGroup>().interactable = true;
            }
            // Fading in always hides the wait indicator shown by OnMenuRequestFromServer.
            this._pleaseWait.SetActive(false);
            yield break;
        }

        protected override IEnumerator OnActionBeforeFadeOutCoroutine()
        {
            yield break;
        }

        protected override IEnumerator OnFadeOutCoroutine()
        {
            yield break;
        }

        protected override IEnumerator OnMenuRequestFromServer()
        {
            // Both sections are hidden and the selected movie title is cleared while the request
            // runs.
            this._startingSection.GetComponent<CanvasGroup>().alpha = 0;
            this._searchResults.GetComponent<CanvasGroup>().alpha = 0;
            this._searchResults.GetComponent<CanvasGroup>().interactable = false;
            this._pleaseWait.SetActive(true);
            this.SetMovieTitle("");
            yield return this.SearchCoroutine(this._searchInputField.text, result => {
                this.FillMenuWithResults(result);
            });
        }

        private void FillMenuWithResults(SearchResult result)
        {
            // Results are concatenated in a fixed order: movies, TV shows, custom groups, actors,
            // directors. One default Button is appended at the end.
            this.MenuModel.Buttons = result.Movies
                .Concat(result.TvShows)
                .Concat(result.CustomGroups)
                .Concat(result.Actors)
                .Concat(result.Directors)
                .Concat(new[]{new Button() }).ToArray();
        }

        protected override IEnumerator OnRefreshButtonCoroutine(Button btn)
        {
            yield break;
        }

        protected override IEnumerator OnRefreshMenuCoroutine()
        {
            // Before the first valid search there are no results to distribute.
            if(this._isInstructionVisible)
                yield break;
            RefreshMovieShowcase();
            RefreshTvShowsList();
            RefreshCustomGroupsList();
            RefreshActorsList();
            RefreshDirectorsList();
        }

        private void RefreshMovieShowcase()
        {
            // Both Movie and MovieInLondon buttons go to the showcase. Each uses its Text as title
            // and its Background as image.
            this.MoviesShowcaseResults.Replace(this.MenuModel.Buttons
                .Where(k => k.Type == ButtonType.Movie || k.Type == ButtonType.MovieInLondon)
                .Select(k => new ShowcaseModuleElement()
                {
                    Title = k.Text,
                    Image = k.Background,
                    Button = k
                }).ToArray());
        }

        private void RefreshTvShowsList()
        {
            // Each vertical list takes only the buttons of its type and shows their Text as the
            // name.
            this._tvShowsVerticalResults.Replace(this.MenuModel.Buttons
                .Where(k => k.Type == ButtonType.Tvshow)
                .Select(k => new VerticalSearchResultModel()
                {
                    Name = k.Text,
                    Button = k
                }).ToList());
        }

        private void RefreshCustomGroupsList()
        {
            // Custom group buttons fill the sagas list.
            this._sagasVerticalResults.Replace(this.MenuModel.Buttons
                .Where(k => k.Type == ButtonType.CustomGroup)
                .Select(k => new VerticalSearchResultModel()
                {
                    Name = k.Text,
                    Button = k
                }).ToList());
        }

        private void RefreshActorsList()
        {
            this._actorsVerticalResults.Replace(this.MenuModel.Buttons
                .Where(k => k.Type == ButtonType.Actor)
                .Select(k => new VerticalSearchResultModel()
                {
                    Name = k.Text,
                    Button = k
                }).ToList());
        }

        private void RefreshDirectorsList()
        {
            this._directorsVerticalResults.Replace(this.MenuModel.Buttons
                .Where(k => k.Type == ButtonType.Director)
                .Select(k => new VerticalSearchResultModel()
                {
                    Name = k.Text,
                    Button = k
                }).ToList());
        }

        public override bool SimulateClickOnButton(Guid buttonId)
        {
            // Always reports success without selecting anything.
            return true;
        }
    }
}
