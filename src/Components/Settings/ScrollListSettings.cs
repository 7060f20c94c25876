/*
 * Closes the generic scroll list over SettingsModel items owned by a SettingsComponent, adding no
 * behavior of its own.
 */
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Settings.Models;

namespace Assets.Scripts.Components.Settings
{
    public class ScrollListSettings : ScrollListComponent<SettingsModel, SettingsComponent>
    {
    }
}
