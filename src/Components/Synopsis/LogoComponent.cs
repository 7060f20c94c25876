using UnityEngine;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component to get logos for HDR and Definition
    /// </summary>
    public class LogoComponent : MonoBehaviour
    {
        /// <summary>
        /// The logo image component
        /// </summary>
        public GameObject LogoImage;
        /// <summary>
        /// The logo text component
        /// </summary>
        public GameObject LogoText;

        /// <summary>
        /// Texture for framerate
        /// </summary>
        public Sprite FramerateSprite;
    }
}
