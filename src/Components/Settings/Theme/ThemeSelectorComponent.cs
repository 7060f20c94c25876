/*
 * A theme chooser popup that, on start, fills its scroll list with one ThemeElement per available
 * theme, ordered by ThemeName, and then hides the entry template. List entries call
 * ChangeThemePreview to show the focused theme's name and preview, and Validate to pass the chosen
 * name to NeoOptionsView. Validate then closes the popup, which deactivates the close button and
 * destroys this GameObject.
 */
using System.Linq;
using Assets.Scripts.Theme;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings.Theme
{
    public class ThemeSelectorComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _closeButton = null;
        [SerializeField]
        private GameObject _themeEntryPrefab = null;

        [SerializeField]
        private Text _themeSelectedName = null;
        [SerializeField]
        private Image _themeSelectedPreview = null;

        [SerializeField]
        private ScrollListThemeSelector _scrollList = null;
        
        void Start ()
        {
            // The list receives the entry prefab and this component as its data context before any
            // entries are added.
            this._scrollList.Init(this._themeEntryPrefab, this);
            this._scrollList.Add(
                RvolutionVideoThemeManager
                    .GetAvailableThemes()
                    .OrderBy(k => k.ThemeName)
                .Select(k =>
                    new ThemeElement()
                    {
                        Name = k.name,
                        Preview = k.Preview
                    }
                ).ToArray());
            
            // The template is hidden only after the list has been given its entries.
            this._themeEntryPrefab.SetActive(false);
        }

        public void ChangeThemePreview(string name, Sprite preview)
        {
            _themeSelectedName.text = name;
            _themeSelectedPreview.sprite = preview;
        }

        public void Validate(ThemeElement themeElement)
        {
            NeoOptionsView.ThemeChanged(themeElement.Name);
            // The popup closes right after the theme change is reported.
            Close();
        }

        public void Close()
        {
            _closeButton.SetActive(false);
            
            Destroy(gameObject);
        }
    }
}
