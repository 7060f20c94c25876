/*
 * Holds the references for the slide menu header, set in the inspector: three text fields, avatar
 * and background images, three touch buttons and the view that owns the panel. It has no behaviour
 * of its own.
 */
using Assets.Scripts.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.SlideMenu
{
    public class SlideHeaderPanelComponent : SlidePanel
    {
        public Text EmailHeader;
        public Text LocationHeaderServer;
        public Text LocationHeaderCollection;
        public Image AvatarHeader;
        public Image BackgroundHeader;

        public TouchReceiverButton LeaveButton;
        public TouchReceiverButton SettingsButton;
        public TouchReceiverButton AboutButton;

        public NavigationHelpers.ViewComponent ParentViewComponent { get; set; }
    }
}
