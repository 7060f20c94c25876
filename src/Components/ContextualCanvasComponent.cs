/*
 * Sets up a screen-space or world-space UI canvas on its GameObject and keeps its mouse raycasting
 * in step with navigation focus. Start creates any missing Canvas, GraphicRaycaster and
 * CanvasScaler, configures them from the inspector fields, and registers the instance in a static
 * list. Each frame, Update turns the raycaster on only while this object's ViewComponent has focus
 * and the mouse is enabled. OnDestroy removes the instance from the list, and the static
 * SetRaycastersEnable reaches every registered canvas at once.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers.ScreenHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components
{

    public class ContextualCanvasComponent : MonoBehaviour
    {
        /// <summary>
        /// List instanciated canvases
        /// </summary>
        public static List<ContextualCanvasComponent> InstanciatedCanvases;

        // for managing them when they will be destroyed
        public static object Lock = new object();

        public bool IsBehindCrossBar;

        /// <summary>
        /// GraphicRaycaster representing this component
        /// </summary>
        public GraphicRaycaster GraphicRaycaster { get; set; }

        /// <summary>
        /// Read only in Start, so changing it afterwards does not change the canvas.
        /// </summary>
        public RenderMode RenderMode;

        /// <summary>
        /// Like RenderMode, applied once in Start; the switch below fills in extra settings for two
        /// of the modes.
        /// </summary>
        public CanvasScaler.ScaleMode ScaleMode;

        public CanvasScaler CanvasScaler { get; set; }

        public Canvas Canvas;

        /// <summary>
        /// Taken from the same GameObject in Start and passed to NavigationController.HasFocus each
        /// frame; it is null if the object has no ViewComponent.
        /// </summary>
        private ViewComponent _viewComponent;

        #region MonoBehaviour

        /// <summary>
        /// When instanciated
        /// </summary>
        private void Start()
        {
            if (Canvas == null)
            {
                Canvas = gameObject.AddComponent<Canvas>();
            }

            // The canvas stays hidden while it is being configured and is shown again at the end
            // of Start.
            Canvas.enabled = false;
            Canvas.renderMode = RenderMode;

            _viewComponent = gameObject.GetComponent<ViewComponent>();

            if (GraphicRaycaster == null)
            {
                GraphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
            }

            if (CanvasScaler == null)
            {
                CanvasScaler = gameObject.AddComponent<CanvasScaler>();
            }

            CanvasScaler.uiScaleMode = ScaleMode;

            switch (ScaleMode)
            {
                case CanvasScaler.ScaleMode.ConstantPixelSize:
                    // With constant pixel size and a scale factor of 1, one UI unit is one screen
                    // pixel at 100 pixels per unit.
                    CanvasScaler.referencePixelsPerUnit = 100;
                    CanvasScaler.scaleFactor = 1;
                    break;
                case CanvasScaler.ScaleMode.ScaleWithScreenSize:
                    CanvasScaler.referenceResolution = new Vector2(ScreenHelper.ReferenceWidth, ScreenHelper.ReferenceHeight);
                    CanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
                    // A match value of 0 scales the canvas by screen width alone, measured against
                    // the reference width from ScreenHelper.
                    CanvasScaler.matchWidthOrHeight = 0;
                    break;
                default:
                    break;
            }


            switch(RenderMode)
            {
                case RenderMode.ScreenSpaceCamera:
                case RenderMode.WorldSpace:

                    // Only these two modes use a camera, so the main camera is assigned to them;
                    // screen-space overlay needs none.
                    Canvas.worldCamera = RootController.Instance.MainCamera;
                    break;

                default:
                    break;
            }


            // A fixed order of 2 draws this canvas above canvases in the same sorting layer with a
            // lower order, such as menu canvases whose MenuIndex - 100 is below 2.
            Canvas.sortingOrder = 2;

            AddCanvasComponent(this);

            if (GraphicRaycaster != null)
            {
                // Sets the initial state from the mouse setting alone; focus is first taken into
                // account by the next Update.
                SetRaycasterEnable(NavigationController.Instance.IsMouseEnabled);
            }
            Canvas.enabled = true;
        }

        private void Update()
        {
            if (GraphicRaycaster != null)
            {
                // Recomputed every frame, so a value set through SetRaycasterEnable or
                // SetRaycastersEnable holds only until this instance's next Update.
                SetRaycasterEnable(NavigationController.Instance.HasFocus(_viewComponent) && NavigationController.Instance.IsMouseEnabled);
            }
        }

        private void OnDestroy()
        {
            // Keeps the static list free of destroyed components, so SetRaycastersEnable does not
            // reach them.
            RemoveCanvasCompoonent(this);
        }

        #endregion

        /// <summary>
        /// Set the GraphicRaycaster component
        /// </summary>
        /// <param name="enable"></param>
        public void SetRaycasterEnable(bool enable)
        {
            // Tolerates a null raycaster; after Start one is always present because Start adds it
            // when it is missing.
            if (GraphicRaycaster != null)
            {
                GraphicRaycaster.enabled = enable;
            }
        }

        /// <summary>
        /// Add item to list
        /// </summary>
        /// <param name="canvasComponent"></param>
        public static void AddCanvasComponent(ContextualCanvasComponent canvasComponent)
        {
            lock (Lock)
            {
                if (InstanciatedCanvases == null)
                {
                    InstanciatedCanvases = new List<ContextualCanvasComponent>();
                }
            }
            // Duplicates are not checked, so registering the same instance twice adds it twice.
            InstanciatedCanvases.Add(canvasComponent);
        }

        /// <summary>
        /// Remove item from list
        /// </summary>
        /// <param name="canvasComponent"></param>
        public static void RemoveCanvasCompoonent(ContextualCanvasComponent canvasComponent)
        {
            lock (Lock)
            {
                // A null list or an instance that was never registered is a no-op.
                if (InstanciatedCanvases != null && InstanciatedCanvases.Contains(canvasComponent))
                {
                    InstanciatedCanvases.Remove(canvasComponent);
                }
            }
        }

        /// <summary>
        /// Applies one enabled state to the raycaster of every registered canvas while holding the
        /// lock.
        /// </summary>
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
    }
}
