/*
 * A blank spacer entry; it sets no Type, so Type keeps its default value.
 */
namespace Assets.Scripts.Components.Settings.Models
{
    public class SettingsSpaceModel : SettingsModel
    {
    }
}
