using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Framework
{
    public static class StoppableCoroutineExtension
    {
        /// <summary>
        /// Starts the coroutine on this behaviour in a form that can be stopped and awaited.
        /// </summary>
        public static StoppableCoroutine StartStoppableCoroutine(this MonoBehaviour monoBehaviour, IEnumerator enumerator)
        {
            return new StoppableCoroutine(monoBehaviour, enumerator);
        }
    }
}
