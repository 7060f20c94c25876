/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Assets.Scripts.Components.ScreenSaver
{
    public class ExternalScreenSaverManagerComponent : MonoBehaviour
    {
    }
}
