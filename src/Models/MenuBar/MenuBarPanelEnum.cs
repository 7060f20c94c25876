namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// The panels of the contextual menu bar; MenuBarContexts fills each one.
    /// </summary>
    public enum MenuBarPanelEnum
    {
        Collection,
        Identify,
        Playback,
        FavouriteScenes,
        Edit,
        Group,
        Modules,
        State,
        Filters,
        MultipleOperations,
        Information,
        Various
    }
}
