/*
 * Scrolls a scrollbar back and forth by itself once its content overflows the viewport, and pauses
 * at each end. Update first counts down waitTime. It then turns a pixel speed into a 0–1 step,
 * moves scrollValue by that step and writes it to scrollBar. Stop and Play switch the motion off
 * and on.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class AutoScroller : MonoBehaviour
    {

        private float _speedInPx = 12;
        public bool _forward = true;
        public bool _play = true;

        public float waitTime = 5;

        private float _speed;


        public Scrollbar scrollBar;
        public RectTransform ScrollRect;
        public RectTransform ScrollContent;

        public float _distCovered;
        public float scrollValue;

        private void Start()
        {
            scrollValue = 1;
            float contentHeight = ScrollContent.rect.height;
            float maxHeight = ScrollRect.rect.height;
        }

        private void Update()
        {
            
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                return;
            }

            // When the content is within 10 px of the viewport height, the scrollbar is hidden and
            // nothing moves.
            if(ScrollContent.rect.height - ScrollRect.rect.height > 10)
            {
                scrollBar.gameObject.SetActive(true);
                // Speed is a fraction of the range per second. With 240 px of overflow it is 12 /
                // 240 = 0.05, so one pass takes 20 seconds.
                _speed = _speedInPx / (ScrollContent.rect.height - ScrollRect.rect.height);

                if (_play)
                {
                    // At either end the direction flips and a 4 second pause starts, but the step
                    // for this frame still applies.
                    if (scrollValue <= 0)
                    {
                        _forward = false;
                        waitTime = 4;

                    }

                    else if (scrollValue >= 1)
                    {
                        _forward = true;
                        waitTime = 4;
                    }
                    _distCovered = Time.deltaTime * _speed;

                    if (_forward)
                    {
                        scrollValue -= _distCovered;
                    }

                    else
                    {
                        scrollValue += _distCovered;
                    }

                    scrollBar.value = scrollValue;
                }
            }

            else
            {
               scrollBar.gameObject.SetActive(false);
            }

        }

        public void Stop()
        {
            _play = false;
        }

        public void Play()
        {
            // Reads the scrollbar back so that a drag made while stopped is kept.
            scrollValue = scrollBar.value;
            _forward = true;
            _play = true;
        }
    }
}
