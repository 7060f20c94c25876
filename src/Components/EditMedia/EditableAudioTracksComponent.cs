/*
 * Runs a screen that shows audio track descriptions in a scrolling list and lets the user reorder
 * them, edit them and add new ones. Prepare wraps each track in a model that points back to this
 * component, so the rows and the scroll component can call StartMovingChoice, EndMovingChoice,
 * EditChoice and NewEditableChoice. Editing and adding are handled by actions set from outside.
 * The caller returns results through AddNewEditableAudioTrack and UpdateEditableAudioTrack. Cancel
 * destroys the object, and OnDestroy then raises OnClose and sets the flag that WaitForClose
 * polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
	public class EditableAudioTracksComponent : MonoBehaviour
	{
		/// <summary>
		/// Raised from OnDestroy with the tracks in their displayed order, or with null when the
		/// scroll component returns no model list.
		/// </summary>
		public event Action<AudioTrackTechnicalInfo[]> OnClose;

		[SerializeField] private Text _titleText = null;
		[SerializeField] private Text _textInfo = null;
		[SerializeField] private GameObject _editableChoicePrefab = null;
		[SerializeField] private CustomButton _buttonPlus = null;
		[SerializeField] private EditableAudioTracksScrollComponent _scrollComponent = null;

		private bool _movingMode = false;
		/// <summary>
		/// Row where the current move began. Cancel passes this same index to EndMovingChoice, so a
		/// cancelled move swaps the row with itself.
		/// </summary>
		private int _movingIndexOrigin = 0;

		private Action _actionToTriggerOnButtonPlusClick;
		private Action<EditableAudioTrackModel> _actionToTriggerOnEditClick;
		private bool _isDisposed;
		private int _lastIndex = 0;

		private void Start()
		{
			// Every instance subscribes to this static event, so Cancel checks focus before
			// acting; OnDestroy unsubscribes.
			InputsController.OnCancel += Cancel;
		}

		public void Prepare(string title, AudioTrackTechnicalInfo[] dataEntries, bool trimWhiteSpace = false)
		{
			_titleText.text = title;
			_textInfo.text = string.Empty;

			// Clears the move tip that StartMovingChoice shows once the plus button can be
			// selected again.
			_buttonPlus.OnSelected += () =>
			{
				if (_buttonPlus.interactable)
				{
					SetTextInfo("");
				}
			};
			_scrollComponent.Init(_editableChoicePrefab, this);

			var models = new List<EditableAudioTrackModel>();
			// With no entries the list stays empty after Init.
			if (dataEntries == null || !dataEntries.Any())
			{
				return;
			}

			foreach (var data in dataEntries)
			{
				models.Add(
					new EditableAudioTrackModel
					{
						ControllerComponent = this,
						AudioTrack = data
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
			// The flag is cleared on the origin row before Swap, while _movingIndexOrigin still
			// points at the moved model; starting at 1 and ending at 3 clears row 1, then swaps
			// rows 1 and 3.
			_scrollComponent.GetModels()[_movingIndexOrigin].IsMoving = false;
			_scrollComponent.Swap(_movingIndexOrigin, index);
		}

		public void Cancel()
		{
			if (!NavigationController.Instance.HasFocus(GetComponent<ViewComponent>()))
			{
				return;
			}

			// In moving mode the first cancel only ends the move, and a second cancel closes the
			// screen.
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

		public void SetClickEditChoice(Action<EditableAudioTrackModel> action)
		{
			_actionToTriggerOnEditClick = action;
		}

		public void AddNewEditableAudioTrack(AudioTrackTechnicalInfo model)
		{
			_scrollComponent.Add(new[]
			{
				new EditableAudioTrackModel
				{
					ControllerComponent = this,
					AudioTrack = model
				}
			});
			// Add appends at the end, so this selects the new row.
			_scrollComponent.SelectLastElement();
		}

		private void OnDestroy()
		{
			OnClose?.Invoke(GetChoicesAsDataEntries());
			_isDisposed = true;
			InputsController.OnCancel -= Cancel;
		}

		/// <summary>
		/// A coroutine can yield on this, one frame at a time, until OnDestroy has run.
		/// </summary>
		public IEnumerator WaitForClose()
		{
			while (!_isDisposed)
			{
				yield return null;
			}
		}
		
		public AudioTrackTechnicalInfo[] GetChoicesAsDataEntries()
		{
			var result = new List<AudioTrackTechnicalInfo>();
			var models = _scrollComponent.GetModels();
			if (models == null)
			{
				return null;
			}
			
			foreach (var model in models)
			{
				result.Add(model.AudioTrack);
			}

			return result.ToArray();
		}

		public void UpdateEditableAudioTrack(EditableAudioTrackModel model,
			AudioTrackTechnicalInfo newAudioTrack)
		{
			// Finds the list entry whose AudioTrack equals the edited model's track, then swaps in
			// the new track object.
			var currentChoice =
				_scrollComponent.GetModels().Find(k => k.AudioTrack == model.AudioTrack);
			if (currentChoice != null || currentChoice == model)
			{
				currentChoice.AudioTrack = newAudioTrack;
				// The selected index is saved before Refresh so the same row can be selected again
				// afterwards.
				var indexSelected = _scrollComponent.IndexSelected;
				_scrollComponent.Refresh();
				_scrollComponent.SelectElementAtIndex(indexSelected);
				return;
			}
		}

		public void ExitScrollList()
		{
			// Gives UI selection to the plus button when navigation leaves the scroll list.
			EventSystem.current.SetSelectedGameObject(_buttonPlus.gameObject);
		}
	}
}
