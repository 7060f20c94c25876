/*
 * Moves a UI element from left to right across the screen at a random speed. Once it has passed
 * the right edge, it wraps back to just beyond the left edge at a new random height.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Other
{
    public class NyanCatComponent : MonoBehaviour
    {
        private int _speed = 0;

        public RectTransform NyanTransform;

        // Use this for initialization
        void Start()
        {
            // With the origin at the screen centre, an x of -width/2 minus the element width puts
            // it fully off the left edge.
            NyanTransform.localPosition = new Vector3(-Screen.width * 0.5f - NyanTransform.rect.width, Random.Range(-Screen.height * 0.5f, Screen.height * 0.5f), 0);
            _speed = Random.Range(30, 200);
        }

        // Update is called once per frame
        void Update()
        {
            if (NyanTransform.localPosition.x > Screen.width * 0.5f + NyanTransform.rect.width)
            {
                NyanTransform.localPosition = new Vector3(-Screen.width*0.5f - NyanTransform.rect.width, Random.Range(-Screen.height * 0.5f, Screen.height * 0.5f), 0);
            }

            // The speed is in units per second, scaled by frame time, and the two-argument Vector3
            // sets z to 0.
            NyanTransform.localPosition = new Vector3(NyanTransform.localPosition.x + _speed * Time.deltaTime, NyanTransform.localPosition.y);
        }

        public void Destroy()
        {
            Destroy(this.gameObject);
        }
    }
}
