/*
 * Holds a keyed set of choices and the current selection, shows the selected value translated in a
 * Text label, and raises SelectedValueChanged with the chosen key. Fill replaces the items, and
 * SetSelectedKey or ValueSelected picks one. Show, Fill and Clear call the virtual OnClick, which
 * does nothing here, so whatever a subclass overrides it with builds the view. Close destroys
 * _popupView and marks the popup closed, and WaitForClose polls for that.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	[ExecuteInEditMode]
	public class Popup : MonoBehaviour
	{
		/// <summary>
		/// The items for the popup.
		/// </summary>
		private Dictionary<string, object> _items;

		public Dictionary<string, object> Items
		{
			// Created lazily, so reading Items never yields null; assigning null just means the
			// next read starts a fresh empty dictionary.
			get { return _items ?? (_items = new Dictionary<string, object>()); }
			set { _items = value; }
		}

		protected GameObject _popupView;
		public RectTransform RectTransform;
		public UnityEvent OnCancel = new UnityEvent();
		public Text SelectedValueTarget;

		public event Action<string> SelectedValueChanged;

		public string SelectedKey { get; private set; }

		public object SelectedValue { get; private set; }

		public string Title { get; set; }

		protected List<Selectable> _buttons = new List<Selectable>();

		public bool LookforTextInChildren = true;

		protected ViewComponent _viewComponent;
		public UnityEvent OnPopupOpen;
		public UnityEvent OnPopupClose;
		private bool _isClosed;

		public void ClearSelectedValueChangedEvent()
		{
			SelectedValueChanged = null;
		}

		/// <summary>
		/// Selects key if it is present. An unknown key falls back to the first enumerated entry,
		/// so with items a and b, SetSelectedKey("z") selects the first. A null key, an empty set
		/// or a null stored value clears the selection. The event carries the resulting key,
		/// possibly null, and is skipped when hasToTriggerEvent is false.
		/// </summary>
		public void SetSelectedKey(string key, bool hasToTriggerEvent = true)
		{
			object selectedValue = null;
			if (Items != null && key != null)
			{
				if (Items.ContainsKey(key))
				{
					selectedValue = Items[key];
				}
				else if (Items.Count > 0)
				{
					key = Items.FirstOrDefault().Key;
					selectedValue = Items.FirstOrDefault().Value;
				}
			}
			// only modify if value exists
			if (selectedValue != null)
			{
				SelectedKey = key;
				SelectedValue = selectedValue;
			}
			else
			{
				SelectedKey = null;
				SelectedValue = null;
			}

			// replaces selected text
			if (SelectedValueTarget != null)
			{
				if (SelectedValue != null)
				{
					// is added global localized
					SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue + "");
				}
				else
				{
					SelectedValueTarget.text = string.Empty;
				}
			}

			// Fire the event for selected value
			if (SelectedValueChanged != null && hasToTriggerEvent)
				SelectedValueChanged(SelectedKey);
		}

		protected virtual void Start()
		{
			// Replaces any listeners on a Button on this object so that a click only runs OnClick.
			var existingButton = GetComponent<Button>();
			if (existingButton != null)
			{
				existingButton.onClick.RemoveAllListeners();
				existingButton.onClick.AddListener(() =>
				{
					OnClick();
				});
			}

			if (SelectedValueTarget == null && LookforTextInChildren)
			{
				SelectedValueTarget = GetComponentInChildren<Text>();
			}

			if (RectTransform == null)
			{
				RectTransform = transform as RectTransform;
			}
			
			// A selection made before the label was found in the children gets written here.
			if (SelectedValueTarget != null)
			{
				if (SelectedValue != null)
				{
					// is added global localized
					SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue + "");
				}
				else
				{
					SelectedValueTarget.text = string.Empty;
				}
			}
		}

		/// <summary>
		///     Fills the <see cref="Popup" /> with the specified items.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="items">The items.</param>
		/// <param name="title">The title.</param>
		public void Fill<T>(Dictionary<string, T> items, string title = null)
		{
			// Values are boxed into a new dictionary, so later changes to the caller's dictionary
			// don't reach the popup; the current selection is left as it is.
			if (items != null)
				Items = items.ToDictionary(k => k.Key, k => (object) k.Value);
			else
				Items = null;

			if (title != null)
				Title = title;

			// if the select is visible we have to change the items
			if (_popupView != null)
			{
				// An open view is rebuilt by destroying it and calling OnClick again with the new
				// items.
				Destroy(_popupView);
				_popupView = null;
				OnClick();
			}
		}

		/// <summary>
		/// Set the default selected key based on available elements, on this case the first on list
		/// </summary>
		public void SetDefaultSelectedKey()
		{
			if (Items.Any())
			{
				SetSelectedKey(Items.Keys.First());
			}
		}

		/// <summary>
		///     Fills the <see cref="Popup" /> with the specified items.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <param name="title">The title.</param>
		public void Fill(string[] items, string title)
		{
			var popupDict = new Dictionary<string, object>();
			if (items != null)
			{
				foreach (var item in items)
				{
					// Each string is both key and value; a repeated string makes Add throw.
					popupDict.Add(item, item);
				}
			}
			Fill(popupDict,title);
		}

		public bool IsEmpty()
		{
			// True when there are no items, since the getter never returns null.
			return Items != null && !Items.Any();
		}

		protected virtual void OnClick(bool destroyOnCancel = true)
		{
		}

		protected virtual void ValueSelected(string selectedItem)
		{
			SetSelectedKey(selectedItem);

			if (SelectedValueTarget != null)
			{
				SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue.ToString());
			}

			Close();
		}

		public bool IsSelectVisible()
		{
			return _popupView != null;
		}

		public void Show(bool destroyOnCancel = true)
		{
			// Resets the flag that WaitForClose watches, so a coroutine started after Show waits
			// until the next Close.
			_isClosed = false;
			OnClick(destroyOnCancel);
		}
		public void OnDestroy()
        {
			// Destroying the popup counts as a cancel, and any open view is torn down through
			// Close.
			if (OnCancel != null) OnCancel.Invoke();
			if (_popupView != null) // close the popin
			{
				Close();
			}
		}
		public void Clear()
        {
			Items = null;
			if (_popupView != null) // close the popin
			{
				Close();
				OnClick();
			}
		}

		public void Close()
		{
			if (OnPopupClose != null) OnPopupClose.Invoke();
			Destroy(_popupView);
			_buttons.Clear();
			_popupView = null;
			_isClosed = true;
		}


		public IEnumerator WaitForClose()
		{
			// Checked once per frame. The flag starts false, so before any Close this waits for
			// the first one.
			while (!_isClosed)
			{
				yield return null;
			}
		}
	}
}
