using UnityEngine;

namespace Assets.Scripts.ComponentModel
{
    /// <summary>
    /// A panel of the slide menu.
    /// </summary>
    public abstract class SlidePanel : MonoBehaviour
    {
    }
}
