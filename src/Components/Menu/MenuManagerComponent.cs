/*
 * Keeps a stack of menu components in Menus, where the last entry is the menu on screen and the
 * first is the home menu, and moves through it with Unity coroutines. Opening a menu fetches its
 * data through VelmeLin, fades out the current top, builds a prefab chosen by the theme's layout
 * type for the menu code, pushes it and waits until it is ready. Going back pops entries, waits
 * for their objects to be destroyed, and fades in the new top. ControllerState acts as the gate
 * between these flows: LoadingMenu while a load runs, ClosingMenu while unstacking, Ready
 * otherwise. Loads started through DoShowMediaCoroutine are kept in _pendingShow so that a back or
 * home request can stop them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu.PersonFilmography;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using RvolutionSoundtrackHelper;

namespace Assets.Scripts.Components.Menu
{
    /// <summary>
    /// Single scene-wide manager; Awake publishes the instance through Instance, and the other
    /// methods reach it both directly and through that static.
    /// </summary>
    public class MenuManagerComponent : MonoBehaviour
    {
        /// <summary>
        /// Inner load coroutine run by DoShowMediaCoroutine; it is non-null only while that load
        /// runs, and CancelAnyPendingShow stops it and clears it.
        /// </summary>
        private IEnumerator _pendingShow;
        /// <summary>
        /// Static object taken by GoToPreviousMenuCoroutine and KillAnySearchMenu for the whole of
        /// their stack changes.
        /// </summary>
        private static readonly object Lock = new object();

        private ControllerState _controllerState;
        public static MenuManagerComponent Instance { get; private set; }


        /// <summary>
        /// Menu stack: index 0 is the home menu and the last index is the visible top. Entries are
        /// checked for null throughout because Unity objects compare equal to null once destroyed.
        /// </summary>
        public readonly List<BaseMenuComponent> Menus = new List<BaseMenuComponent>();
        /// <summary>
        /// True only for the span of UnStackMenuUntilHome, from before its first pop until the
        /// stack is down to one menu.
        /// </summary>
        public bool IsCurrentlyUnstacking { get; private set; }

        void Awake()
        {
            // The last instance to wake replaces any earlier one.
            Instance = this;
        }

        public ControllerState ControllerState
        {
            get { return _controllerState; }
            // The value is not compared with the old one, so every assignment of Ready starts the
            // soundtrack lookup again, even when the state was already Ready.
            set
            {
                _controllerState = value;
                if (value == ControllerState.Ready)
                {
                    RvolutionController.Instance.SoundtrackHelper.FindIdAndLaunchSoundtrack();
                }
            }
        }

        /// <summary>
        /// Toggles the whole menu section object, not the individual menus; their own active flags
        /// are set by SetActiveMenus.
        /// </summary>
        public void SetActive(bool value)
        {
            RvolutionController.Instance.MenuSection.SetActive(value);
        }


        /// <summary>
        /// Top of the stack, or null when the stack is empty or its top object has been destroyed.
        /// </summary>
        public BaseMenuComponent LastMenuComponent
        {
            get
            {
                if (Menus?.LastOrDefault() != null)
                {
                    return Menus.Last().GetComponent<BaseMenuComponent>();
                }
                return null;
            }
        }
        /// <summary>
        /// Bottom of the stack, the menu that GoToHomeMenuCoroutine keeps and refreshes.
        /// </summary>
        public BaseMenuComponent MainShowcaseMenuComponent
        {
            get
            {
                return Menus?.FirstOrDefault()?.GetComponent<BaseMenuComponent>();
            }
        }

        /// <summary>
        /// Expects at least one menu on the stack; it compares the top's menu name, not its code.
        /// </summary>
        public bool IsCurrentMenuContainsNextShowcase()
        {
            return LastMenuComponent.MenuModel.Name == MenuName.MainMenuNextShowcase;
        }

        /// <summary>
        /// Entry just below the top; with a stack of three menus it reads index 1, and with a
        /// single menu it returns null.
        /// </summary>
        public BaseMenuComponent PreviousMenuComponent
        {
            get
            {
                if (Menus == null || Menus.Count == 1) return null;
                return Menus[Menus.Count - 2]?.GetComponent<BaseMenuComponent>();
            }
        }

        /// <summary>
        /// Null unless the top of the stack carries a SynopsisComponent, so it doubles as a test of
        /// whether a synopsis is on screen.
        /// </summary>
        public SynopsisComponent CurrentSynopsis
        {
            get
            {
                return Menus?.Last()?.GetComponent<SynopsisComponent>();
            }
        }

        public GlobalSynopsisComponent CurrentGlobalSynopsis
        {
            get
            {
                return Menus?.Last()?.GetComponent<GlobalSynopsisComponent>();
            }
        }

        /// <summary>
        /// Asks the server for the top menu's data again, rather than running the lighter refresh.
        /// </summary>
        public IEnumerator ReloadCurrentMenu()
        {
            yield return LastMenuComponent.AskMenuFromServerCoroutine();
        }



        /// <summary>
        /// Loads the menu    
        /// </summary>
        /// <returns>The menu coroutine.</returns>
        public IEnumerator LoadMainMenu()
        {
            using (new LoadingItem())
            {
                MenuManagerComponent.Instance.ControllerState = ControllerState.LoadingMenu;
                var menuType = MenuType.MainMenu;
                MenuResult menuResult = null;


                yield return LoadModulesBar();


                yield return GetMainMenuFromServer((result, type) =>
                                                   {
                                                       menuResult = result;
                                                       menuType = type;
                                                   });
                yield return LoadMenuFromResult(menuResult, menuType);
                MenuManagerComponent.Instance.ControllerState = ControllerState.Ready;
            }
        }

        public IEnumerator LoadSearchMenu()
        {
            using (new LoadingItem())
            {
                yield return FadeOutLastMenu();
                // There is no server data for search, so the model is built here, and a fresh Guid
                // is used each time the menu opens.
                BaseMenuComponent menuComponent = InstanciateSpecificMenuComponent(MenuCode.Search, MenuName.Search, RvolutionController.Instance.MenuSection);
                menuComponent.MenuType = MenuType.MainMenu;
                menuComponent.MenuModel = new Rvolution.Api.Common.Menu() { Code = MenuCode.Search,Name = MenuName.Search,Id=Guid.NewGuid() };
                Menus.Add(menuComponent);
                yield return menuComponent.WaitReady();
            }
        }


        public IEnumerator LoadPersonFilmographyMenu(Button personButton)
        {
            using (new LoadingItem())
            {
                yield return FadeOutLastMenu();

                // The cast yields null if the theme layout for this code produces a prefab without
                // a PersonFilmographyMenuComponent.
                PersonFilmographyMenuComponent menuComponent = InstanciateSpecificMenuComponent(MenuCode.PersonFilmography, MenuName.Search, RvolutionController.Instance.MenuSection) as PersonFilmographyMenuComponent;
                menuComponent.MenuType = MenuType.MainMenu;
                menuComponent.MenuModel = new Rvolution.Api.Common.Menu()
                {
                    Code = MenuCode.PersonFilmography,
                    Name = MenuName.Search,
                    Id = Guid.NewGuid()
                };

                // Only PersonLinkDirector maps to Director; a PersonLinkActor button, or any other
                // button type, maps to Actor.
                menuComponent.SetPersonData(personButton.Text, personButton.Type == ButtonType.PersonLinkDirector ? PersonRole.Director : PersonRole.Actor);

                Menus.Add(menuComponent);
                yield return menuComponent.WaitReady();
            }
        }

        public IEnumerator LoadFavouriteScenesMenu(Rvolution.Api.Common.Button movieButton,System.Action<FavouriteScenesMenuComponent> onInstanciated = null)
        {
            // Unlike the other loaders, this one neither fades out the current top nor adds the
            // component to Menus. The callback receives the component before InitValues fills it.
            using (new LoadingItem())
            {
                FavouriteScenesMenuComponent menuComponent = InstanciateSpecificMenuComponent(MenuCode.FavouritesScenes, MenuName.FavouritesScenes, RvolutionController.Instance.MenuSection) as FavouriteScenesMenuComponent;
                menuComponent.MenuType = MenuType.MainMenu;
                menuComponent.MenuModel = new Rvolution.Api.Common.Menu()
                {
                    Code = MenuCode.FavouritesScenes,
                    Name = MenuName.FavouritesScenes,
                    Id = Guid.NewGuid()
                };
                onInstanciated?.Invoke(menuComponent);
                yield return menuComponent.InitValues(movieButton);
                yield return menuComponent.WaitReady();
            }
        }


        public IEnumerator GetMainMenuFromServer(Action<MenuResult, MenuType> onResult)
        {
            // Makes two calls in sequence: the showcase module first, then the menu for that
            // module's Id. A module whose action is Menu switches the request to GetShowcaseMenu.
            // On a failed module call the method stops with the state still LoadingMenu and never
            // calls onResult. Otherwise onResult is called even when the menu itself is null.
            MenuManagerComponent.Instance.ControllerState = ControllerState.LoadingMenu;

            ModuleShowcaseResult moduleShowcaseResult = null;


            yield return VelmeLin.GetShowcaseModule(result => moduleShowcaseResult = result);

            if (moduleShowcaseResult == null || moduleShowcaseResult.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            MenuType menuType = MenuType.MainMenu;
            if (moduleShowcaseResult.ModuleShowcase?.Action == ModuleActionType.Menu)
            {
                menuType = MenuType.GetShowcaseMenu;
            }

            MenuResult menuResult = null;
            yield return VelmeLin.GetMenu(moduleShowcaseResult.ModuleShowcase.Id, menuType, RvolutionBusiness.Instance.IsParentalControlActive, result => menuResult = result);

            if (menuResult?.Menu != null)
            {
                // The server menu is relabelled as the main menu, so
                // InstanciateSpecificMenuComponent uses the MainMenu theme settings and
                // IsCurrentMenuIsMainMenu is true, whatever code the server sent.
                menuResult.Menu.Code = MenuCode.MainMenu;
                menuResult.Menu.Name = MenuName.MainMenu;
                menuResult.Menu.Title = moduleShowcaseResult.ModuleShowcase.Text;
            }

            MenuManagerComponent.Instance.ControllerState = ControllerState.Ready;

            onResult(menuResult, menuType);
        }

        private IEnumerator LoadModulesBar()
        {
            // Each call creates a new bar under ModulesSection. Moving it to the first sibling
            // places it first in the hierarchy, and Unity UI draws earlier siblings behind later
            // ones.
            GameObject modulebarInstance = (UnityEngine.Object.Instantiate(Resources.Load("ContextualViews/ShowcaseMenu/Modules"), RvolutionController.Instance.ModulesSection.transform) as GameObject);
            modulebarInstance.transform.SetAsFirstSibling();
            // WaitUntil checks the condition once per frame until ModulesComponent.Instance
            // reports that it is loaded.
            yield return new WaitUntil(() =>
            {
                return ModulesComponent.Instance.IsLoaded;
            });
        }

        /// <summary>
        /// Loads the menu  
        /// </summary>
        /// <returns>The menu coroutine.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="menuType">Menu type.</param>
        public IEnumerator LoadMenuById(Guid id, MenuType menuType)
        {
            // Fetches by Id and passes the result on; a failed or empty result only fades the
            // current top back in.
            using (new LoadingItem())
            {
                MenuResult menu = null;
                yield return VelmeLin.GetMenu(id, menuType, RvolutionBusiness.Instance.IsParentalControlActive, result => menu = result);

                yield return LoadMenuFromResult(menu, menuType);
            }
        }

        /// <summary>
        /// Used to display specific menu based on multiple whithelist
        /// </summary>
        /// <param name="id"></param>
        /// <param name="menuTypeMultipleSelection">Whithelist based on categories</param>
        /// <param name="videoType">Video type menu</param>
        /// <returns></returns>
        public IEnumerator LoadMenuForMultipleSelection(Guid id, MenuTypeMultipleSelection menuTypeMultipleSelection, ItemType videoType)
        {
            // Same shape as LoadMenuById, but it uses the whitelist context and video type and
            // builds a MultipleSelectionMenu instead of a themed layout.
            using (new LoadingItem())
            {
                MenuMultipleSelectionResult menu = null;
                yield return VelmeLin.GetMenuMultipleSelection(id, menuTypeMultipleSelection, videoType, RvolutionBusiness.Instance.IsParentalControlActive, result => menu = result);
                yield return LoadMenuMultipleSelectionFromResult(menu, menuTypeMultipleSelection);
            }
        }

        /// <summary>
        /// Loads the menu by letter.
        /// </summary>
        /// <returns>The menu by letter.</returns>
        /// <param name="menuLetter">Menu letter.</param>
        /// <param name="menuType">Menu type.</param>
        public IEnumerator LoadMenuByLetter(string menuLetter, MenuType menuType)
        {
            // The letter is both the request key and, through LoadMenuFromResult, the value stored
            // as MenuLetter, which GetLetterMenu later searches for.
            using (new LoadingItem())
            {
                MenuResult menu = null;
                yield return VelmeLin.GetMenu(menuLetter, menuType, RvolutionBusiness.Instance.IsParentalControlActive, result => menu = result);

                yield return LoadMenuFromResult(menu, menuType, menuLetter);
            }
        }

        private IEnumerator LoadMenuFromResult(MenuResult menuResult, MenuType menuType, string menuLetter = null)
        {
            // Fails on a null result, a null menu or any error code; nothing is pushed in that
            // case, and the current top is faded in without waiting. Success hands off to
            // LoadMenu.
            if (menuResult?.Menu == null || menuResult.ErrorCode != ErrorCode.Success)
            {
                FadeInLastMenu();
                yield break;
            }

            yield return LoadMenu(menuResult.Menu, menuType, menuLetter);
        }

        /// <summary>
        /// Load a menu from the server based on various filter
        /// Called when user double click OpenType button
        /// </summary>
        /// <param name="menuResult"></param>
        /// <param name="menuType"></param>
        /// <param name="menuLetter"></param>
        /// <returns></returns>
        private IEnumerator LoadMenuMultipleSelectionFromResult(MenuMultipleSelectionResult menuResult, MenuTypeMultipleSelection menuType, string menuLetter = null)
        {
            // Same failure rule as LoadMenuFromResult, for the multiple-selection result type.
            if (menuResult?.Menu == null || menuResult.ErrorCode != ErrorCode.Success)
            {
                FadeInLastMenu();
                yield break;
            }

            yield return LoadMenuMultipleSelection(menuResult.Menu, menuType, menuLetter);
        }


        /// <summary>
        /// Loads the menu.
        /// Can be a menu or a collection
        /// </summary>
        /// <returns> The menu.</returns>
        /// <param name="menu">Menu.</param>
        /// <param name="menuType">Menu type.</param>
        /// <param name="menuLetter">Menu letter (if MenuAlphabet)</param>
        public IEnumerator LoadMenu(Rvolution.Api.Common.Menu menu, MenuType menuType, string menuLetter = null)
        {
            // The current top is faded out before the new component exists. Type, letter and model
            // are set before the push and before WaitReady, so the component has its data from the
            // start. For menus that were not opened by letter, menuLetter stays null.
            using (new LoadingItem())
            {
                yield return FadeOutLastMenu();
                BaseMenuComponent menuComponent = InstanciateSpecificMenuComponent(menu.Code, menu.Name, RvolutionController.Instance.MenuSection);
                menuComponent.MenuType = menuType;
                menuComponent.MenuLetter = menuLetter;
                menuComponent.MenuModel = menu;
                Menus.Add(menuComponent);
                yield return menuComponent.WaitReady();
            }
        }


        /// <summary>
        /// Fill MultipleSelectionMenu
        /// 
        /// This is used when user double click a opentype
        /// Instantiate and fill the MultipleSelectionMenu with video of whitelisted category in the current video.
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="menuType"></param>
        /// <param name="menuLetter"></param>
        /// <returns></returns>
        public IEnumerator LoadMenuMultipleSelection(Rvolution.Api.Common.Menu menu, MenuTypeMultipleSelection menuType, string menuLetter = null)
        {
            using (new LoadingItem())
            {
                yield return FadeOutLastMenu();
                // Skips the theme-layout lookup and always uses the MultipleSelectionMenu prefab.
                // The GridElement parenting repeats what InstanciateSpecificMenuComponent does for
                // themed menus.
                GameObject menuInstance = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.MultipleSelectionMenu, RvolutionController.Instance.MenuSection);
                MultipleSelectionMenuComponent multipleSelectionMenu = menuInstance.GetComponent<MultipleSelectionMenuComponent>();
                GridElement gridElement = menuInstance.GetComponent<GridElement>();
                if (gridElement != null)
                {
                    gridElement.Parent = RvolutionController.Instance.MenuSection.GetComponent<RectTransform>();
                }
                multipleSelectionMenu.MultipleSelectionContext = menuType;
                multipleSelectionMenu.MenuLetter = menuLetter;
                multipleSelectionMenu.MenuModel = menu;
                Menus.Add(multipleSelectionMenu);
                yield return multipleSelectionMenu.WaitReady();
            }
        }

        private BaseMenuComponent InstanciateSpecificMenuComponent(MenuCode menuCode, MenuName menuName, GameObject parent)
        {
            // Looks up the theme settings entry for this menu code; SingleOrDefault throws if the
            // theme lists the code more than once. The layout type is then compared as an exact,
            // case-sensitive string.
            var menuSettings = RvolutionBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == menuCode);
            GameObject menu = null;

            // The layout decides the prefab, and the code or layout decides the menu bar context.
            // For example, CategoryMenu with a Scroll layout gets the CategoryMenu context, but
            // with a Showcase layout it gets MenuView. SeasonDetails, Search and PersonFilmography
            // layouts get no MenuBarContextHolder at all.
            if (menuSettings.MenuLayoutType == "Showcase")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.ShowcaseMenu, parent);
                if (menuCode == MenuCode.MainMenu)
                {
                    menu.AddComponent<MainMenuComponent>();
                    menu.AddComponent<MenuBarContextHolder>().ContextType = MenuBarContextsEnum.MainMenuShowcaseModule;
                }
                else
                {
                    menu.AddComponent<MenuBarContextHolder>().ContextType = MenuBarContextsEnum.MenuView;
                }
            }
            else if (menuSettings.MenuLayoutType == "Scroll")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.ScrollMenu, parent);
                if (menuCode == MenuCode.CategoryMenu)
                {
                    menu.AddComponent<MenuBarContextHolder>().ContextType = MenuBarContextsEnum.CategoryMenu;
                }
                else
                {
                    menu.AddComponent<MenuBarContextHolder>().ContextType = MenuBarContextsEnum.MenuView;
                }
            }
            else if (menuSettings.MenuLayoutType == "SeasonDetails")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.SeasonDetailsMenu, parent);
            }
            else if (menuSettings.MenuLayoutType == "Search")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.SearchMenu, parent);
            }
            else if (menuSettings.MenuLayoutType == "PersonFilmography")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.PersonFilmographyMenu, parent);
            }
            else if (menuSettings.MenuLayoutType == "MoviesWithFavouritesScenes")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.MoviesWithFavouritesScenes, parent);
                menu.AddComponent<MenuBarContextHolder>().ContextType = MenuBarContextsEnum.MenuView;
            }
            else if (menuSettings.MenuLayoutType == "FavouriteScenesFromItem")
            {
                menu = GUIHelper.Instanciate(RvolutionController.Instance.ResourceLibrary.FavouriteScenesFromItemMenu, parent);
                menu.AddComponent<MenuBarContextHolder>().ContextType = MenuBarContextsEnum.FavouriteScenesFromItemMenu;
            }

            if (menu == null)
            {
                // No menu component was found -> nothing to do here :)
                return null;
            }

            BaseMenuComponent menuComponent = menu.GetComponent<BaseMenuComponent>();
            // Gives the grid element its parent's RectTransform to lay out against, when the
            // prefab has one.
            GridElement gridElement = menu.GetComponent<GridElement>();
            if (gridElement != null)
            {
                gridElement.Parent = parent.GetComponent<RectTransform>();
            }

            return menuComponent;
        }

        /// <summary>
        /// Leaves only the top menu active.
        /// </summary>
        public void SetActiveMenus()
        {
            SetActiveMenus(Menus.Count - 1);
        }

        /// <summary>
        /// Sets the active menus from menuIndex. If /!\ layout construction /!\ shoul be rebuild correctly
        /// </summary>
        /// <param name="menuIndex">Menu index.</param>
        public void SetActiveMenus(int menuIndex)
        {
            // Menus at or above menuIndex are activated and those below are deactivated. With four
            // menus and an index of 2, entries 0 and 1 are hidden and 2 and 3 are shown; an index
            // of 0 shows all. The counter also advances on null entries, so it stays equal to the
            // list index, and each live menu's canvas is refreshed after its flag changes.
            int menuCpt = 0;

            foreach (BaseMenuComponent menu in Menus)
            {
                if (menu != null)
                {
                    menu.SetActive(menuCpt >= menuIndex);
                    MenuCanvasComponent layoutRebuilder = menu.GetComponent<MenuCanvasComponent>();
                    if (layoutRebuilder != null)
                    {
                        layoutRebuilder.Refresh();
                    }
                }
                menuCpt++;
            }
        }

        public IEnumerator FadeOutLastMenu(bool needToDestroyMenu = false)
        {
            // Waits for the fade to finish; the flag tells the menu whether to destroy itself
            // afterwards. An empty stack does nothing.
            BaseMenuComponent menuComponent = Menus.LastOrDefault();
            if (menuComponent != null)
            {
                yield return menuComponent.FadeOutCoroutine(needToDestroyMenu);
            }
        }

        public void FadeInLastMenu()
        {
            // Starts the fade without waiting for it, so callers continue at once.
            BaseMenuComponent menuComponent = Menus.LastOrDefault();
            if (menuComponent != null)
            {
                StartCoroutine(menuComponent.FadeInCoroutine());
            }
        }

        public bool IsPreviousMenuASynopsis()
        {
            // Tests the current top of the stack, not the entry below it.
            return LastMenuComponent is SynopsisComponent;
        }

        /// <summary>
        /// Loads a media.
        /// </summary>
        /// <returns>The media.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="button">Button.</param>
        /// <param name="animationdirection">Animation direction of the synopsis.</param>
        IEnumerator LoadMedia(Guid id, Button button, string animationdirection = null)
        {
            // Fetches the media before anything changes on screen. On failure it calls
            // GoToPreviousMenu, which acts only in the Ready state; when this runs through
            // DoShowMediaCoroutine the state is LoadingMenu, so that call does nothing.
            using (new LoadingItem())
            {
                MediaResult media = null;
                yield return VelmeLin.GetMedia(id, result => media = result);

                if (media == null || media.ErrorCode != ErrorCode.Success)
                {
                    GoToPreviousMenu();
                    yield break;
                }

                yield return FadeOutLastMenu();


                GameObject synopsisInstance;
                // Only audio and video get a synopsis; any other type is logged, and the method
                // stops after the current top has already faded out.
                switch (media.MediaInfo.Type)
                {
                    case MediaType.Audio:
                    case MediaType.Video:
                        synopsisInstance = GUIHelper.Instanciate(RvolutionVideoThemeManager.GetMovieSynopsis(), RvolutionController.Instance.MenuSection);
                        synopsisInstance.name = "MovieSynopsis_" + id;
                        break;

                    default:
                        Debug.LogError("Impossible d'instancier un synopsis pour le type " + media.MediaInfo.Type);
                        yield break;
                }

                SynopsisComponent synopsisComponent = synopsisInstance.GetComponent<SynopsisComponent>();
                // The model's only button is the one that opened it, and its Id is the media Id,
                // so RefreshMenu with that Id finds this synopsis.
                synopsisComponent.MenuModel = new Rvolution.Api.Common.Menu()
                {
                    Buttons = new Button[] { button },
                    Title = media.MediaInfo.Title,
                    Id = id,
                    Code = MenuCode.Synopsis,
                    Name = MenuName.SynopsisVideo,
                };
                synopsisComponent.Media = media.MediaInfo;
                synopsisComponent.SynopsisAnimationDirection = animationdirection;


                Menus.Add(synopsisComponent);
                // Waits on the component's IsReady flag instead of WaitReady.
                yield return new WaitUntil(() => synopsisComponent.IsReady);
            }
        }

        public void GoToPreviousMenu()
        {
            // Back requests made while loading or closing are dropped, not queued.
            if (ControllerState == ControllerState.Ready)
            {
                StartCoroutine(GoToPreviousMenuCoroutine());
            }
        }

        public IEnumerator GoToPreviousMenuCoroutine()
        {
            // Wait for the menu is ready and can work
            yield return new WaitUntil(() => ControllerState == ControllerState.Ready);
            lock (Lock)
            {
                // first of all, if we are in the main menu, we need to kill because we load a menu

                if (CancelAnyPendingShow())
                {
                    // The cancelled load may or may not have pushed its menu by now, so whichever
                    // menu is on top is checked and faded in only if it is ready.
                    var synopsisMenu = Menus[Menus.Count - 1];
                    if (synopsisMenu != null && synopsisMenu.IsReady)
                    {
                        // if it is a back from a call to show media -> fade the last menu
                        FadeInLastMenu();
                    }
                }
                else
                {
                    if (Menus.Count < 2)
                    {
                        // User came from outside at the first menu -> call ask exit
                        RvolutionController.Instance.CheckExit();
                    }
                    else
                    {
                        // Unstack empty menus
                        ControllerState = ControllerState.ClosingMenu;
                        yield return this.UnstackAllEmptyMenus();

                        var lastMenu = Menus[Menus.Count - 1];
                        if (lastMenu != null)
                        {
                            yield return lastMenu.FadeInCoroutine();
                        }

                        // Call to unload only when we already displayed the menu we want to see
                        RootController.Instance.UnloadUnusedAssets();
                        ControllerState = ControllerState.Ready;
                    }

                }
            }
        }

        /// <summary>
        /// Pops the top unconditionally, then keeps popping while the new top is empty and allows
        /// going back when empty. It reads the new top after each removal, so the caller keeps at
        /// least two menus on the stack before calling it.
        /// </summary>
        private IEnumerator UnstackAllEmptyMenus()
        {
            var lastMenu = Menus[Menus.Count - 1];
            do
            {
                yield return lastMenu.FadeOutCoroutine(true);
                // This ends either when Unity has destroyed the object, which makes it compare
                // equal to null, or when the menu is not set to be destroyed on fade out.
                while (lastMenu != null && lastMenu.DestroyOnFadeOut)
                {
                    yield return null;
                }

                this.Menus.RemoveAt(this.Menus.Count - 1);
                lastMenu = this.Menus[this.Menus.Count - 1];

            } while (lastMenu != null && lastMenu.IsMenuEmpty() && lastMenu.GoBackIfEmptyIsAllowed);
        }

        public void GoToHomeMenu()
        {
            StartCoroutine(GoToHomeMenuCoroutine());
        }

        /// <summary>
        /// Runs without checking the current state. Once one menu is left, it is activated, asked
        /// to refresh and faded in, under LoadingMenu. Ready is set only after the fade, and assets
        /// are unloaded last.
        /// </summary>
        private IEnumerator GoToHomeMenuCoroutine()
        {
            if (Menus.Count > 1)
            {
                yield return UnStackMenuUntilHome();
            }
            ControllerState = ControllerState.LoadingMenu;
            SetActiveMenus(0);
            var menu = Menus.FirstOrDefault();
            if (menu != null)
            {
                yield return menu.AskToRefreshMenuCoroutine();
                yield return menu.FadeInCoroutine();
            }
            ControllerState = ControllerState.Ready;
            RootController.Instance.UnloadUnusedAssets();
        }

        public IEnumerator UnStackMenuUntilHome()
        {
            // Observers are told of the focus change with null, since the menu that will have
            // focus is not yet on top.
            MenuObservable.Instance.OnPreviousMenuFocused?.Invoke(null);

            IsCurrentlyUnstacking = true;
            // A load still in flight is stopped, so it cannot push a menu onto the stack while it
            // is being emptied. Its cancel sets Ready, so ClosingMenu comes after it and keeps
            // back requests out until the stack is emptied.
            CancelAnyPendingShow();
            ControllerState = ControllerState.ClosingMenu;

            // Each pass pops the current top after its fade out, waiting for its object to be
            // destroyed if it is set to be, until only the home menu remains.
            while (Menus.Count > 1)
            {
                var lastMenu = Menus[Menus.Count - 1];
                if (lastMenu != null)
                {
                    yield return lastMenu.FadeOutCoroutine(true);
                }
                while (lastMenu != null && lastMenu.DestroyOnFadeOut)
                {
                    yield return null;
                }
                Menus.RemoveAt(Menus.Count - 1);

            }
            ControllerState = ControllerState.Ready;
            IsCurrentlyUnstacking = false;
        }

        public IEnumerator KillAnySearchMenu()
        {
            // Finds the lowest Search, QuickSearch or Letter menu, then pops everything from the
            // top down to and including it. With [Main, Category, Search, Synopsis], remFrom is 2,
            // two passes remove Synopsis and then Search, and Category is activated and faded in.
            // With no match it ends at once.
            lock (Lock)
            {
                int remFrom = -1;
                for (int i = 0; i < Menus.Count; i++)
                {
                    var menu = Menus[i];
                    if (menu != null && menu.MenuModel!=null)
                    {
                        if (menu.MenuModel.Code == MenuCode.Search ||
                            menu.MenuModel.Code == MenuCode.QuickSearch ||
                            menu.MenuModel.Code == MenuCode.Letter)
                        {
                            remFrom = i;
                            break;
                        }
                    }
                }

                if (remFrom == -1) yield break;

                int maxi = Menus.Count - 1;
                // The loop variable only counts the pops; each pass always removes whatever is
                // currently last.
                for (int i = maxi; i >= remFrom; i--)
                {
                    var lastMenu = Menus[Menus.Count - 1];
                    if (lastMenu != null)
                    {
                        yield return lastMenu.FadeOutCoroutine(true);
                    }
                    Menus.RemoveAt(Menus.Count - 1);

                }

                this.SetActiveMenus(Menus.Count - 1);

                var menuToActive = Menus[Menus.Count - 1];
                if (menuToActive != null)
                {
                    yield return menuToActive.FadeInCoroutine();
                }
            }
        }

        /// <summary>
        /// Pushes directly through LoadMenu, outside DoShowMediaCoroutine, so it is neither gated
        /// by ControllerState nor cancellable by a back request.
        /// </summary>
        public IEnumerator ShowBonusMenu(Rvolution.Api.Common.Menu menu)
        {
            yield return LoadMenu(menu, MenuType.MainMenu);
        }

        public IEnumerator DoShowMediaCoroutine(IEnumerator doSomething)
        {
            // A request arriving while another load runs, or while menus are closing, is dropped.
            // For example, of two quick presses only the first runs. The finally block clears
            // _pendingShow and returns to Ready when the load ends.
            if (ControllerState != ControllerState.LoadingMenu)
            {
                if (ControllerState == ControllerState.ClosingMenu)
                {
                    yield break;
                }

                ControllerState = ControllerState.LoadingMenu;
                using (new LoadingItem())
                {
                    try
                    {
                        // Stored before it is yielded, so CancelAnyPendingShow can stop this exact
                        // enumerator while it runs.
                        _pendingShow = doSomething;
                        yield return _pendingShow;
                    }
                    finally
                    {
                        _pendingShow = null;
                        ControllerState = ControllerState.Ready;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the bonus content menu the server keeps for this item.
        /// </summary>
        public void InitBonusMenu(Button source)
        {
            // Runs through DoShowMediaCoroutine, so a back or home request made while it loads can
            // cancel it.
            StartCoroutine(DoShowMediaCoroutine(LoadMenuById(source.Id, MenuType.Item)));
        }

        public void ShowMedia(Button button)
        {
            StartCoroutine(ShowMediaCoroutine(button));
        }

        public IEnumerator ShowMediaCoroutine(Button button, string animationDirection = null)
        {
            // Maps the button type to a loader. Folder opens by Id as a MainMenu, a letter button
            // uses its Text as the letter, and media buttons open a synopsis. Types not listed
            // leave the loader null, so nothing happens.
            IEnumerator doLoadMediaCoroutine = null;

            switch (button.Type)
            {
                case ButtonType.MenuByType:
                case ButtonType.MenuActorFilmography:
                case ButtonType.MenuCompany:
                case ButtonType.MenuDirectorFilmography:
                case ButtonType.MenuClassement:
                case ButtonType.MenuScene:
                    doLoadMediaCoroutine = LoadMenuById(button.Id, MenuType.MenuType1);
                    break;

                case ButtonType.Folder:
                    doLoadMediaCoroutine = LoadMenuById(button.Id, MenuType.MainMenu);
                    break;

                case ButtonType.MenuLetter:
                    doLoadMediaCoroutine = LoadMenuByLetter(button.Text, MenuType.MenuType2);
                    break;

                case ButtonType.Gallery:
                    doLoadMediaCoroutine = LoadMenuById(button.Id, MenuType.GetShowcaseMenu);
                    break;
                case ButtonType.Synopsis:
                case ButtonType.Video:
                case ButtonType.Audio:
                case ButtonType.ShowcaseVideo:
                    doLoadMediaCoroutine = LoadMedia(button.Id, button, animationDirection);
                    break;
                case ButtonType.PersonLinkDirector:
                case ButtonType.PersonLinkActor:
                    doLoadMediaCoroutine = LoadPersonFilmographyMenu(button);
                    break;
            }
            if (doLoadMediaCoroutine != null)
                yield return this.DoShowMediaCoroutine(doLoadMediaCoroutine);
        }

        public void ShowNextSynopsisAndPlay(Button button, bool destroyAfter = true, string animationdirection = null)
        {
            StartCoroutine(ShowNextSynopsisAndPlayCoroutine(button, destroyAfter, animationdirection));
        }

        IEnumerator ShowNextSynopsisAndPlayCoroutine(Button button, bool destroyAfter = true, string animationdirection = null)
        {
            // Keeps a reference to the synopsis being animated out and waits until Unity has
            // destroyed it. It then launches whichever synopsis is on top at that point.
            var lastSyno = CurrentSynopsis;
            this.CurrentSynopsis.AnimateOut(AnimationDirection.OnLeft, button, destroyAfter, animationdirection);
            yield return new WaitUntil(() => lastSyno == null);
            this.CurrentSynopsis.LaunchWhenReady();
        }

        public void LaunchNextEpisode(Button nextEpisode)
        {
            StartCoroutine(LaunchNextEpisodeCoroutine(nextEpisode));
        }

        IEnumerator LaunchNextEpisodeCoroutine(Button nextEpisode)
        {
            // A null button ends the coroutine before any popup is built.
            if (nextEpisode == null)
                yield break;

            NextEpisodeComponent nextEpisodeComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/NextEpisode/OutlinedNextEpisodePopup",
                                                                            (NextEpisodeComponent result) => nextEpisodeComponent = result);

            // The popup is built through a callback, so a null component means it could not be
            // created and nothing more is done; Init is started on its own and not awaited.
            if (nextEpisodeComponent == null)
                yield break;

            StartCoroutine(nextEpisodeComponent.Init(nextEpisode));
        }

        private bool CancelAnyPendingShow()
        {
            // Returns whether a load was stopped. Setting Ready here also starts the soundtrack
            // lookup through the ControllerState setter.
            if (_pendingShow == null)
                return false;

            StopCoroutine(_pendingShow);
            _pendingShow = null;
            ControllerState = ControllerState.Ready;
            return true;
        }

        public void ShowMireVideoFolderMenu(Rvolution.Api.Common.Menu menu)
        {
            // Pushes the given menu as a MainMenu type, outside DoShowMediaCoroutine, so it is not
            // gated by ControllerState.
            StartCoroutine(ShowMireVideoMenuCoroutine(menu));
        }

        IEnumerator ShowMireVideoMenuCoroutine(Rvolution.Api.Common.Menu menu)
        {
            yield return LoadMenu(menu, MenuType.MainMenu);
        }

        public bool IsCurrentMenuAGroup
        {
            // Null-safe, so an empty stack or a top without a model gives false.
            get { return this.LastMenuComponent?.MenuModel?.Code == MenuCode.BrowseGroup; }
        }

        public bool IsCurrentMenuIsMainMenu
        {
            get { return this.LastMenuComponent?.MenuModel?.Code == MenuCode.MainMenu; }
        }

        public List<BaseMenuComponent> GetMenusFromId(Guid menuId)
        {
            // Returns every entry with that Id, because the same menu can sit on the stack more
            // than once, and RefreshMenu refreshes them all.
            var menus = new List<BaseMenuComponent>();
            for (int i = 0; i < Menus.Count; i++)
            {
                var menu = Menus[i];
                if (menu != null && menu.MenuModel.Id == menuId)
                {
                    menus.Add(menu);
                }
            }

            return menus;
        }

        public BaseMenuComponent GetLetterMenu()
        {
            // The lowest menu with a non-blank letter, which in practice is one opened through
            // LoadMenuByLetter, since the other loaders leave MenuLetter null.
            return Menus.FirstOrDefault(k => !String.IsNullOrWhiteSpace(k.MenuLetter));
        }

        public Guid[] GetActiveMenusGuid()
        {
            // Ids in stack order from bottom to top; destroyed entries are skipped.
            var toReturn = new List<Guid>();

            for (int i = 0; i < Menus.Count; i++)
            {
                var menu = Menus[i];
                if (menu != null)
                {
                    toReturn.Add(menu.MenuModel.Id);
                }
            }

            return toReturn.ToArray();
        }

        public IEnumerator ReloadActiveMenusCoroutine()
        {
            // Select gives a lazy view over Menus, so the loop in RefreshMenus walks the live list
            // as it yields.
            yield return RefreshMenus(Menus.Select(k => k), true);
        }

        public IEnumerator RefreshActiveMenus()
        {
            yield return RefreshMenus(Menus.Select(k => k), false);
        }

        public IEnumerator RefreshMenu(Guid menuId)
        {
            var menus = GetMenusFromId(menuId);
            yield return RefreshMenus(menus, false);
        }

        /// <summary>
        /// Menus are refreshed one after another, from bottom to top. A full server fetch is used
        /// when forced, and otherwise only for next-showcase, search and person filmography menus
        /// or a menu titled Module.Next; every other menu gets the lighter refresh.
        /// </summary>
        private IEnumerator RefreshMenus(IEnumerable<BaseMenuComponent> menus, bool isReloadNeeded = false)
        {
            using (new LoadingItem())
            {
                foreach (BaseMenuComponent menu in menus)
                {
                    if (isReloadNeeded || menu.MenuModel.Name == MenuName.MainMenuNextShowcase || menu.MenuModel.Title == "Module.Next" ||
                        menu.MenuModel.Code == MenuCode.Search || menu.MenuModel.Code == MenuCode.PersonFilmography)
                    {
                        yield return menu.AskMenuFromServerCoroutine();
                    }
                    else
                    {
                        yield return menu.AskToRefreshMenuCoroutine();
                    }
                }
            }
        }

        public void CloseSynopsis(SynopsisComponent synoToDestroy)
        {
            // Removes a synopsis from anywhere in the stack, not only from the top; a component
            // that is not on the stack is ignored.
            if (Menus.Contains(synoToDestroy))
            {
                UnityEngine.Object.Destroy(synoToDestroy.gameObject);
                this.Menus.Remove(synoToDestroy);
                RootController.Instance.UnloadUnusedAssets();
            }
        }

        public int GetMenuIndex(BaseMenuComponent target)
        {
            // Position found by reference equality from the bottom, or -1 when the target is not
            // on the stack.
            int i = 0;
            foreach (BaseMenuComponent menu in Menus)
            {
                if (menu == target)
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        public void GoBackIfEmpty()
        {
            StartCoroutine(GoBackIfEmptyCoroutine());
        }

        IEnumerator GoBackIfEmptyCoroutine()
        {
            // Since && binds tighter than ||, the condition reads: a synopsis whose item is gone,
            // or an empty menu that allows going back. The wait for Ready comes before the empty
            // marker is hidden and the back request is made, because GoToPreviousMenu drops
            // requests in any other state.
            var lastMenuComponent = MenuManagerComponent.Instance.LastMenuComponent;
            if (IsInDeletedSynopsis() || lastMenuComponent.IsMenuEmpty() && IsBackAllowedInThisMenuIfEmpty())
            {
                yield return new WaitUntil(() => MenuManagerComponent.Instance.ControllerState == ControllerState.Ready);
                MenuManagerComponent.Instance.LastMenuComponent.IsEmpty?.SetActive(false);
                MenuManagerComponent.Instance.GoToPreviousMenu();
            }
        }

        bool IsBackAllowedInThisMenuIfEmpty()
        {
            // Lists the nine menu codes that stay on screen even when empty; any other code, such
            // as BrowseGroup, gives true.
            var lastMenuComponent = MenuManagerComponent.Instance.LastMenuComponent;
            return lastMenuComponent.MenuModel.Code != MenuCode.AlphabeticMenu &&
                lastMenuComponent.MenuModel.Code != MenuCode.MainMenu &&
                lastMenuComponent.MenuModel.Code != MenuCode.BonusDetails &&
                lastMenuComponent.MenuModel.Code != MenuCode.Search &&
                lastMenuComponent.MenuModel.Code != MenuCode.MovieDetails &&
                lastMenuComponent.MenuModel.Code != MenuCode.SoundtrackDetails &&
                lastMenuComponent.MenuModel.Code != MenuCode.CategoryMenu &&
                lastMenuComponent.MenuModel.Code != MenuCode.SeasonDetails &&
                lastMenuComponent.MenuModel.Code != MenuCode.MoviesWithFavouritesScenes;
        }


        bool IsInDeletedSynopsis()
        {
            // True when a synopsis is on top and the menu below no longer has a button with the
            // synopsis's selected button Id. Without a synopsis on top, or without a menu below
            // it, the result is false.
            var synopsis = MenuManagerComponent.Instance.CurrentSynopsis;
            var previousMenu = MenuManagerComponent.Instance.PreviousMenuComponent;
            if (synopsis == null || previousMenu == null) return false;

            return !previousMenu.MenuModel.Buttons.Any(k => k.Id == synopsis.GetCurrentlySelectedButton().Id);
        }

    }
}
