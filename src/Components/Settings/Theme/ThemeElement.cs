/*
 * Pairs a theme's name with a sprite used as its preview image.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Settings.Theme
{
    public class ThemeElement
    {
        public string Name;
        public Sprite Preview;
    }
}
