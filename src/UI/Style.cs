/*
 * A serializable style record with a name, a font and three string arrays, plus an empty
 * MonoBehaviour type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class StyleComponent : MonoBehaviour
    {
    }

    [Serializable]
    public class Style
    {
        public string Name;
        public Font Font;

        public string[] Component;
        public string[] Property;
        public string[] Value;
    }
}
