/*
 * An extension coroutine that yields one frame at a time while the screen saver's State is
 * Killing. Callers can yield on it to wait until that state ends.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components.ScreenSaver
{
    public static class AbstractScreenSaverComponentExtension
    {
        public static IEnumerator WaitKillOver(this IScreenSaverComponent screenSaverComponent)
        {
            while (screenSaverComponent.State == ScreenSaverState.Killing)
            { 
                yield return null;
            }
        }
    }
}
