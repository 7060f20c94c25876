/*
 * Serializable pairing of a name with a UI Image, with public fields Unity can serialize.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Business
{
    [System.Serializable]
    public class GraphicSwapperElement
    {
        public string Name;
        public Image Picture;
    }
}
