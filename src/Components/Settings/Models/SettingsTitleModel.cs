/*
 * A section heading entry; its constructor stores the title text and tags it SectionTitle.
 */
namespace Assets.Scripts.Components.Settings.Models
{
    public class SettingsTitleModel : SettingsModel
    {
        public string Title;

        public SettingsTitleModel(string title)
        {
            Type = SettingsModelType.SectionTitle;
            Title = title;
        }
    }
}
