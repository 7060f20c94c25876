using System;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.Scriptable;
using Assets.Scripts.Theme;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Start
{
    /// <summary>
    /// Does the host's part that a Unity scene does: the root object with RootController, its key
    /// listener, camera and event system, the scene's objects that the code reaches through their
    /// Instance, the application controller's prefab with the objects its serialized fields
    /// name, and the sign-in view that the controller opens. Only the serialized fields that the
    /// code reads are filled; no other view is written.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Builds the scene and wakes it, as Unity does when it loads the scene.
        /// </summary>
        public static RootController Load()
        {
            // Scene objects are filled before they wake, so everything starts inactive.
            var root = new GameObject("Root");
            root.SetActive(false);

            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.SetParent(root.transform);

            var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
            eventSystem.gameObject.AddComponent<StandaloneInputModule>();
            eventSystem.gameObject.AddComponent<InputsController>();
            eventSystem.gameObject.AddComponent<NavigationController>();
            eventSystem.transform.SetParent(root.transform);

            root.AddComponent<PrecompiledHelpersComponent>();
            var keyListener = root.AddComponent<KeyListenerComponent>();
            var rootController = root.AddComponent<RootController>();
            rootController.MainCamera = camera;
            rootController.EventSystem = eventSystem;
            SetField(rootController, "_keyListener", keyListener);
            CreateSceneObjects(root);
            SetField(rootController, "_rvolutionControllerPrefab", CreateControllerPrefab(eventSystem, camera));
            CreateSignInViews();

            root.SetActive(true);
            return rootController;
        }

        /// <summary>
        /// The controller's prefab: a template outside the scene (under an inactive holder, so it
        /// never wakes), with the controller disabled until RootController enables it.
        /// </summary>
        private static GameObject CreateControllerPrefab(EventSystem eventSystem, Camera camera)
        {
            var assets = new GameObject("Prefab assets");
            assets.SetActive(false);

            var prefab = new GameObject("RvolutionController");
            prefab.transform.SetParent(assets.transform);
            var controller = prefab.AddComponent<RvolutionController>();
            controller.enabled = false;
            controller.EventSystem = eventSystem;
            controller.MainCamera = camera;
            controller.PopupSection = Section(prefab, "PopupSection");
            controller.MenuSection = Section(prefab, "MenuSection");
            controller.ForegroundSection = Section(prefab, "ForegroundSection");
            controller.ModulesSection = Section(prefab, "ModulesSection");
            controller.Loader = Section(prefab, "Loader");
            controller.BackgroundCanvas = Section(prefab, "BackgroundCanvas").AddComponent<Canvas>();
            controller.CanvasGridRaycaster = Section(prefab, "CanvasGrid").AddComponent<GraphicRaycaster>();
            controller.ResourceLibrary = ScriptableObject.CreateInstance<ResourceLibrary>();
            prefab.AddComponent<ThemeSettingsComponent>();
            // A theme asset with no art: Unity's serializer leaves its arrays empty, never null.
            var dark = ScriptableObject.CreateInstance<ThemeDefinition>();
            dark.ThemeName = "Dark";
            dark.Backgrounds = new SpriteResource[0];
            dark.Buttons = dark.Selectors = new PrefabResource[0];
            prefab.AddComponent<RvolutionVideoThemeManager>().SetThemes(new[] { dark });
            // Found by GetComponent on the controller.
            prefab.AddComponent<SoundtrackHelperComponent>();
            prefab.AddComponent<AudioSource>();
            prefab.AddComponent<SortComponent>();
            controller.MediaScasErrorManagerComponent = prefab.AddComponent<MediaScasErrorManagerComponent>();
            controller.AnimatedBackgroundManager = prefab.AddComponent<AnimatedBackgroundManagerComponent>();
            controller.StageDirector = Section(prefab, "StageDirector").AddComponent<StageDirectorComponent>();
            controller.StageDirector.StageCamera = Section(controller.StageDirector.gameObject, "StageCamera").AddComponent<Camera>();
            controller.StageDirector.StageContainer = Section(controller.StageDirector.gameObject, "StageContainer");
            controller.BackgroundManager = Swapper<BackgroundsSwapperComponent>(controller.BackgroundCanvas.gameObject, "Backgrounds");
            controller.BackgroundManager.GetComponent<VideoPlayer>().targetTexture = new RenderTexture(new RenderTextureDescriptor(1920, 1080));
            controller.OverlayManager = Swapper<ImagesSwapperComponent>(controller.BackgroundCanvas.gameObject, "Overlays");
            // The menu stack and the menu bar live and go with the controller: a new sign-in
            // starts with no menus and a bar that is not openable yet.
            Section(prefab, "MenuManager").AddComponent<MenuManagerComponent>();
            CreateMenuBar(Section(prefab, "CrossBar"));
            var warner = Section(controller.ForegroundSection, "NoInternetWarner").AddComponent<NoInternetWarnerComponent>();
            warner.CanvasGroup = warner.gameObject.AddComponent<CanvasGroup>();
            return prefab;
        }

        /// <summary>
        /// The sign-in view that the controller opens, prefabs the build holds under Resources,
        /// under an inactive holder: the sequence with its status text and progress bar, and the
        /// connect view that the sequence opens first and hides (its component only; the sequence
        /// stops without it). No other view is given.
        /// </summary>
        public static void CreateSignInViews()
        {
            var assets = new GameObject("Prefab assets");
            assets.SetActive(false);
            Resources.SetPrefab("ContextualViews/Auth/ConnectView", Section(assets, "ConnectView").AddComponent<ConnectComponent>().gameObject);
            var view = Section(assets, "AuthView");
            // The view's Start adds the soundtrack's listener to this serialized event.
            view.AddComponent<ViewComponent>().OnCurrentlySelectedChangedAction = new UnityEvent();
            var sequence = view.AddComponent<AuthSequence>();
            SetField(sequence, "_statusText", Section(view, "Status").AddComponent<Text>());
            SetField(sequence, "_statusSlider", Section(view, "Progress").AddComponent<Slider>());
            Resources.SetPrefab("ContextualViews/Auth/AuthView", view);
        }

        /// <summary>
        /// The scene's own objects, reached through their Instance: they stay when the controller
        /// is made again. The screen saver sits outside the application, whose canvases it hides.
        /// </summary>
        private static void CreateSceneObjects(GameObject root)
        {
            var notificator = Section(root, "Notificator").AddComponent<NotificatorComponent>();
            var container = Section(notificator.gameObject, "Container");
            Section(container, "Message").AddComponent<Text>();
            SetField(notificator, "_container", container);

            var screenSaver = Section(root, "ScreenSaver").AddComponent<ScreenSaverComponent>();
            var window = Section(screenSaver.gameObject, "Window");
            window.SetActive(false);
            SetField(screenSaver, "_window", window);

            Section(root, "ScreenManager").AddComponent<ScreenManager>();
            Section(root, "MediaInfoWorker").AddComponent<MediaInfoWorkerComponent>();
            Section(root, "PictureDownloadManager").AddComponent<PictureDownloadManager>();
            var loadingBar = Section(root, "LoadingBar").AddComponent<LoadingBarComponent>();
            SetField(loadingBar, "_loadingBar", loadingBar.gameObject.AddComponent<Image>());
            var watermark = Section(root, "Watermark").AddComponent<WatermarkComponent>();
            foreach (var name in new[] { "RvolutionLogo", "RvideoLogo", "_trialText" })
            {
                SetField(watermark, name, Section(watermark.gameObject, name));
            }
        }

        /// <summary>
        /// The menu bar with its canvas, its view and the texts it writes; its button prefabs are
        /// views, not written.
        /// </summary>
        private static void CreateMenuBar(GameObject bar)
        {
            var crossBar = bar.AddComponent<CrossBarComponent>();
            // The view's Start adds the soundtrack's listener to this serialized event.
            bar.AddComponent<ViewComponent>().OnCurrentlySelectedChangedAction = new UnityEvent();
            SetField(crossBar, "_canvas", bar.AddComponent<Canvas>());
            SetField(crossBar, "_graphicRaycaster", bar.AddComponent<GraphicRaycaster>());
            foreach (var name in new[] { "_versionText", "_serverText", "_collectionText" })
            {
                SetField(crossBar, name, Section(bar, name).AddComponent<Text>());
            }
        }

        /// <summary>
        /// An image swapper with the two pictures it fades between.
        /// </summary>
        private static T Swapper<T>(GameObject parent, string name) where T : ImagesSwapperComponent
        {
            var swapper = Section(parent, name).AddComponent<T>();
            foreach (var element in new[] { "_imageElementA", "_imageElementB" })
            {
                var picture = Section(swapper.gameObject, element).AddComponent<Image>();
                if (swapper is BackgroundsSwapperComponent)
                {
                    // The backgrounds keep the aspect ratio of the picture they show.
                    picture.gameObject.AddComponent<AspectRatioFitter>();
                }
                typeof(ImagesSwapperComponent).GetField(element, BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(swapper, new GraphicSwapperElement { Picture = picture });
            }
            return swapper;
        }

        private static GameObject Section(GameObject parent, string name)
        {
            var section = new GameObject(name);
            section.transform.SetParent(parent.transform);
            return section;
        }

        /// <summary>
        /// Fills a private [SerializeField] field, as Unity's scene loading does.
        /// </summary>
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
