/*
 * These tests build a scene by hand and drive it frame by frame: an event system with the key
 * listener and navigation, a disabled application controller, an inactive object with the modules
 * row and menu manager, and the cross bar with its private fields set by reflection. Input is
 * simulated by reading the key listener's private static events and invoking them. Time passes
 * only through RunFrames, which steps the engine loop. The business singleton and the engine loop
 * are shared statics, so each test resets them at its end, and BuildScene resets them at its
 * start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.AmbiantMode;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The contextual menu bar on the scene's objects: the key listener's events move through its
    /// items and run the chosen one; on a synopsis it opens on the item shown.
    /// </summary>
    public class CrossBarTests
    {
        [Fact]
        public void Keys_ChooseAnItemOfTheOpenBarAndRunIt()
        {
            var bar = BuildScene();
            var menuView = new GameObject("menu").AddComponent<MenuBarContextHolder>();
            menuView.ContextType = MenuBarContextsEnum.MenuView;

            // Toogle opens the bar on the menu-view context. Frames are then run so the opened bar
            // has acted before any key arrives.
            bar.Toogle(menuView);
            RunFrames(0.3);
            // Collection panel: folders manager, settings, disconnect...
            Raise("OnDown");
            // Starting on the folders manager, down, down and up ends back on settings, the second
            // item of the panel.
            Raise("OnDown");
            Raise("OnUp");
            // The selected item is the one whose background circle image is enabled. Assert.Single
            // fails if no item, or more than one, is marked that way.
            var selected = bar.GetComponentsInChildren<CrossBarElementComponent>().Where(k => k.transform.Find("circle").GetComponent<Image>().enabled);
            Assert.Equal(LocalizationComponent.TranslateText("CrossBar.Settings"), Assert.Single(selected).transform.Find("text").GetComponent<Text>().text);

            // The submit event is raised with the bar's own view as its argument. The frames that
            // follow let the bar act on it before the visibility check.
            Raise("OnSubmit", bar.GetComponent<ViewComponent>());
            RunFrames(0.1);

            // The settings item closes the bar as it asks for the settings view.
            Assert.False(bar.IsVisible);
            // Both resets clear shared static state, so what this test leaves behind cannot leak
            // into the next one.
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }

        [Fact]
        public void SeenFilterToggle_OnAMenuWithNoSavedEntry_HidesTheSeenItems()
        {
            var bar = BuildScene();
            // "Always" makes the saved sort-and-filter path apply. The empty dictionary means this
            // menu has no saved entry, which is the case the test name describes.
            RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters = "Always";
            FilteringAndSortingHelper.MenuSortAndFiltersByMenuName = new Dictionary<string, Rvolution.Api.Common.MenuSortAndFilters>();
            var menuView = new GameObject("menu").AddComponent<MenuBarContextHolder>();
            menuView.ContextType = MenuBarContextsEnum.MenuView;
            bar.Toogle(menuView);
            RunFrames(0.3);
            var seen = LocalizationComponent.TranslateText("SortFilter.Seen");
            CrossBarElementComponent toggle = null;
            // The Seen toggle is on a later panel. Each OnRight moves to the next panel, with
            // frames between so its items exist, for up to 11 tries. If it is never found, toggle
            // stays null and the click below throws, failing the test.
            for (int i = 0; i < 11 && toggle == null; i++)
            {
                Raise("OnRight");
                RunFrames(0.2);
                toggle = bar.GetComponentsInChildren<CrossBarElementComponent>().FirstOrDefault(k => k.transform.Find("text").GetComponent<Text>().text == seen);
            }

            // The toggle is clicked directly, without going through the submit key.
            toggle.OnClick();

            // LastMenuComponent is the scroll menu that BuildScene registered, so the disabled
            // filter is checked on that menu.
            Assert.Contains("Seen", MenuManagerComponent.Instance.LastMenuComponent.GetDisabledFilters());
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }

        [Fact]
        public void Synopsis_OpensTheBarOnItsItem()
        {
            var bar = BuildScene();
            // The menu below uses this button's Id as its own Id, so the synopsis and its single
            // button refer to the same item.
            var movie = new Rvolution.Api.Common.Button { Id = Guid.NewGuid(), Type = Rvolution.Api.Common.ButtonType.Movie };
            // What LoadMedia gives a synopsis it makes from the theme's synopsis view.
            var holder = new GameObject("MovieSynopsis");
            // The object stays inactive while it is configured, so Unity does not wake its
            // components until SetActive(true) further down.
            holder.SetActive(false);
            var synopsis = holder.AddComponent<SynopsisComponent>();
            synopsis.MenuModel = new Rvolution.Api.Common.Menu { Buttons = new[] { movie }, Id = movie.Id, Code = Rvolution.Api.Common.MenuCode.Synopsis };
            var view = holder.GetComponent<ViewComponent>();
            view.ScrollListModuleBehaviour = ScrollListModuleBehaviour.Unmodified;
            view.FocusOnStart = true;
            view.OnPlay = new UnityEvent();
            view.OnCurrentlySelectedChangedAction = new UnityEvent();
            MenuManagerComponent.Instance.Menus.Add(synopsis);
            // The theme settings map the Synopsis menu code to the "Synopsis" layout type.
            RvolutionBusiness.Instance.ThemeSettings = new Assets.Scripts.Models.ThemeSettings { MenuSettings = new[] { new Assets.Scripts.Models.MenuSettings { MenuCode = Rvolution.Api.Common.MenuCode.Synopsis, MenuLayoutType = "Synopsis" } } };
            var scene = MenuManagerComponent.Instance.gameObject;
            // The stage director, overlay manager and watermark are put on the menu manager's
            // object. The watermark's two logo fields are set by reflection because they are
            // private.
            RvolutionController.Instance.StageDirector = scene.AddComponent<StageDirectorComponent>();
            RvolutionController.Instance.OverlayManager = scene.AddComponent<ImagesSwapperComponent>();
            WatermarkComponent.Instance = scene.AddComponent<WatermarkComponent>();
            Fields.Set(WatermarkComponent.Instance, "RvolutionLogo", new GameObject("logo"));
            Fields.Set(WatermarkComponent.Instance, "RvideoLogo", new GameObject("logo"));
            holder.SetActive(true);
            // Activation wakes the synopsis. FocusOnStart and the frames let it take focus before
            // the options key is sent.
            RunFrames(0.2);

            // The options key on the synopsis.
            NavigationController.Instance.OnContextualMenuPerformed();

            Assert.True(bar.IsVisible);
            // Assert.Same requires the bar's context source to be the very button object, not just
            // an equal one.
            Assert.Same(movie, bar.Context.Source);
            Assert.Contains(bar.Context.Panels.SelectMany(k => k.Items), k => k.Label == "ContextMenu.Play" && k.IsVisible());
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }

        [Fact]
        public void EventSystemDestroyed_ItsNavigationLeavesTheKeyListenersEvents()
        {
            // This test needs only the event system object, so it resets the loop itself instead
            // of calling BuildScene.
            EngineLoop.Reset();
            var input = new GameObject("EventSystem");
            input.AddComponent<EventSystem>();
            input.AddComponent<StandaloneInputModule>();
            input.AddComponent<InputsController>();
            var navigation = input.AddComponent<NavigationController>();
            RunFrames(0.1);

            // The scene unloads: the key listener, added first, goes first.
            UnityEngine.Object.Destroy(input);
            RunFrames(0.1);

            foreach (var key in new[] { "OnCancel", "OnContextualMenu" })
            {
                // A null event field means it has no subscribers, so it counts as an empty
                // invocation list. The check passes only if no remaining delegate targets the
                // destroyed navigation controller.
                var handler = (Delegate)typeof(InputsController).GetField(key, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.DoesNotContain(handler?.GetInvocationList() ?? new Delegate[0], k => ReferenceEquals(k.Target, navigation));
            }
            EngineLoop.Reset();
        }

        /// <summary>
        /// What the bar reads as it opens on a menu: settings, the key listener and navigation, the
        /// application controller, the modules row and the open menu (inactive: no start), and the
        /// bar with the serialized fields its view holds.
        /// </summary>
        internal static CrossBarComponent BuildScene()
        {
            // Both singletons are reset first, so the scene never sees state left over from an
            // earlier test.
            EngineLoop.Reset();
            RvolutionBusiness.Reset();
            RvolutionBusiness.Instance.Settings = new Rvolution.Api.Common.Settings { SaveMenusSortAndFilters = "Never" };

            var input = new GameObject("EventSystem");
            input.AddComponent<EventSystem>();
            input.AddComponent<StandaloneInputModule>();
            input.AddComponent<InputsController>();
            input.AddComponent<NavigationController>();

            var holder = new GameObject("RvolutionController");
            // The holder is inactive while components are added. The controller is disabled, so
            // Awake still runs at activation, but Start and Update do not.
            holder.SetActive(false);
            var controller = holder.AddComponent<RvolutionController>();
            controller.enabled = false;
            holder.AddComponent<SoundtrackHelperComponent>();
            holder.SetActive(true);

            // This object is never activated, so none of its components wakes or starts. The
            // modules row, menu manager and root controller are registered through
            // Fields.SetInstance instead.
            var inactive = new GameObject("inactive");
            inactive.SetActive(false);
            controller.AnimatedBackgroundManager = inactive.AddComponent<AnimatedBackgroundManagerComponent>();
            inactive.AddComponent<ScrollRect>();
            var modules = inactive.AddComponent<ModulesComponent>();
            modules.ScrollModules = inactive.AddComponent<ScrollListModules>();
            var menu = inactive.AddComponent<ScrollMenuComponent>();
            menu.ScrollRectComponent = inactive.AddComponent<ScrollRectComponent>();
            menu.MenuModel = new Rvolution.Api.Common.Menu();
            var menus = inactive.AddComponent<MenuManagerComponent>();
            menus.Menus.Add(menu);
            Fields.SetInstance(modules);
            Fields.SetInstance(menus);
            Fields.SetInstance(inactive.AddComponent<RootController>());

            var root = new GameObject("CrossBar");
            // The bar's object stays inactive until every private field below is set, so its Awake
            // at activation already sees them.
            root.SetActive(false);
            var bar = root.AddComponent<CrossBarComponent>();
            var view = root.AddComponent<ViewComponent>();
            view.ScrollListModuleBehaviour = ScrollListModuleBehaviour.Unmodified;
            view.OnSubmit = new UnityEvent();
            view.OnSubmit.AddListener(bar.OnSubmit);
            view.OnCurrentlySelectedChangedAction = new UnityEvent();
            view.OnPlay = new UnityEvent();
            // These fields are private, so they are assigned by reflection with values a
            // serialized view would hold.
            Fields.Set(bar, "_canvas", root.AddComponent<Canvas>());
            Fields.Set(bar, "_graphicRaycaster", root.AddComponent<GraphicRaycaster>());
            Fields.Set(bar, "_versionText", Fields.Child<Text>(root, "version"));
            Fields.Set(bar, "_serverText", Fields.Child<Text>(root, "server"));
            Fields.Set(bar, "_collectionText", Fields.Child<Text>(root, "collection"));
            Fields.Set(bar, "_horizontalPanel", Fields.Child<Transform>(root, "horizontal"));
            Fields.Set(bar, "_verticalPanel", Fields.Child<Transform>(root, "vertical"));
            Fields.Set(bar, "_horizontalPanelPlaceHolders", new LayoutGridElement[0]);
            // The vertical panel gets five placeholders, named place0 to place4, while the
            // horizontal panel gets none.
            var placeHolders = new LayoutGridElement[5];
            for (int i = 0; i < placeHolders.Length; i++)
            {
                placeHolders[i] = Fields.Child<LayoutGridElement>(root, "place" + i);
            }
            Fields.Set(bar, "_verticalPanelPlaceHolders", placeHolders);

            // The assets object stays inactive, so the two template buttons are built without
            // waking and are only stored as prefabs.
            var assets = new GameObject("assets");
            assets.SetActive(false);
            var panelButton = Fields.Child<CrossBarHorizontalElementComponent>(assets, "panel");
            Fields.Set(panelButton, "_selector", new GameObject("selector"));
            Fields.Set(panelButton, "_canvasGroup", panelButton.gameObject.AddComponent<CanvasGroup>());
            Fields.Set(panelButton, "_icon", Fields.Child<Image>(panelButton.gameObject, "icon"));
            Fields.Set(panelButton, "_text", Fields.Child<Text>(panelButton.gameObject, "text"));
            Fields.Set(bar, "_horizontalPanelButtonPrefab", panelButton.gameObject);
            var itemButton = Fields.Child<CrossBarElementComponent>(assets, "item");
            itemButton.gameObject.AddComponent<CanvasGroup>();
            var text = Fields.Child<Text>(itemButton.gameObject, "text");
            text.gameObject.AddComponent<LayoutGridTextElement>();
            Fields.Set(itemButton, "_interactFromText", text.gameObject.AddComponent<MouseInteraction>());
            Fields.Set(itemButton, "_text", text);
            Fields.Set(itemButton, "_icon", Fields.Child<Image>(itemButton.gameObject, "icon"));
            Fields.Set(itemButton, "_loading", new GameObject("loading"));
            Fields.Set(itemButton, "_imagesLoading", new Image[0]);
            // This circle image is the one the first test reads to tell which item is selected.
            Fields.Set(itemButton, "_backgroundSelectorCircle", Fields.Child<Image>(itemButton.gameObject, "circle"));
            Fields.Set(bar, "_verticalPanelButtonPrefab", itemButton.gameObject);

            root.SetActive(true);
            bar.SetOpenable(true);
            // The view hooks the key listener's events after its start delay.
            RunFrames(0.2);
            return bar;
        }

        /// <summary>Runs frames for at least this time and at least 40 frames.</summary>
        internal static void RunFrames(double seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            // The loop stops only when both 40 frames have run and the time has passed. With a 5
            // ms sleep per frame, RunFrames(0.1) is bound by the 40 frames, which take at least
            // 200 ms. RunFrames(0.3) is bound by time and gives at most about 60 frames.
            for (int frame = 0; frame < 40 || DateTime.UtcNow < end; frame++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
        }

        /// <summary>Raises one of the key listener's events, as a key press does.</summary>
        internal static void Raise(string key, params object[] args)
        {
            // The events are read as private static fields of InputsController. A null value,
            // meaning no subscriber, raises nothing. A name with no such field makes GetValue
            // throw.
            var handler = (Delegate)typeof(InputsController).GetField(key, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            handler?.DynamicInvoke(args);
        }
    }
}
