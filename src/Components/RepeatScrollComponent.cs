/*
 * Scrolls content upward in steps inside a mask, fading it back to the top after passing its
 * height and repeating. Each enable restarts the loop from position zero.
 */
using System.Collections;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class RepeatScrollComponent : MonoBehaviour
    {
        [SerializeField] private float _jumpForce = 20f;
        [SerializeField] private float _jumpInterval = 1f;
        public RectTransform ScrollMask;
        public RectTransform ScrollContent;

        private float _yValue;

        private StoppableCoroutine _scrollCoroutine;

        private void OnEnable()
        {
            StartCoroutine(Init());
        }

        public IEnumerator Init()
        {
            // Stops any earlier loop so that re-enabling does not run two scrolls at once.
            _scrollCoroutine?.Stop();
            ScrollContent.anchoredPosition = Vector2.zero;
            _scrollCoroutine = this.StartStoppableCoroutine(DoScroll());
            yield return _scrollCoroutine.WaitFor();
        }

        /// <summary>
        /// Waits 5 seconds and stops if the content is shorter than the mask. Otherwise it adds
        /// _jumpForce every _jumpInterval seconds; with height 100 and force 20 it shows 20 through
        /// 100, then 120 triggers Reset and a 5-second pause.
        /// </summary>
        public IEnumerator DoScroll()
        {
            yield return new WaitForSeconds(5f);

            // tests if the content is big enough to be scrollable 
            if (ScrollContent.rect.height < ScrollMask.rect.height)
            {
                yield break; // is not
            }

            while (true)
            {
                yield return new WaitForSeconds(_jumpInterval);
                _yValue += _jumpForce;

                if (_yValue > ScrollContent.rect.height)
                {
                    yield return Reset();
                    yield return new WaitForSeconds(5f);
                }
                else
                {
                    ScrollContent.anchoredPosition = new Vector2(0f, _yValue);
                }
            }
        }


        /// <summary>
        /// Jumps the content to the top while invisible, then fades it in over one second.
        /// </summary>
        private IEnumerator Reset()
        {
            var cvsGroup = ScrollContent.GetComponent<CanvasGroup>();
            cvsGroup.alpha = 0f;
            _yValue = 0f;
            ScrollContent.anchoredPosition = Vector2.zero;

            float timer = 0f;
            float duration = 1f;

            while (timer < duration)
            {
                cvsGroup.alpha = Mathf.Lerp(0, 1, timer/duration);
                timer += Time.deltaTime;
                yield return null;
            }

            cvsGroup.alpha = 1f;
        }
    }
}
