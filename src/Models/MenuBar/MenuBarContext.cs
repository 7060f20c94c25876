using System.Collections.Generic;

namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// The whole bar for one opening: its panels in screen order and the object it was opened on.
    /// </summary>
    public class MenuBarContext
    {
        public List<MenuBarPanelContext> Panels { get; set; }

        /// <summary>
        /// The selected item (a Button, ModuleButton, FavouriteSceneButton...) that the bar's
        /// actions work on.
        /// </summary>
        public object Source { get; set; }
    }
}
