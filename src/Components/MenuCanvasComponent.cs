/*
 * Places a menu or synopsis canvas in depth according to its menu index and keeps its mouse
 * raycasting in step with navigation focus. Start fills unassigned references from the same
 * GameObject, assigns the main camera, sets plane distance and sorting order, and registers the
 * instance in a static list. Each frame, Update enables the raycaster only while the related
 * ViewComponent has focus and the mouse is enabled. Refresh reapplies the position after the menu
 * index changes, and OnDestroy unregisters the instance.
 */
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class MenuCanvasComponent : MonoBehaviour
    {
        /// <summary>
        /// List instanciated canvases
        /// </summary>
        public static List<MenuCanvasComponent> InstanciatedCanvases;

        // for managing them when they will be destroyed
        public static object Lock = new object();

        /// <summary>
        /// Canvas representing this component
        /// </summary>
        public Canvas Canvas;

        /// <summary>
        /// GraphicRaycaster representing this component
        /// </summary>
        public GraphicRaycaster GraphicRaycaster;

        public CanvasScaler CanvasScaler;

        public BaseMenuComponent BaseMenuComponent;

        public SynopsisComponent SynopsisComponent;

        /// <summary>
        /// Taken from the menu component if there is one, otherwise from the synopsis component; it
        /// stays null when neither exists.
        /// </summary>
        private ViewComponent _viewComponent;

        /// <summary>
        /// When instanciated
        /// </summary>
        void Start()
        {
            if (Canvas == null)
            {
                Canvas = GetComponent<Canvas>();
            }

            if (BaseMenuComponent == null)
            {
                BaseMenuComponent = GetComponent<BaseMenuComponent>();
            }

            if (SynopsisComponent == null)
            {
                SynopsisComponent = GetComponent<SynopsisComponent>();
            }

            if (BaseMenuComponent == null)
            {
                BaseMenuComponent = GetComponent<BaseMenuComponent>();
            }

            if (BaseMenuComponent != null)
            {
                _viewComponent = BaseMenuComponent.GetComponent<ViewComponent>();
            }
            else if (SynopsisComponent != null )
            {
                _viewComponent = SynopsisComponent.GetComponent<ViewComponent>();
            }

            if (GraphicRaycaster == null)
            {
                GraphicRaycaster = GetComponent<GraphicRaycaster>();
            }
            
            if (CanvasScaler == null)
            {
                CanvasScaler = GetComponent<CanvasScaler>();
            }
            
            // Without a Canvas, both the camera assignment and the depth placement are skipped.
            if (Canvas != null)
            {
                Canvas.worldCamera = RootController.Instance.MainCamera;
                UpdateCanvasPosition();
            }

            AddCanvasCompoonent(this);

            if (GraphicRaycaster != null)
            {
                // The initial state uses the mouse setting alone; focus is first applied by
                // Update.
                SetRaycasterEnable(NavigationController.Instance.IsMouseEnabled);
            }
        }

        private void UpdateCanvasPosition()
        {
            if (BaseMenuComponent != null)
            {
                // Example: with a far clip plane of 1000 and MenuIndex 2, the distance is 1000 -
                // 501 - 10 = 489 and the sorting order is -98, so a higher index sits closer to
                // the camera and sorts in front.
                Canvas.planeDistance = RootController.Instance.MainCamera.farClipPlane - 500 - 1 - BaseMenuComponent.MenuIndex * 5;
                Canvas.sortingOrder = BaseMenuComponent.MenuIndex-100;
            }
            else if (SynopsisComponent != null)
            {
                Canvas.planeDistance = RootController.Instance.MainCamera.farClipPlane - 500 - 1 - SynopsisComponent.MenuIndex * 5;
                Canvas.sortingOrder = SynopsisComponent.MenuIndex-100;
            }
        }

        private void Update()
        {
            if (GraphicRaycaster != null)
            {
                // Recomputed every frame, so values pushed by SetRaycastersEnable last only until
                // each instance's next Update.
                SetRaycasterEnable(NavigationController.Instance.HasFocus(_viewComponent) && NavigationController.Instance.IsMouseEnabled);
            }
        }

        private void OnDestroy()
        {
            RemoveCanvasCompoonent(this);
        }

        /// <summary>
        /// Set the GraphicRaycaster component
        /// </summary>
        /// <param name="enable"></param>
        public void SetRaycasterEnable(bool enable)
        {
            if (GraphicRaycaster != null)
            {
                GraphicRaycaster.enabled = enable;
            }
        }

        /// <summary>
        /// Add item to list
        /// </summary>
        /// <param name="canvasComponent"></param>
        public static void AddCanvasCompoonent(MenuCanvasComponent canvasComponent)
        {
            lock (Lock)
            {
                if (InstanciatedCanvases == null)
                {
                    InstanciatedCanvases = new List<MenuCanvasComponent>();
                }
            }
            // Duplicates are not checked, so registering the same instance twice adds it twice.
            InstanciatedCanvases.Add(canvasComponent);
        }

        /// <summary>
        /// Remove item from list
        /// </summary>
        /// <param name="canvasComponent"></param>
        public static void RemoveCanvasCompoonent(MenuCanvasComponent canvasComponent)
        {
            lock (Lock)
            {
                // A null list or an unregistered instance is a no-op.
                if (InstanciatedCanvases != null && InstanciatedCanvases.Contains(canvasComponent))
                {
                    InstanciatedCanvases.Remove(canvasComponent);
                }
            }
        }

        public static void SetRaycastersEnable(bool enable)
        {
            lock (Lock)
            {
                if (InstanciatedCanvases != null)
                {
                    foreach (var canvasComponent in InstanciatedCanvases)
                    {
                        canvasComponent.SetRaycasterEnable(enable);
                    }
                }
            }
        }

        /// <summary>
        /// Call this after MenuIndex changes; Start places the canvas only once.
        /// </summary>
        public void Refresh()
        {
            UpdateCanvasPosition();
        }
    }
}
