/*
 * A scroll list type that binds ThemeElement models to a ThemeSelectorComponent context and has no
 * members of its own.
 */
using Assets.Scripts.Components.ScrollList;

namespace Assets.Scripts.Components.Settings.Theme
{
    public class ScrollListThemeSelector : ScrollListComponent<ThemeElement, ThemeSelectorComponent>
    {
    }
}
