/*
 * Sets explicit controller navigation among four tab toggles. Moving down cycles Folders, Options,
 * Identif, Account and back to Folders, and moving up runs the reverse. The right of each toggle
 * points to the target passed to SetRightNavigation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class SettingsMenuToggleComponent : MonoBehaviour
    {

        public Selectable FoldersToggle;
        public Selectable OptionsToggle;
        public Selectable IdentifToggle;
        public Selectable AccountToggle;

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetRightNavigation(Selectable target)
        {
            // Explicit mode makes the UI use these neighbours instead of automatic ones. The left
            // target is kept from the toggle's current navigation.
            FoldersToggle.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AccountToggle,
                selectOnDown = OptionsToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            // FoldersToggle's navigation was just replaced, but its selectOnLeft was carried over,
            // so every toggle still gets the original left target.
            OptionsToggle.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = FoldersToggle,
                selectOnDown = IdentifToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            IdentifToggle.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = OptionsToggle,
                selectOnDown = AccountToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            AccountToggle.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = IdentifToggle,
                selectOnDown = FoldersToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
        }
    }
}
