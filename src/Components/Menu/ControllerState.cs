namespace Assets.Scripts.Components.Menu
{
    /// <summary>
    /// State of the menu manager. Ready, the default, is when no menu is being loaded or closed;
    /// INITIALIZED is another name for it.
    /// </summary>
    public enum ControllerState
    {
        Ready,
        LoadingMenu,
        ClosingMenu,
        INITIALIZED = Ready
    }
}
