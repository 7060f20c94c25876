/*
 * Moves a UI image across the screen from just off the left edge to just past the right edge, at a
 * random height and speed, then waits a random time and goes again. Start runs the InitMove
 * coroutine, which sets up the path and raises _ready. Update then advances the image each frame
 * and restarts InitMove once the image has passed the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Animations
{
    public class RandomMoveFromAToB : MonoBehaviour 
    {
        private float _startPositionX;
        private float _startPositionY;
        private float _endPosition;
        private float _speedAjust;
        private bool _ready;
        private RectTransform _rect;

        private Image _image;
	
        private void Start()
        {
            _image = gameObject.GetComponent<Image>();
            _rect = gameObject.GetComponent<RectTransform>();

            StartCoroutine(InitMove(false));
        }
	
        private void Update()
        {
            if (_ready)
            {
                // Lerping toward a point 1000 past the end still lets the image cross
                // _endPosition. A target of exactly _endPosition would only be approached, never
                // passed.
                _startPositionX = Mathf.Lerp(_startPositionX, _endPosition + 1000, Time.deltaTime * _speedAjust);
                _rect.position = new Vector3(_startPositionX, _startPositionY);

                if (_startPositionX > _endPosition)
                {
                    // InitMove clears _ready before its first yield, so this restart fires once
                    // rather than every frame during the wait.
                    StartCoroutine(InitMove(false));
                }
            }
        }

        private IEnumerator InitMove(bool firstStart)
        {
            _ready = false;

            if (!firstStart)
            {
                _startPositionX = 0 - _rect.rect.width;
                _endPosition = Screen.width + _rect.rect.width;
            }
            else
            {
                _startPositionX = Random.Range(0 - _rect.rect.width, Screen.width);
                _endPosition = Screen.width + _rect.rect.width;
            }
            _startPositionY = Random.Range(0, Screen.height);
            _speedAjust = Random.Range(0.005f, 0.05f);

            if (!firstStart)
            {
                yield return new WaitForSeconds(Random.Range(0f, 10f));
            }
            _ready = true;
        }
    }
}
