namespace Assets.Scripts.Components.Settings.Models
{
    /// <summary>
    /// Kind of a settings row.
    /// </summary>
    public enum SettingsModelType
    {
        SectionTitle,
        SimpleText,
        Button,
        Toggle
    }
}
