namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// One panel of the menu bar: a title key, an icon and its entries.
    /// </summary>
    public class MenuBarPanelContext
    {
        public string Title { get; set; }

        public string IconResources { get; set; }

        public MenuBarItem[] Items { get; set; }

        /// <summary>
        /// The panel shown first when the bar opens.
        /// </summary>
        public bool HasFocusOnStart { get; set; }

        /// <summary>
        /// Kept when the bar opens with only its contextual panels.
        /// </summary>
        public bool IsContextualPanel { get; set; }
    }
}
