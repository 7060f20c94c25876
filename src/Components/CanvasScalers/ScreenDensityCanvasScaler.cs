using System;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ScreenHelpers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.CanvasScalers
{
    /// <summary>
    /// Scales the root canvas according to the screen density.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    [AddComponentMenu("Layout/Mobile Canvas Scaler")]
    public class ScreenDensityCanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Density 1 means 96 DPI, so a 192 DPI screen gets a canvas scale factor of 2.
        /// </summary>
        const float kLogBase = 2;
        const float DENSITY_ONE_DPI = 96;

        [Tooltip("If a sprite has this 'Pixels Per Unit' setting, then one pixel in the sprite will cover one unit in the UI.")]
        [SerializeField]
        protected float m_ReferencePixelsPerUnit = 100;
        /// <summary>
        /// If a sprite has this 'Pixels Per Unit' setting, then one pixel in the sprite will cover one unit in the UI.
        /// </summary>
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }


        [Tooltip("The DPI to assume if the screen DPI is not known.")]
        [SerializeField]
        protected float m_FallbackScreenDPI = 96;
        /// <summary>
        /// The DPI to assume if the screen DPI is not known.
        /// </summary>
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }


        [Tooltip("The pixels per inch to use for sprites that have a 'Pixels Per Unit' setting that matches the 'Reference Pixels Per Unit' setting.")]
        [SerializeField]
        protected float m_DefaultSpriteDPI = 96;
        /// <summary>
        /// The pixels per inch to use for sprites that have a 'Pixels Per Unit' setting that matches the 'Reference Pixels Per Unit' setting.
        /// </summary>
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = value; } }


        [Tooltip("The amount of pixels per unit to use for dynamically created bitmaps in the UI, such as Text.")]
        [SerializeField]
        protected float m_DynamicPixelsPerUnit = 1;
        /// <summary>
        /// The amount of pixels per unit to use for dynamically created bitmaps in the UI, such as Text.
        /// </summary>
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }

        /// <summary>
        /// The start value of 1 means a first density of 1 does not write the canvas scale factor
        /// or update the drag threshold.
        /// </summary>
        [NonSerialized, UsedImplicitly] float m_previous_density = 1f;
        [NonSerialized] float m_PrevReferencePixelsPerUnit = 100;
        private Canvas m_Canvas;

        /// <summary>
        /// Gets or sets the canvas zoom factor.
        /// </summary>
        /// <value>The canvas zoom factor.</value>
        protected static float m_canvasZoomFactor;

        /// <summary>
        /// Gets or sets the canvas zoom factor.
        /// </summary>
        /// <value>The canvas zoom factor.</value>
        public static float CanvasZoomFactor 
        {
            // Shared by every instance, so the root canvas scaler that last ran decides the value
            // for the whole application.
            get { return m_canvasZoomFactor; }
            set
            {
                m_canvasZoomFactor = value;
            }
        }

        protected ScreenDensityCanvasScaler()
        {
        }

        /// <summary>
        /// Converts to point.
        /// </summary>
        /// <param name="distanceInContext">The distance in context.</param>
        /// <returns></returns>
        public static float ConvertToPoint(float distanceInContext)
        {
            // Divides by the zoom factor, which stays 0 until a scaler has run
            // HandleConstantPhysicalSize, so calls before that give infinity or NaN.
            return distanceInContext / CanvasZoomFactor;
        }

        /// <summary>
        /// Converts to point.
        /// </summary>
        /// <param name="distanceInContext">The distance in context.</param>
        /// <returns></returns>
        public static Vector2 ConvertToPoint(Vector2 distanceInContext)
        {
            return distanceInContext / CanvasZoomFactor;
        }

        private float _currentDpi;

        /// <summary>
        /// Called when the <see cref="T:UnityEngine.EventSystems.UIBehaviour"/> is enabled. Control is given
        /// to the rest of the <see cref="T:UnityEngine.EventSystems.UIBehaviour"/> before OnEnabled is called.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = GetComponent<Canvas>();
            
        }

        /// <summary>
        /// Called when the <see cref="T:UnityEngine.EventSystems.UIBehaviour"/> is disabled.
        /// </summary>
        protected override void OnDisable()
        {
            // Puts the canvas back to scale 1 when the component is disabled, unless the last
            // density applied was already about 1.
            SetScaleFactor(1);
            base.OnDisable();
        }

        // Update is called when layout is applied (requires Edit Mode updating)
        /// <summary>
        /// Ons the update.
        /// </summary>
        protected virtual void Update()
        {
            Handle();
        }

        /// <summary>
        /// Handles this instance.
        /// </summary>
        protected virtual void Handle()
        {
            // Only a root canvas is scaled; a nested canvas inherits its scale from the root.
            if (m_Canvas == null || !m_Canvas.isRootCanvas) return;

            if (m_Canvas.renderMode == RenderMode.WorldSpace)
            {
                HandleWorldCanvas();
                return;
            }

            HandleConstantPhysicalSize();
        }

        /// <summary>
        /// Handles the world canvas.
        /// </summary>
        protected virtual void HandleWorldCanvas()
        {
            SetScaleFactor(m_DynamicPixelsPerUnit);
        }

        /// <summary>
        /// Handles the size of the constant physical.
        /// </summary>
        protected virtual void HandleConstantPhysicalSize()
        {
            // In the editor the DPI comes from the resolution and screen diagonal; on the device
            // the DPI reported by the screen helper is used.
            if (ApplicationHelper.IsRunningInEditor)
            {
                _currentDpi = ScreenHelper.GetDpiFromResolutionAndScreenDiag();
            }
            else
            {
                _currentDpi = ScreenHelper.ScreenDpi;
            }
            // A DPI of 0 is taken as unknown, and the fallback DPI is used instead.
            _currentDpi = Mathf.Approximately(_currentDpi, 0) ? m_FallbackScreenDPI : _currentDpi;
            CanvasZoomFactor = _currentDpi/DENSITY_ONE_DPI;
            SetScaleFactor(CanvasZoomFactor);
        }

        /// <summary>
        /// Sets the scale factor.
        /// </summary>
        /// <param name="density">The density.</param>
        private void SetScaleFactor(float density)
        {
            // Skipping near-equal values avoids rewriting the canvas scale factor and updating the
            // drag threshold on every frame.
            if (Mathf.Approximately(density, m_previous_density)) return;
            m_Canvas.scaleFactor = density;
            m_previous_density = density;
            // The drag threshold always follows CanvasZoomFactor, even when the value applied is
            // the world-space or disable value, which is a different density.
            AdaptingEventSystemDragThreshold.UpdatePixelDrag(CanvasZoomFactor);
        }
    }
}
