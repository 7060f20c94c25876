/*
 * Builds a titled vertical list of buttons from a list of strings and reports the chosen string
 * through OnConfirm, then destroys itself; cancel raises OnCancelAction instead. Init must run
 * before Start, because Start selects the first entry from the list Init fills. Up/down navigation
 * between the buttons is wired explicitly as each one is created. WaitForClose lets a coroutine
 * wait until the popup is gone, whichever way it closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rvolution.Api.Common;
using System.Linq;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Helpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedChoicesPopupComponent : MonoBehaviour
    {
        [SerializeField]
        private OutlinedChoicesPopupEntryComponent _outlinedChoicesPopupEntryPrefab;

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private RectTransform _viewport;

        [SerializeField]
        private Text _titleText;

        /// <summary>
        /// Set only in OnDestroy and polled by WaitForClose.
        /// </summary>
        private bool _isDisposed = false;

        private List<OutlinedChoicesPopupEntryComponent> _choicesEntryList = new List<OutlinedChoicesPopupEntryComponent>();
        public event Action<string> OnConfirm;
        public event Action OnCancelAction;


        public void Start()
        {
            SelectFirst();
        }

        public void Init(string title, List<string> choicesList, string tradPrefix = null)
        {
            _titleText.text = title;
            
            int indexEntry = 0;
            foreach (string choice in choicesList)
            {
                OutlinedChoicesPopupEntryComponent choicesEntry = Instantiate(_outlinedChoicesPopupEntryPrefab, _content);

                choicesEntry.GetComponent<GridElement>().Parent = _viewport;

                // With tradPrefix "Lang" and choice "fr", the button text is "Lang.fr", but
                // OnConfirm still passes the bare "fr".
                choicesEntry.Button.SetText( tradPrefix == null ? choice : tradPrefix + "." + choice );

                // The foreach variable is fresh for each iteration, so each button's lambda
                // reports its own choice.
                choicesEntry.Button.OnClick += ((k) =>
                {
                    OnConfirm?.Invoke(choice);
                    Destroy(this.gameObject);
                });

                // Explicit mode with null left/right blocks sideways moves; the first button has
                // no up target, and its down target is filled in when the next button is built.
                choicesEntry.Button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnLeft = null,
                    selectOnRight = null,
                    selectOnDown = null,
                    selectOnUp = (indexEntry > 0 ? _choicesEntryList[indexEntry - 1].Button : null)
                };

                // Back-fills the previous button's down link now that this button exists; three
                // choices A, B and C end as A(down B), B(up A, down C), C(up B).
                if (indexEntry > 0 && indexEntry < choicesList.Count)
                {
                    var previousChoicesEntry = _choicesEntryList[indexEntry - 1].Button;
                    // Navigation is a struct read by value, so a whole new value is assigned and
                    // the previous up link is copied across.
                    previousChoicesEntry.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = null,
                        selectOnRight = null,
                        selectOnUp = previousChoicesEntry.navigation.selectOnUp,
                        selectOnDown = choicesEntry.Button
                    };
                }

                _choicesEntryList.Add(choicesEntry);
                indexEntry++;
            }
        }

        /// <summary>
        /// Requires at least one choice; with an empty list, index 0 throws.
        /// </summary>
        private void SelectFirst()
        {
            NavigationController.Instance.SetCurentlyActive(this.GetComponent<Components.NavigationHelpers.ViewComponent>(), _choicesEntryList[0].gameObject);
        }

        public void OnCancel()
        {
            OnCancelAction?.Invoke();
            Destroy(this.gameObject);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets the flag; a caller can yield on it to wait
        /// for the user's answer.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}
