namespace Assets.Scripts.Components.Settings.Models
{
    /// <summary>
    /// Kind of a settings row. The default value (0) is none of these: the spacer, which sets no
    /// kind, shows no part.
    /// </summary>
    public enum SettingsModelType
    {
        SectionTitle = 1,
        SimpleText,
        Button,
        Toggle
    }
}
