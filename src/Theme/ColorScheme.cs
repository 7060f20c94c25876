/*
 * A ScriptableObject asset that can be created from the editor's Create menu and holds five
 * colors, for titles, borders, text, icons and backgrounds.
 */
using UnityEngine;

namespace Assets.Scripts.Theme
{
    [CreateAssetMenu(fileName = "ColorScheme.asset", menuName = "Valvatro/Color Scheme")]
    public class ColorScheme : ScriptableObject
    {
        public Color ShowcaseTitleColor;

        public Color BorderColor;

        public Color TextColor;

        public Color IconColor;

        public Color BackColor;
    }
}
