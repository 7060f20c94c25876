/*
 * Shows a scroll-down hint whose visibility follows the scroll list's active state each frame. The
 * hint turns gray once the vertical scroll position is exactly 0, the bottom, and white otherwise.
 */
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Modules
{
	public class ModuleScrollDownIndicatorComponent : MonoBehaviour
	{
		[SerializeField] private ScrollListModules _scrollList;
		[SerializeField] private Image _logo;
		
		private void Awake()
		{
			_scrollList.ScrollRect.onValueChanged.AddListener(UpdateLogoVisibility);
		}

		private void Update()
		{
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
				return;
			}

			_logo.color = Color.white;
		}
	}
}
