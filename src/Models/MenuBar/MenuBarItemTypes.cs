namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// How CrossBarElementComponent shows and runs an entry. Button is member zero, so an empty
    /// MenuBarItem is a plain button.
    /// </summary>
    public enum MenuBarItemTypes
    {
        Button,
        Toggle,
        Popup,
        SortButton,
        ChooseUpdateSourceButton,
        Tasks,
        ScrapErrors
    }
}
