/*
 * Turns a button into a dropdown for a DropdownUiElement. Clicking shows the popup, which is
 * filled with the element's values and title, preselects its default key and reports each change
 * to OnValueChangedAction.
 */
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Assets.Scripts.Components.Elements
{
    public class DropdownElementComponent : ButtonElementComponent
    {
        private DropdownUiElement _dropdownUiElement;

        public Popup popup;
        public Text Label;
        public GameObject Gap;
        // Use this for initialization
        void Start()
        {
            Init();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void Init()
        {
            base.Init();

            // For any other element type, only the base button wiring applies.
            _dropdownUiElement = UiElement as DropdownUiElement;
            if (_dropdownUiElement == null)
            {
                return;
            }

            // The label and its gap are only switched on here, never off.
            if (_dropdownUiElement.IsLabelBeforeButtonEnabled)
            {
                Gap.gameObject.SetActive(true);
                Label.gameObject.SetActive(true);
                Label.text = LocalizationComponent.TranslateText(_dropdownUiElement.PopupTitle).Trim();
            }
           // Clearing first keeps a repeated Init from stacking change handlers.
           popup.ClearSelectedValueChangedEvent();
            Button.onClick.AddListener(() =>
            {
                popup.Show(true);
            });

            popup.Fill(_dropdownUiElement.DropdownValuesDictionary, _dropdownUiElement.PopupTitle);
            popup.SetSelectedKey(_dropdownUiElement.DefaultSelectedKey, true);
            // Subscribed after SetSelectedKey, so the default key is set before this handler is
            // attached.
            popup.SelectedValueChanged += (s) =>
            {
                _dropdownUiElement.OnValueChangedAction(s);
            };
        }
    }
}
