using System;
using UnityEngine;

namespace Assets.Scripts.Scriptable
{
    /// <summary>
    /// Name pairs a sprite with the string the theme lookups match on.
    /// </summary>
    [Serializable]
    public class SpriteResource
    {
        public string Name;
        public Sprite Sprite;
    }
}
