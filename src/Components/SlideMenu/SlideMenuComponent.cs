/*
 * Declares the slide menu's scene references and drag state, with no methods here. It has a static
 * Instance slot, the panels, scrollbar and receivers wired in the inspector, and private fields
 * for the current context type, the tracked finger, the panel list and the positions of a slide.
 */
using System.Collections.Generic;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.ComponentModel;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Components.SlideMenu
{
	public class SlideMenuComponent : AbstractContextualBarComponent
	{
        public static SlideMenuComponent Instance;
        public GameObject ContentPanel;
        public GameObject HeaderPanelComponent;
        public GameObject PanelComponent;
        public GameObject Content;
        public Scrollbar MenuScrollBar;
        public RectTransform SlideReceiver;
        public GameObject CloseReceiver;

        public HeaderIconState headerIconState;
        /// <summary>
        /// Starts as null, so code that reads the header icon has to handle a missing texture.
        /// </summary>
        public Texture2D headerIcon = null;

        private MenuBarContextsEnum _currentType;
        private RectTransform _contentRectTransform;
        private SlideTouchReceiver _slideReceiver;
        private NavigationHelpers.ViewComponent _viewComponent;
        private CanvasGroup _viewCanvas;
        private List<SlidePanel> _panels;
        private TouchReceiverButton _closeReceiver;
        private bool _disabled;
        private SlideMenuState _menuState;
        private int _fingerIdent;

        /// <summary>
        /// Public and true by default, so the slide receiver stays interactable unless something
        /// turns it off.
        /// </summary>
        public bool SlideReceiverInteractable = true;
        /// <summary>
        /// These track a slide gesture: where the touch began, where the menu was at that moment,
        /// and where it should end up.
        /// </summary>
        private Vector2 _originTouchPosition;
        private Vector2 _originSlideMenuPosition;
        private Vector2 _destinationSlideMenuPosition;
	}
}
