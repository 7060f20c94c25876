/*
 * Shows a scroll-up hint whose visibility follows the generic module scroll list's active state
 * each frame. The hint turns gray once the vertical scroll position is exactly 1, the top, and
 * white otherwise.
 */
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Modules
{
	public class ModuleScrollUpIndicatorComponent : MonoBehaviour
	{
		[SerializeField] private ScrollListComponent<ModulesElement, ModulesComponent> _scrollList;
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
			if (normalizedPosition.y == 1)
			{
				_logo.color = Color.gray;
				return;
			}

			_logo.color = Color.white;
		}
	}
}
