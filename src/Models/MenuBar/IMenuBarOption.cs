using Assets.Scripts.Business.CrossBarEnums;

namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// One entry of the contextual menu bar. MenuBarContexts creates the implementing class by
    /// reflection, so it needs a public parameterless constructor.
    /// </summary>
    public interface IMenuBarOption
    {
        /// <summary>
        /// Builds the entry for the context the bar was opened on.
        /// </summary>
        MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type);
    }
}
