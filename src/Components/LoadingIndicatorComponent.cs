/*
 * Shows the attached CanvasGroup while any LoadingItem task is running and hides it when none are,
 * by setting alpha to 1 or 0 each frame.
 */
using Assets.Scripts.Components.UI;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class LoadingIndicatorComponent : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        private void Update()
        {
            _canvasGroup.alpha = (LoadingItem.RunningTaskCount == 0) ? 0 : 1;
        }
    }
}
