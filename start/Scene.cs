using System;
using System.Reflection;
using Assets.Scripts.Components;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Scriptable;
using Assets.Scripts.Theme;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Does the host's part that a Unity scene does: the root object with RootController, its key
    /// listener, camera and event system, and the application controller's prefab with the
    /// objects its serialized fields name.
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
            SetField(rootController, "_rvolutionControllerPrefab", CreateControllerPrefab(eventSystem, camera));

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
            prefab.AddComponent<RvolutionVideoThemeManager>();
            var warner = Section(controller.ForegroundSection, "NoInternetWarner").AddComponent<NoInternetWarnerComponent>();
            warner.CanvasGroup = warner.gameObject.AddComponent<CanvasGroup>();
            return prefab;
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
