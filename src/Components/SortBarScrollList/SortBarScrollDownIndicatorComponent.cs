/*
 * Mirrors the sort-bar list on a down-arrow icon. The icon is shown only while the list is active
 * and enabled. It turns gray when the scroll rect's normalized y is exactly 0, which is the
 * bottom, and white otherwise.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.SortBarScrollList
{
    public class SortBarScrollDownIndicatorComponent : MonoBehaviour
    {
        [SerializeField] private ScrollListSortBar _scrollList;
        [SerializeField] private Image _logo;

        void Awake()
        {
            // Only scroll changes after Awake recolor the icon; until then it keeps the color set
            // in the scene.
            _scrollList.ScrollRect.onValueChanged.AddListener(UpdateLogoVisibility);
        }

        void Update()
        {
            // Assigns only on a change rather than every frame.
            if (_scrollList.isActiveAndEnabled != _logo.enabled)
            {
                _logo.enabled = _scrollList.isActiveAndEnabled;
            }
        }

        private void UpdateLogoVisibility(Vector2 normalizedPosition)
        {
            if (normalizedPosition.y == 0)
            {
                _logo.color = Color.gray;
            }
            else
            {
                _logo.color = Color.white;
            }
        }
    }
}
