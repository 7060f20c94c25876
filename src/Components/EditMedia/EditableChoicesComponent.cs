/*
 * Runs a screen that edits an ordered list of strings in a scrolling list, with the same move,
 * edit, add and close flow as the audio track editor. Entries are kept unique regardless of case.
 * Adding or renaming to a text that already exists, ignoring case, selects the existing row and
 * adds no second one. When Prepare is called with trimWhiteSpace set, every space is stripped from
 * the initial entries. OnDestroy reports the final strings through OnClose and sets the flag that
 * WaitForClose waits on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
	public class EditableChoicesComponent : MonoBehaviour
	{
		/// <summary>
		/// Raised once from OnDestroy with the texts in displayed order, or with null when the
		/// scroll component returns no model list.
		/// </summary>
		public event Action<string[]> OnClose;

		[SerializeField] private Text _titleText = null;
		[SerializeField] private Text _textInfo = null;
		[SerializeField] private GameObject _editableChoicePrefab = null;
		[SerializeField] private CustomButton _buttonPlus = null;
		[SerializeField] private EditableChoicesScrollComponent _scrollComponent = null;

		private bool _movingMode = false;
		private int _movingIndexOrigin = 0;

		private Action _actionToTriggerOnButtonPlusClick;
		private Action<EditableChoiceModel> _actionToTriggerOnEditClick;
		private bool _isDisposed;
		private int _lastIndex = 0;

		private void Start()
		{
			// Subscribed to a static event and removed in OnDestroy; Cancel does nothing unless
			// this view has navigation focus.
			InputsController.OnCancel += Cancel;
		}

		public void Prepare(string title, string[] dataEntries, bool trimWhiteSpace = false)
		{
			_titleText.text = title;
			_textInfo.text = string.Empty;

			_buttonPlus.OnSelected += () =>
			{
				if (_buttonPlus.interactable)
				{
					SetTextInfo("");
				}
			};
			_scrollComponent.Init(_editableChoicePrefab, this);

			var models = new List<EditableChoiceModel>();
			if (dataEntries == null || !dataEntries.Any())
			{
				return;
			}

			foreach (var data in dataEntries)
			{
				models.Add(
					new EditableChoiceModel
					{
						ControllerComponent = this,
						Text = trimWhiteSpace ? data.Replace(" ", string.Empty) : data
					});
			}

			_scrollComponent.Add(models.ToArray());
		}

		public void SetTextInfo(string data)
		{
			_textInfo.text = data;
		}

		public void StartMovingChoice(int index)
		{
			SetTextInfo(LocalizationComponent.TranslateText("EditMedia.MoveTip"));
			_buttonPlus.interactable = false;
			_movingIndexOrigin = index;
			_movingMode = true;
			_scrollComponent.UpdateMovingMode();
		}

		public void EndMovingChoice(int index)
		{
			_movingMode = false;
			_buttonPlus.interactable = true;
			// Clears the moving flag on the origin row before Swap moves that model to the target
			// index.
			_scrollComponent.GetModels()[_movingIndexOrigin].IsMoving = false;
			_scrollComponent.Swap(_movingIndexOrigin, index);
		}

		public void Cancel()
		{
			if (!NavigationController.Instance.HasFocus(GetComponent<ViewComponent>()))
			{
				return;
			}

			if (IsMovingMode())
			{
				EndMovingChoice(_movingIndexOrigin);
				return;
			}

			Destroy(gameObject);
		}

		public void EditChoice(int index)
		{
			_actionToTriggerOnEditClick?.Invoke(_scrollComponent.GetModels()[index]);
		}

		public bool IsMovingMode()
		{
			return _movingMode;
		}

		public void NewEditableChoice()
		{
			_actionToTriggerOnButtonPlusClick?.Invoke();
		}

		public void SetClickNewEditableChoice(Action action)
		{
			_actionToTriggerOnButtonPlusClick = action;
		}

		public void SetClickEditChoice(Action<EditableChoiceModel> action)
		{
			_actionToTriggerOnEditClick = action;
		}

		public void AddNewEditableChoice(string text)
		{
			var lowerText = text.ToLowerInvariant();
			// Matching ignores case: adding "English" when "english" exists selects that row
			// instead of adding.
			var currentChoice = _scrollComponent.GetModels().Find(k => k.Text.ToLowerInvariant() == lowerText);
			if (currentChoice != null)
			{
				_scrollComponent.SelectElementAtIndex(_scrollComponent.GetModels().IndexOf(currentChoice));
				return;
			}

			_scrollComponent.Add(new[]
			{
				new EditableChoiceModel
				{
					ControllerComponent = this,
					Text = text
				}
			});
			// Add appends, so the new row is the last one.
			_scrollComponent.SelectLastElement();
		}

		private void OnDestroy()
		{
			OnClose?.Invoke(GetChoicesAsDataEntries());
			_isDisposed = true;
			InputsController.OnCancel -= Cancel;
		}

		public IEnumerator WaitForClose()
		{
			while (!_isDisposed)
			{
				yield return null;
			}
		}


		public string[] GetChoicesAsDataEntries()
		{
			var result = new List<string>();
			var models = _scrollComponent.GetModels();
			if (models == null)
			{
				return null;
			}
			
			foreach (var model in models)
			{
				result.Add(model.Text);
			}

			return result.ToArray();
		}

		public void UpdateEditableChoice(EditableChoiceModel model, string newText)
		{
			// Only an exact match returns here, so a case-only change such as "en" to "En"
			// continues and, matching itself below, is applied.
			if (model.Text == newText)
			{
				return;
			}

			var cleanNewText = newText.ToLowerInvariant();
			var currentChoice =
				_scrollComponent.GetModels().Find(k => k.Text?.ToLowerInvariant() == cleanNewText);
			// Either no entry has this text ignoring case, or the only match is the edited row, so
			// the text is changed in place and the selection is restored after Refresh.
			if (currentChoice == null || currentChoice == model)
			{
				model.Text = newText;
				var indexSelected = _scrollComponent.IndexSelected;
				_scrollComponent.Refresh();
				_scrollComponent.SelectElementAtIndex(indexSelected);
				return;
			}

			// The edit would duplicate another entry, so the edited row is dropped and the
			// existing one is selected. Its index is read after Remove, because removal can shift
			// it: in ["a","b"], renaming "b" to "A" removes "b" and selects index 0.
			_scrollComponent.Remove(model);
			_scrollComponent.SelectElementAtIndex(_scrollComponent.GetModels().IndexOf(currentChoice));
		}

		public void ExitScrollList()
		{
			// When navigation leaves the list, the plus button takes the UI selection.
			EventSystem.current.SetSelectedGameObject(_buttonPlus.gameObject);
		}
	}
}
