/*
 * Builds a vertical list of string choices as buttons and raises OnChoice when one is clicked. A
 * provider's Prepare calls Fill, which creates one option per string, chains explicit up/down
 * navigation between them and hands focus to the navigation controller. Clicking an option
 * destroys the popup, which ends WaitForClose.
 */
namespace Assets.Scripts.Components.EditMedia
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Assets.Scripts.Business.EditMediaOptions;
	using Assets.Scripts.Components.Layout;
	using Assets.Scripts.Components.NavigationHelpers;
	using Assets.Scripts.Controllers;
	using Assets.Scripts.UI;
	using UnityEngine;
	using UnityEngine.UI;

	public class OutlinedEditMediaChoicesPopupComponent : MonoBehaviour
	{

		public event Action<string> OnChoice;

		[SerializeField]
		Text _titleText;
		[SerializeField]
		GameObject _editMediaChoicesPopupOption;
		[SerializeField]
		RectTransform _content;
		[SerializeField]
		RectTransform _viewport;

		int _index;
		List<GameObject> _options;

		bool _isDisposed;

		public OutlinedEditMediaChoicesPopupComponent()
		{
		}

		public void Prepare(string title, IChoiceListProvider listProvider)
		{
			_titleText.text = title;
			listProvider.Prepare();
		}


		public void Fill(List<string> data)
		{
			_index = 0;
			_options = new List<GameObject>();

			int i = 0;
			int count = data.Count;

			foreach (string dat in data)
			{
				GameObject item = Instantiate(_editMediaChoicesPopupOption, _content);
				item.GetComponent<GridElement>().Parent = _viewport;

				var cb = item.GetComponent<CustomButton>();
				cb.SetText(dat);
				// The lambda captures this iteration's string, so each button reports its own
				// value before the popup destroys itself.
				cb.OnClick += (btn) =>
				{
					if (OnChoice != null)
						OnChoice(dat);

					Destroy(this.gameObject);
				};
				item.SetActive(true);


				// The new button only links upward here; its down link is added when the next item
				// arrives, so the last option has no down target.
				cb.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = (i > 0) ? _options[i - 1].GetComponent<CustomButton>() : null };
				if (i > 0 && i < count)
				{
					var prev = _options[i - 1].GetComponent<CustomButton>();
					prev.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = prev.navigation.selectOnUp, selectOnDown = cb };
				}

				_options.Add(item);

				++i;
			}

			Select();
		}

		void EditMediaChoicesPopup_OnSelectDown()
		{
			_index += 1;
			// Clamping stops at the ends instead of wrapping: with three options, moving down from
			// index 2 stays at 2.
			_index = Mathf.Clamp(_index, 0, _options.Count - 1);
			Select();
		}

		void EditMediaChoicesPopup_OnSelectUp()
		{
			_index -= 1;
			_index = Mathf.Clamp(_index, 0, _options.Count - 1);
			Select();
		}

		private void Select()
		{
			// An empty list still makes the popup's view active, with no element focused.
			if (_options.Count == 0)
			{
				NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(), null);
			}
			else
			{
				NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(), _options[_index]);
			}
		}

		void OnDestroy()
		{
			_isDisposed = true;
		}

		public IEnumerator WaitForClose()
		{
			while (!_isDisposed)
			{
				yield return null;
			}
		}
	}
}
