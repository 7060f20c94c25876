/*
 * One scroll-list row that can take four looks: section title, plain text, button or toggle, each
 * a child part. Refresh hides every part, then Prepare activates and fills only the part matching
 * the model's Type, casting the model to its concrete class. Buttons and toggles forward clicks to
 * the model's callbacks. Hovering either one selects the row in the parent list, so pointer and
 * keyboard selection agree.
 */
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Settings.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class SettingsEntryComponent : AbstractScrollListElementComponent<SettingsModel, SettingsComponent>, IPointerEnterHandler
    {
        [SerializeField]
        private GameObject _sectionTitlePart;

        [SerializeField]
        private Text _sectionTitleLabel;

        [SerializeField]
        private GameObject _simpleTextPart;

        [SerializeField]
        private Text _simpleTextLabel;

        [SerializeField]
        private GameObject _buttonPart;

        [SerializeField]
        private OutlinedButtonComponent _buttonComponent;

        [SerializeField]
        private GameObject _togglePart;

        [SerializeField]
        private OutlinedButtonToggleComponent _toggleComponent;

        /// <summary>
        /// A Type outside these four leaves the row blank, because HideParts has already turned
        /// every part off.
        /// </summary>
        private void Prepare()
        {
            switch (Model.Type)
            {
                case SettingsModelType.SectionTitle:
                    PrepareSectionTitle();
                    break;

                case SettingsModelType.SimpleText:
                    PrepareSimpleText();
                    break;

                case SettingsModelType.Button:
                    PrepareButton();
                    break;

                case SettingsModelType.Toggle:
                    PrepareToggle();
                    break;
            }
        }

        private void PrepareSectionTitle()
        {
            _sectionTitlePart.SetActive(true);

            var typedModel = (SettingsTitleModel)Model;
            _sectionTitleLabel.text = typedModel.Title;
            // The title is a localization key, and Translate replaces it with the localized text.
            _sectionTitleLabel.GetComponent<LocalizationComponent>().Translate();
        }

        private void PrepareSimpleText()
        {
            _simpleTextPart.SetActive(true);

            var typedModel = (SettingsSimpleTextModel)Model;
            _simpleTextLabel.text = typedModel.Label;
            _simpleTextLabel.GetComponent<LocalizationComponent>().Translate();
        }

        private void PrepareButton()
        {
            _buttonPart.SetActive(true);

            var model = (SettingsButtonModel)Model;
            // The click argument is ignored. The model's parameterless OnClick is invoked.
            _buttonComponent.Init(model.Label, k => model.OnClick.Invoke());
        }

        private void PrepareToggle()
        {
            _togglePart.SetActive(true);

            var model = (SettingsToggleModel)Model;
            // The callback passes the toggle component's IsActivated state, read when the click
            // fires, not the lambda's argument.
            _toggleComponent.Init(model.Label, model.IsEnabled, k => model.OnClick.Invoke(_toggleComponent.IsActivated));
        }

        public override void Refresh()
        {
            // Hiding first turns off any part left active by an earlier model type before the
            // current one is shown.
            HideParts();
            Prepare();
        }

        public override void Focused()
        {
        }

        public override void Unfocused()
        {
        }

        private void HideParts()
        {
            _sectionTitlePart.SetActive(false);
            _simpleTextPart.SetActive(false);
            _buttonPart.SetActive(false);
            _togglePart.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            switch (Model.Type)
            {
                case SettingsModelType.Button:
                case SettingsModelType.Toggle:

                    // Only interactive rows are selected on hover. Titles and plain text stay
                    // unselected.
                    ScrollListParent.SelectElementAtIndex(Index, true);
                    break;
            }
        }
    }
}
