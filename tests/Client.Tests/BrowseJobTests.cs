using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Menu.PersonFilmography;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// Browsing on the scene start/ builds, signed in to the server stand-in behind the licence
    /// step: the home screen, the menus a button opens, a synopsis, a filmography, search, the
    /// sort saved per menu and the movies with favourite scenes. The menu views are not written:
    /// the controller's resource library and the theme get plain objects holding the menu
    /// components, inactive as a prefab asset is, so each made menu keeps what the code gave it.
    /// </summary>
    public class BrowseJobTests
    {
        private static readonly Guid ArrivalOfTheTide = new Guid("00000000-0000-4000-8000-000000000101");

        [Fact]
        public void Job23_HomeScreen_ShowsTheModulesBarAndTheShowcaseModulesMenu()
        {
            using var server = StandIn.Start();
            var controller = SignedInScene();
            var bar = ModulesBar(controller);
            MenuResult home = null;
            var type = MenuType.None;

            // What LoadMainMenu does once the modules bar's view, which it makes from its asset
            // (not written), says it is loaded.
            RunUntil(() => bar.IsLoaded);
            StandIn.Run(MenuManagerComponent.Instance.GetMainMenuFromServer((k, t) => { home = k; type = t; }));
            StandIn.Run(MenuManagerComponent.Instance.LoadMenu(home.Menu, type));

            var shown = MenuManagerComponent.Instance.MainShowcaseMenuComponent;
            Assert.NotNull(shown.GetComponent<MainMenuComponent>());
            Assert.Equal(MenuBarContextsEnum.MainMenuShowcaseModule, shown.GetComponent<MenuBarContextHolder>().ContextType);
            Assert.Equal("Movies", shown.MenuModel.Title);
            Assert.Equal(new[] { "Blue Orbit Saga", "Arrival of the Tide", "Cedar Street" }, shown.MenuModel.Buttons.Select(k => k.Text));
            Assert.Equal(server.State.Modules.Where(k => k.Enabled).OrderBy(k => k.Position).Select(k => k.Text), bar.ScrollModules.GetModels().Select(k => k.Module.Text));
        }

        [Fact]
        public void Job24_BrowseMenus_ShowOpensItsSeasons_GroupItsMovies_LetterItsTitles()
        {
            using var server = StandIn.Start();
            SignedInScene();
            var show = new Button { Id = new Guid("00000000-0000-4000-8000-000000000201"), Type = ButtonType.MenuByType };

            Submit(show);
            var seasons = MenuManagerComponent.Instance.LastMenuComponent.MenuModel;
            Submit(new Button { Id = new Guid("00000000-0000-4000-8000-000000000601"), Type = ButtonType.Folder });
            var group = MenuManagerComponent.Instance.LastMenuComponent.MenuModel;
            Submit(new Button { Text = "C", Type = ButtonType.MenuLetter });
            var letter = MenuManagerComponent.Instance.LastMenuComponent.MenuModel;

            Assert.Equal(new[] { "Season 1", "Season 2" }, seasons.Buttons.Select(k => k.Text));
            Assert.Equal(MenuCode.TVShow, seasons.Code);
            Assert.Equal(new[] { "Blue Orbit", "Blue Orbit II" }, group.Buttons.Select(k => k.Text));
            Assert.Equal(new[] { "Cedar Street" }, letter.Buttons.Select(k => k.Text));
            Assert.Equal(3, MenuManagerComponent.Instance.Menus.Count);
        }

        [Fact]
        public void Job24_HomeWhileAMenuLoads_IgnoresABackUntilOnlyHomeIsLeft()
        {
            using var server = StandIn.Start();
            SignedInScene();
            Submit(new Button { Id = new Guid("00000000-0000-4000-8000-000000000201"), Type = ButtonType.MenuByType });
            Submit(new Button { Id = new Guid("00000000-0000-4000-8000-000000000601"), Type = ButtonType.Folder });
            Submit(new Button { Text = "C", Type = ButtonType.MenuLetter });
            var home = MenuManagerComponent.Instance.Menus[0];

            // The server holds its answer, so the menu asked for is still loading as home is
            // chosen; a back follows while the menus are closing.
            lock (server.State)
            {
                MenuManagerComponent.Instance.ShowMedia(new Button { Text = "B", Type = ButtonType.MenuLetter });
                EngineLoop.RunFrame();
                MenuManagerComponent.Instance.GoToHomeMenu();
                MenuManagerComponent.Instance.GoToPreviousMenu();
                RunUntil(() => !MenuManagerComponent.Instance.IsCurrentlyUnstacking);
                CrossBarTests.RunFrames(0.2);

                Assert.Equal(new[] { home }, MenuManagerComponent.Instance.Menus);
            }
        }

        [Fact]
        public void Job24_ReloadOfTheMenuOnScreen_AsksTheServerOnce()
        {
            using var server = StandIn.Start();
            SignedInScene();
            OpenFavourites();
            var menu = MenuManagerComponent.Instance.LastMenuComponent;
            // On screen, with the focus; its start and its refreshes stop at the sort bar's
            // view, which is not written.
            var view = menu.GetComponent<ViewComponent>();
            view.FocusOnStart = true;
            view.OnPlay = new UnityEvent();
            view.OnCurrentlySelectedChangedAction = new UnityEvent();
            menu.gameObject.SetActive(true);
            RunUntil(() => NavigationController.Instance.CurrentActiveView == view);
            var answers = new List<Menu> { menu.MenuModel };

            // Each answer of the server replaces the menu's model.
            MenuManagerComponent.Instance.StartCoroutine(MenuManagerComponent.Instance.ReloadCurrentMenu());
            for (var watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 1; Thread.Sleep(10))
            {
                EngineLoop.RunFrame();
                if (menu.MenuModel != answers.Last())
                {
                    answers.Add(menu.MenuModel);
                }
            }

            Assert.Equal(2, answers.Count);
        }

        [Fact]
        public void Job25_MovieButton_GetsItsContext_AndOpensTheSynopsisOfItsMedia()
        {
            using var server = StandIn.Start();
            SignedInScene();

            var movie = Submit(new Button { Id = ArrivalOfTheTide, Type = ButtonType.Movie });
            movie.Refresh();

            Assert.Equal(MenuBarContextsEnum.MovieButton, movie.GetComponent<MenuBarContextHolder>().ContextType);
            var synopsis = MenuManagerComponent.Instance.CurrentSynopsis;
            Assert.Equal("Arrival of the Tide", synopsis.Media.Title);
            Assert.Equal("A linguist reads the sea.", synopsis.Media.Synopsis);
            Assert.Equal(MenuCode.Synopsis, synopsis.MenuModel.Code);
        }

        [Fact]
        public void Job26_ActorLink_OpensThePersonsFilmographyAndBiography()
        {
            using var server = StandIn.Start();
            var controller = SignedInScene();
            controller.ResourceLibrary.PersonFilmographyMenu = View<PersonFilmographyMenuComponent>(k =>
            {
                Fields.Set(k, "_pleaseWait", Fields.Child<Transform>(k.gameObject, "wait").gameObject);
                Fields.Set(k, "_personContentCvsGroup", Fields.Child<CanvasGroup>(k.gameObject, "content"));
                Fields.Set(k, "_personBiographyText", Fields.Child<Text>(k.gameObject, "biography"));
                Fields.Set(k, "_personPortraitImage", Fields.Child<Image>(k.gameObject, "portrait"));
            });

            Submit(new Button { Text = "Tom Reed", Type = ButtonType.PersonLinkActor });
            var filmography = (PersonFilmographyMenuComponent)MenuManagerComponent.Instance.LastMenuComponent;
            // The menu asks the server at its start (its lists' views are not written) and on
            // each refresh of the open menus: the refresh runs it here.
            MenuManagerComponent.Instance.StartCoroutine(MenuManagerComponent.Instance.RefreshActiveMenus());
            RunUntil(() => filmography.MenuModel.Buttons != null);

            Assert.Equal(new[] { "Arrival of the Tide", "Blue Orbit", "Blue Orbit II" }, filmography.MenuModel.Buttons.Select(k => k.Text));
            Assert.Equal("Actor of space films.", filmography.transform.Find("biography").GetComponent<Text>().text);
        }

        [Fact]
        public void Job27_Search_ListsWhatHoldsTheWord_AndRefusesUnderThreeCharacters()
        {
            using var server = StandIn.Start();
            var controller = SignedInScene();
            controller.ResourceLibrary.SearchMenu = View<SearchMenuComponent>(k =>
            {
                Fields.Set(k, "_searchInputField", Fields.Child<InputField>(k.gameObject, "input"));
                Fields.Set(k, "_startingSection", Fields.Child<CanvasGroup>(k.gameObject, "starting").gameObject);
                Fields.Set(k, "_searchResults", Fields.Child<CanvasGroup>(k.gameObject, "results").gameObject);
                Fields.Set(k, "_pleaseWait", Fields.Child<Transform>(k.gameObject, "wait").gameObject);
                Fields.Set(k, "_movieSelectedText", Fields.Child<Text>(k.gameObject, "title"));
            });

            controller.SearchCoroutine();
            RunUntil(() => MenuManagerComponent.Instance.LastMenuComponent is SearchMenuComponent);
            var search = (SearchMenuComponent)MenuManagerComponent.Instance.LastMenuComponent;
            // On screen, the menu runs its own coroutines; its start stops at its lists' views.
            search.gameObject.SetActive(true);
            var input = search.GetComponentInChildren<InputField>();
            input.text = "or";
            search.StartSearch();
            var refused = NotificatorComponent.Instance.GetComponentInChildren<Text>().text;
            input.text = "orbit";
            search.StartSearch();
            RunUntil(() => search.MenuModel.Buttons != null);

            Assert.Equal("Type at least 3 characters", refused);
            Assert.Equal(new[] { "Blue Orbit", "Blue Orbit II", "Blue Orbit Saga", null }, search.MenuModel.Buttons.Select(k => k.Text));
        }

        [Fact]
        public void Job28_SortChosenAndSeenFilterSwitchedOff_AreSavedForTheMenu()
        {
            using var server = StandIn.Start();
            var controller = SignedInScene();
            OpenFavourites();
            // On screen, the menu runs the coroutines that save; its start stops at the sort
            // bar's view, which is not written.
            MenuManagerComponent.Instance.LastMenuComponent.gameObject.SetActive(true);
            var seen = BarItem(MenuBarContextsEnum.MenuView, null, "SortFilter.Seen");

            // The sort popup's view is not written: its choice is handed on as it confirms it.
            controller.OnSortMethodChanged("ByNameDESC");
            RunUntil(() => server.State.MenuSortAndFilters.ContainsKey("CustomCategory"));
            // The bar shows the toggle's state, then it is switched off.
            Assert.True(seen.IsOn());
            seen.OnToggleValueChange(false);
            RunUntil(() => server.State.MenuSortAndFilters["CustomCategory"].DisabledFilters.Count == 1);

            var saved = server.State.MenuSortAndFilters["CustomCategory"];
            Assert.Equal("ByNameDESC", saved.Sort);
            Assert.Equal(new[] { "Seen" }, saved.DisabledFilters);
        }

        [Fact]
        public void Job31_MoviesWithFavouriteScenes_OwnThenTheCommunitys()
        {
            using var server = StandIn.Start();
            var controller = SignedInScene();
            server.State.FavouriteScenes.Add(new Rvolution.Server.SceneEntry { Id = 2, ItemId = new Guid("00000000-0000-4000-8000-000000000104"), Name = "Mine", Owner = server.State.Account.AuthKey });
            controller.ResourceLibrary.MoviesWithFavouritesScenes = View<MoviesWithFavouritesScenesMenuComponent>(k => k.ScrollRectComponent = k.gameObject.AddComponent<ScrollRectComponent>());
            // A menu of the favourite-scenes kind, as a module's button opens it.
            StandIn.Run(MenuManagerComponent.Instance.LoadMenu(new Menu { Id = Guid.NewGuid(), Code = MenuCode.MoviesWithFavouritesScenes, Name = MenuName.FavoriteScenes }, MenuType.MainMenu));
            var menu = MenuManagerComponent.Instance.LastMenuComponent;
            var community = BarItem(MenuBarContextsEnum.MenuView, null, "SortFilter.FavouriteScenesFromCommunity");

            Assert.False(community.IsOn());
            community.OnToggleValueChange(false);
            // The menu, then the scenes' movies, are asked for; half a second is plenty here.
            CrossBarTests.RunFrames(0.5);
            var own = menu.MenuModel.Buttons.Select(k => k.Text).ToArray();
            community.OnToggleValueChange(true);
            CrossBarTests.RunFrames(0.5);

            Assert.Equal(new[] { "Cedar Street" }, own);
            Assert.Equal(new[] { "Arrival of the Tide", "Cedar Street" }, menu.MenuModel.Buttons.Select(k => k.Text));
        }

        /// <summary>The "Favourites" category's menu, opened as its button opens it.</summary>
        internal static Menu OpenFavourites()
        {
            Submit(new Button { Id = new Guid("00000000-0000-4000-8000-000000000501"), Type = ButtonType.MenuByType });
            return MenuManagerComponent.Instance.LastMenuComponent.MenuModel;
        }

        /// <summary>The item of the menu bar opened on this source, as the options key opens it.</summary>
        internal static MenuBarItem BarItem(MenuBarContextsEnum context, Button source, string label)
        {
            var holder = new GameObject("selected").AddComponent<MenuBarContextHolder>();
            holder.ContextType = context;
            holder.Source = source;
            CrossBarComponent.Instance.Toogle(holder);
            return CrossBarComponent.Instance.Context.Panels.SelectMany(k => k.Items).Single(k => k.Label == label && k.IsVisible());
        }

        /// <summary>
        /// The client as the sign-in leaves it after the licence step: the scene start/ builds
        /// with its controller enabled, then what the browse jobs rest on: the server's settings
        /// (step 8), the theme's menu layouts (step 12) and the saved sorts (step 14).
        /// </summary>
        internal static RvolutionController SignedInScene()
        {
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();
            var root = StandIn.LoadScene();
            RvolutionController controller = null;
            RunUntil(() => (controller = root.GetComponentInChildren<RvolutionController>()) != null && controller.enabled);
            var context = new AuthSequenceContext { Configuration = RvolutionBusiness.Instance.Configuration };
            StandIn.Run(new GetSettingsAuthStep().DoWork(context));
            StandIn.Run(new InitFirstMenuAuthStep().DoWork(context));
            // The saved sorts and filters, which step 14 loads before the home menu.
            StandIn.Run((IEnumerator)typeof(LoadingMainMenuAuthStep).GetMethod("InitializeSortsAndFiltersUserChoices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new LoadingMainMenuAuthStep(), null));
            var library = controller.ResourceLibrary;
            library.ScrollMenu = library.SeasonDetailsMenu = View<ScrollMenuComponent>(k => k.ScrollRectComponent = k.gameObject.AddComponent<ScrollRectComponent>());
            library.ShowcaseMenu = View<ShowcaseMenuComponent>(k => k.gameObject.AddComponent<CanvasGroup>());
            RvolutionVideoThemeManager.GetThemeDefinition("Dark").MovieSynopsis = View<SynopsisComponent>();
            // The modules bar's view (not written) under the modules section, not started.
            var modules = View<ModulesComponent>(k => k.ScrollModules = k.gameObject.AddComponent<ScrollListModules>());
            modules.transform.SetParent(controller.ModulesSection.transform);
            Fields.SetInstance(modules.GetComponent<ModulesComponent>());
            return controller;
        }

        /// <summary>
        /// The modules bar's view: the bar with its list, the list's content and navigation
        /// triggers, and a module tile's prefab with the fields a tile fills.
        /// </summary>
        private static ModulesComponent ModulesBar(RvolutionController controller)
        {
            var view = new GameObject("Modules");
            view.SetActive(false);
            view.transform.SetParent(controller.ModulesSection.transform);
            view.AddComponent<ModuleOrderManagerComponent>();
            var bar = view.AddComponent<ModulesComponent>();
            bar.ViewContent = Fields.Child<RectTransform>(view, "content");
            bar.ViewContent.gameObject.AddComponent<GridElement>();
            var list = Fields.Child<RectTransform>(view, "list").gameObject.AddComponent<ScrollListModules>();
            list.PaddingInPixel = new RectOffset();
            list.AdditionalMarginInViewportInPixel = new RectOffset();
            list.GetComponent<ScrollRect>().content = Fields.Child<RectTransform>(list.gameObject, "items");
            foreach (var tag in new[] { "Entrance", "TriggerUp", "TriggerDown", "TriggerLeft", "TriggerRight" })
            {
                var trigger = Fields.Child<Selectable>(list.gameObject, tag);
                trigger.tag = tag;
                trigger.gameObject.AddComponent<TriggerSelectableComponent>();
            }
            bar.ScrollModules = list;
            // A prefab asset is active: its copies wake.
            var assets = new GameObject("assets");
            assets.SetActive(false);
            var tile = Fields.Child<RectTransform>(assets, "tile").gameObject;
            tile.AddComponent<GridElement>();
            tile.AddComponent<CanvasGroup>();
            tile.AddComponent<MenuBarContextHolder>();
            var module = tile.AddComponent<ScrollListElementModules>();
            module.Icon = Fields.Child<Image>(tile, "icon");
            module.Icon.material = new Material(Shader.Find("UI/Default"));
            module.IconBackground = Fields.Child<CanvasGroup>(tile, "background").gameObject;
            Fields.Set(module, "_moduleName", Fields.Child<Text>(tile, "name"));
            bar.ModulePrefab = tile;
            view.SetActive(true);
            return bar;
        }

        /// <summary>A view's prefab: a plain inactive object with the component, filled by fill.</summary>
        internal static GameObject View<T>(Action<T> fill = null) where T : Component
        {
            var view = new GameObject(typeof(T).Name);
            view.SetActive(false);
            var component = view.AddComponent<T>();
            fill?.Invoke(component);
            return view;
        }

        /// <summary>A poster button of a menu, submitted (Enter or a left click), until the menu it opens is up.</summary>
        internal static ActorButtonComponent Submit(Button button)
        {
            var menus = MenuManagerComponent.Instance.Menus.Count;
            var actor = new GameObject("button").AddComponent<ActorButtonComponent>();
            actor.Button = button;
            actor.OnSubmit(null);
            RunUntil(() => MenuManagerComponent.Instance.Menus.Count > menus && MenuManagerComponent.Instance.ControllerState == ControllerState.Ready);
            return actor;
        }

        internal static void RunUntil(Func<bool> condition, double seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
            while (!condition() && watch.Elapsed.TotalSeconds < seconds);
            Assert.True(condition(), "not reached in " + seconds + " s");
        }
    }
}
