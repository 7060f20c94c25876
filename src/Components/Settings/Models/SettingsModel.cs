/*
 * Base of every settings entry, holding the kind tag that subclass constructors set.
 */
namespace Assets.Scripts.Components.Settings.Models
{
    public class SettingsModel
    {
        public SettingsModelType Type;
    }
}
