/*
 * Draws the key listener's timer as an Image fill that shrinks as the timer advances. Start resets
 * the shared timer on RootController's KeyListener, and each frame sets the fill to one minus the
 * normalized time.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;

namespace Assets.Scripts.Components.Elements
{
    public class OutlinedInputTimerComponent : MonoBehaviour
    {
        [SerializeField] private Image _timer;

        public void Start()
        {
            RootController.Instance.KeyListener.ResetTimer();
            _timer.fillAmount = 0;
        }

        void Update()
        {
            // The null-conditional chain gives null when there is no root controller or key
            // listener, and the fill is then emptied.
            if (RootController.Instance?.KeyListener?.GetNormalizedTimer() != null)
            {
                float t = RootController.Instance.KeyListener.GetNormalizedTimer();
                // At exactly 0 the fill is empty, not full: t = 0 gives 0, t = 0.25 gives 0.75 and
                // t = 1 gives 0.
                if (t == 0)
                {
                    _timer.fillAmount = t;
                }
                else
                {
                    _timer.fillAmount = 1f - RootController.Instance.KeyListener.GetNormalizedTimer();
                }
            }
            else 
            {
                _timer.fillAmount = 0;
            }
        }
    }
}
