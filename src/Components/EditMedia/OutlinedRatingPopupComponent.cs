/*
 * Edits a rating as a number in a text field. Every text change rewrites the field to a parsed
 * value no greater than 100, and Save parses it again and raises OnSave. WaitForClose lets a
 * caller yield until the popup is destroyed.
 */
namespace Assets.Scripts.Components.EditMedia
{
	using System;
	using System.Collections;
	using Assets.Scripts.Components.NavigationHelpers;
	using Assets.Scripts.Controllers;
	using Assets.Scripts.UI;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class OutlinedRatingPopupComponent : MonoBehaviour
	{
		public event Action<int> OnSave;

		[SerializeField]
		InputField _noteInputField;
		[SerializeField]
		Button _saveButton;
		[SerializeField]
		GameObject _outlinedInputTimer;
		[SerializeField]
		Text _numbersHint;
		[SerializeField]
		NumbersFocusSelectable _numbersFocusSelectable;

		string _note;

		bool _isDisposed;

		void Start()
		{
			_noteInputField.interactable = true;

			_outlinedInputTimer.SetActive(false);
			_numbersHint.gameObject.SetActive(false);
			_numbersFocusSelectable.gameObject.SetActive(false);
			// Clearing the event system selection leaves no control focused when the popup opens.
			EventSystem.current.SetSelectedGameObject(null);

			_noteInputField.onValueChanged.AddListener((a) => { VerrifyNote(); });
		}

		public void InitNote(int note)
		{
			_note = note.ToString();
			_noteInputField.text = _note;
		}

		void VerrifyNote()
		{
			int input;
			if(int.TryParse(_noteInputField.text, out input))
			{
				// Negative input is made positive and capped: for example, "-250" becomes "100",
				// and unparsable text becomes "0".
				_noteInputField.text = Math.Min(Math.Abs(input), 100).ToString();
			}
			else
			{
				_noteInputField.text = "0";
			}
		}

		public bool VerifyInput(string input)
		{
			int value;
			return int.TryParse(input, out value);
		}

		public void Save()
		{
			int input;

			if(!int.TryParse(_noteInputField.text, out input))
			{
				input = 0;
			}

			if (OnSave != null)
				OnSave(Math.Min(input, 100));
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
