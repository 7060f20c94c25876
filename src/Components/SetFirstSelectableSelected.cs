/*
 * Attaches to a GameObject as a MonoBehaviour whose Start and Update bodies are both empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components
{
    public class SetFirstSelectableSelected : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {

        }
    }
}
