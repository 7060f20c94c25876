namespace Assets.Scripts.Components.Settings
{
    /// <summary>
    /// Tabs of the settings view.
    /// </summary>
    public enum SettingsTab
    {
        General,
        User,
        Identification,
        Advanced
    }

    /// <summary>
    /// Setting value (stored by name): which main menu is shown.
    /// </summary>
    public enum MainMenuVariation
    {
        Old,
        New
    }
}
