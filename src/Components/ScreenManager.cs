/*
 * Keeps a static instance that exposes the fullscreen state and an on-demand switch event. Each
 * frame it detects changes between windowed and non-windowed modes and caps the resolution at
 * 1920×1080 while keeping the new mode.
 */
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Components
{
    public class ScreenManager : MonoBehaviour
    {
        public static ScreenManager Instance { get; private set; }
        public float Dpi { get; private set; }
        private UnityEvent _onSwitchFullScreenMode;
        /// <summary>
        /// Starts true, so an app that begins windowed goes through the windowed branch on its
        /// first frame.
        /// </summary>
        private bool _appPreviouslyInFullscreen = true;

        public bool IsAppInFullscreen()
        {
            // Every mode other than Windowed counts as fullscreen.
            return Screen.fullScreenMode != FullScreenMode.Windowed;
        }


        public UnityEvent OnSwitchFullScreenMode
        {
            get
            {
                // Created on first access, so callers never receive null unless it was set to
                // null.
                if (_onSwitchFullScreenMode == null)
                {
                    _onSwitchFullScreenMode = new UnityEvent();
                }

                return _onSwitchFullScreenMode;
            }
            set => _onSwitchFullScreenMode = value;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            Screen.fullScreen = true;
        }

        private void InitScreenDpi()
        {
            Dpi = Screen.dpi;

            Screen.SetResolution(1920, 1080, true);
        }


        private void Update()
        {
         
            // Acts only on a change of mode; a resolution above 1920 wide or 1080 high is lowered
            // to that size.
            if (IsAppInFullscreen() && !_appPreviouslyInFullscreen)
            {
                if (Screen.width > 1920 || Screen.height > 1080)
                {
                    Screen.SetResolution(1920, 1080, true);
                }

                _appPreviouslyInFullscreen = true;
            }
            else if (!IsAppInFullscreen() && _appPreviouslyInFullscreen)
            {
                if (Screen.width > 1920 || Screen.height > 1080)
                {
                    Screen.SetResolution(1920, 1080, false);
                }

                _appPreviouslyInFullscreen = false;
            }


        }
    }
}
