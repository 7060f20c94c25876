using System;

namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// One entry of a menu bar panel, as an IMenuBarOption builds it.
    /// </summary>
    public class MenuBarItem
    {
        public MenuBarItemTypes ItemType { get; set; }

        /// <summary>
        /// Translation key of the entry's text.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Resource path of the entry's icon.
        /// </summary>
        public string LogoResources { get; set; }

        public Action OnClick { get; set; }

        /// <summary>
        /// Asked each time the bar opens; null means always shown.
        /// </summary>
        public Func<bool> IsVisible { get; set; }

        /// <summary>
        /// State of a Toggle entry.
        /// </summary>
        public Func<bool> IsOn { get; set; }

        /// <summary>
        /// Called with the new state when a Toggle entry is clicked.
        /// </summary>
        public Action<bool> OnToggleValueChange { get; set; }
    }
}
