/*
 * Holds the editable, reorderable list of demo trailer entries shown in a popup, backed by a
 * DemoTrailerAssociationsScrollComponent that owns the line models. Prepare must run first: it
 * initialises the scroll list with the line prefab and this component, then loads one model per
 * entry string. Rows call back into StartMovingChoice and EndMovingChoice to swap two entries, and
 * into EditDemoTrailerAssociationLine, which forwards to the handler set by SetClickEditChoice.
 * Adding and renaming both avoid duplicates by selecting the existing entry instead. When the
 * object is destroyed, the entries' paths are published through OnClose and WaitForClose stops
 * waiting.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class DemoTrailerAssociationsComponent : MonoBehaviour
    {
        #region Members

        /// <summary>
        /// Shows the translated hint for the current action; Prepare clears it.
        /// </summary>
        [SerializeField] private Text _textInfo;
        [SerializeField] private GameObject _demoTrailerAssociationLinePrefab;
        [SerializeField] private Transform _content;
        [SerializeField] private CustomButton _buttonPlus;
        [SerializeField] private DemoTrailerAssociationsScrollComponent _scrollComponent;

        /// <summary>
        /// State of the component, use to move several instances (to order the list)
        /// </summary>
        private bool _movingMode;

        /// <summary>
        /// The origin index of the DemoTrailerAssociationLine, use when moving.
        /// </summary>
        private int _movingIndexOrigin;
        /// <summary>
        /// Set through SetClickNewEditableChoice and run by LaunchPlusClickAction; while it is
        /// null, LaunchPlusClickAction does nothing.
        /// </summary>
        private Action _actionToTriggerOnButtonPlusClick;
        /// <summary>
        /// Set through SetClickEditChoice; receives the model at the index given to
        /// EditDemoTrailerAssociationLine.
        /// </summary>
        private Action<DemoTrailerAssociationLineModel> _actionToTriggerOnEditClick;

        /// <summary>
        /// Event triggered when the wheel is closed.
        /// </summary>
        public event Action<string[]> OnClose;

        /// <summary>
        /// Set in OnDestroy after OnClose is raised; WaitForClose polls it once per frame.
        /// </summary>
        private bool _isDisposed;

        #endregion Members

        #region Methods

        public void Prepare(string[] dataEntries)
        {
            _textInfo.text = string.Empty;
            // The hint shows only when the plus button gets selection while interactable, so it
            // stays hidden during moving mode, where StartMovingChoice disables the button.
            _buttonPlus.OnSelected += () =>
            {
                if (_buttonPlus.interactable)
                {
                    SetTextInfo("DemoTrailerAssociationsPopup.Add");
                }
            };
            // Init runs before the empty check, so the scroll list is set up even when there are
            // no entries to load.
            _scrollComponent.Init(_demoTrailerAssociationLinePrefab, this);
            var models = new List<DemoTrailerAssociationLineModel>();
            // Null or empty input leaves the list empty.
            if (dataEntries == null || !dataEntries.Any())
            {
                return;
            }
            foreach (var line in dataEntries)
            {
                // Each entry string becomes one model, in input order, and they are all added in a
                // single call.
                models.Add(new DemoTrailerAssociationLineModel(line, this));
            }
            _scrollComponent.Add(models.ToArray());
        }

        public void SetTextInfo(string data)
        {
            // data is a localization key, not display text.
            _textInfo.text = LocalizationComponent.TranslateText(data);
        }

        /// <summary>
        /// Start the moving mode, the user choice will be replaced with the choice at the argument index.
        /// </summary>
        /// <param name="index">index of the choice.</param>
        public void StartMovingChoice(int index)
        {
            SetTextInfo("EditMedia.MoveTip");
            // The plus button is disabled so nothing can be added while a move is pending;
            // EndMovingChoice enables it again.
            _buttonPlus.interactable = false;
            _movingIndexOrigin = index;
            _movingMode = true;
            // Called after _movingMode and the origin index are set, so the scroll list sees the
            // new state.
            _scrollComponent.UpdateMovingMode();
        }

        /// <summary>
        /// End the moving mode, the choice at the argument index will be replaced with instance which called startMovingChoice.
        /// </summary>
        /// <param name="index">index of the choice.</param>
        public void EndMovingChoice(int index)
        {
            _movingMode = false;
            _buttonPlus.interactable = true;
            // The origin model's moving flag is cleared before the swap, while _movingIndexOrigin
            // still points at it; after Swap that index holds the other entry.
            _scrollComponent.GetModels()[_movingIndexOrigin].IsMoving = false;
            // Example: a move that starts at index 1 and ends on 4 swaps those two entries; ending
            // on 1 swaps the entry with itself.
            _scrollComponent.Swap(_movingIndexOrigin, index);
        }

        public void EditDemoTrailerAssociationLine(int index)
        {
            // index is a position in the scroll list's current model list.
            _actionToTriggerOnEditClick?.Invoke(_scrollComponent.GetModels()[index]);
        }

        /// <summary>
        /// Know the if the scroll component is in the choice moving mode or not.
        /// </summary>
        /// <returns>True if is in moving mode, else it returns false.</returns>
        public bool IsMovingMode()
        {
            return _movingMode;
        }

        public void LaunchPlusClickAction()
        {
            _actionToTriggerOnButtonPlusClick?.Invoke();
        }

        public void SetClickEditChoice(Action<DemoTrailerAssociationLineModel> action)
        {
            _actionToTriggerOnEditClick = action;
        }

        public void SetClickNewEditableChoice(Action action)
        {
            _actionToTriggerOnButtonPlusClick = action;
        }

        public void AddNewDemoTrailerAssociation(string text)
        {
            // Duplicates are matched case-insensitively on FileName: adding "Trailer.MKV" when
            // "trailer.mkv" exists only selects the existing row.
            var lowerText = text.ToLowerInvariant();
            var choiceToCheck = _scrollComponent.GetModels().Find(k => k.FileName.ToLowerInvariant() == lowerText);

            if (choiceToCheck != null)
            {
                _scrollComponent.SelectElementAtIndex(_scrollComponent.GetModels().IndexOf(choiceToCheck), true);
                return;
            }
            // A new entry is appended at the end and then selected.
            _scrollComponent.Add(new DemoTrailerAssociationLineModel[] {
                new DemoTrailerAssociationLineModel(text, this)
            });
            _scrollComponent.SelectLastElement();
        }

        private void OnDestroy()
        {
            // OnClose is raised before _isDisposed is set, so its handlers have already run when
            // WaitForClose ends.
            OnClose?.Invoke(GetChoicesAsDataEntries());
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            // Yields one frame at a time until OnDestroy has run.
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns each model's Path in list order, which keeps any order set by moving. It returns
        /// null, not an empty array, when the scroll list has no model list.
        /// </summary>
        public string[] GetChoicesAsDataEntries()
        {
            var lines = new List<string>();
            var models = _scrollComponent.GetModels();
            if (models == null)
            {
                return null;
            }
            foreach (var model in models)
            {
                lines.Add(model.Path);
            }

            return lines.ToArray();
        }

        public void UpdateDemoTrailerAssociation(DemoTrailerAssociationLineModel model, string newText)
        {
            // An exact match with the current path changes nothing. A case-only change such as
            // "a/B.mkv" to "a/b.mkv" passes this check and is applied below.
            if (model.Path == newText)
            {
                return;
            }
            var cleanNewText = newText.ToLowerInvariant();
            // Paths are compared case-insensitively; models with a null Path never match.
            DemoTrailerAssociationLineModel choiceToCheck = _scrollComponent.GetModels().Find(k => k.Path?.ToLowerInvariant() == cleanNewText);
            // Either nothing else has this path or the only match is the model being edited, so
            // the new path is stored.
            if (choiceToCheck == null  || choiceToCheck == model)
            {
                model.SetPath(newText);
                // The selected index is read before Refresh and restored after it, so the same row
                // stays selected.
                var actualIndex = _scrollComponent.IndexSelected;
                _scrollComponent.Refresh();
                _scrollComponent.SelectElementAtIndex(actualIndex, true);
            }
            else
            {
                // Renaming onto another entry's path would create a duplicate, so the edited entry
                // is dropped and the existing one is selected.
                _scrollComponent.Remove(model);
                _scrollComponent.SelectElementAtIndex(_scrollComponent.GetModels().IndexOf(choiceToCheck), true);
            }
        }

        public void ExitScrollList()
        {
            // Moves UI focus out of the list onto the plus button.
            EventSystem.current.SetSelectedGameObject(_buttonPlus.gameObject);
        }
        #endregion Methods
    }
}
