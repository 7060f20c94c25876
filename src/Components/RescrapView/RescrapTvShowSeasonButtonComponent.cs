/*
 * Drives one season button in the rescrape view: a toggle whose checkmark shows whether any
 * episode of the season is chosen, plus a background that marks the season currently listed.
 * Prepare stores the owning RescrapTvShowComponent and season number and hooks the button's
 * selection and click events, routing selection to ShowEpidodesFromSeason and clicks to
 * SelectOrDeselectAllFromThisSeason.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RescrapView
{
    public class RescrapTvShowSeasonButtonComponent : MonoBehaviour
    {
        [SerializeField]
        public OutlinedButtonToggleComponent ToggleComponent;
        [SerializeField]
        private CanvasGroup _backgroundCanvasGroup;

        private ButtonStatusEnum _buttonStatus;

        private RescrapTvShowComponent _reference;
        private int _seasonNumber;

        private void Awake()
        {
            DeactivateCheckmark();
        }

        private void UpdateVisuals()
        {
            // Background is hidden for Unselected and fully shown for any other status.
            _backgroundCanvasGroup.alpha = (_buttonStatus == ButtonStatusEnum.Unselected ? 0 : 1);
        }

        public bool IsCheckmarked()
        {
            return ToggleComponent.GetValue();
        }

        public void ActivateCheckmark()
        {
            ToggleComponent.SetValue(true);
        }

        public void DeactivateCheckmark()
        {
            ToggleComponent.SetValue(false);
        }

        public int GetSeasonNumber()
        {
            return _seasonNumber;
        }

        public void Prepare(RescrapTvShowComponent reference ,string text, int seasonNumber)
        {
            _reference = reference;
            _seasonNumber = seasonNumber;
            var component = ToggleComponent.GetComponent<CustomButton>();
            component.SetText(text);
            component.OnSelected += OnSelect;
            component.OnClick += OnClick;
        }

        private void OnClick(int obj)
        {
            // The checkmark follows the state the owner actually applied to the whole season.
            if (_reference.SelectOrDeselectAllFromThisSeason(_seasonNumber))
            {
                ActivateCheckmark();
            }
            else
            {
                DeactivateCheckmark();
            }
        }

        public void AttachTransformToGridElement(Transform content)
        {
            if (GetComponent<GridElement>() == null)
            {
                return;
            }

            GetComponent<GridElement>().Parent = content.GetComponent<RectTransform>();
            GetComponent<GridElement>().Recalculate();
        }

        public void OnSelect()
        {
            // Selection events on the button already highlighted do not reload its episodes.
            if (_buttonStatus == ButtonStatusEnum.Selected)
            {
                return;
            }

            _reference.ShowEpidodesFromSeason(_seasonNumber);
        }

        public void Unselect()
        {
            // Called by the owner when another season is shown; only the background changes, and
            // the checkmark is left as it is.
            _buttonStatus = ButtonStatusEnum.Unselected;
            UpdateVisuals();
        }

        public void Selected()
        {
            _buttonStatus = ButtonStatusEnum.Selected;
            UpdateVisuals();
        }
    }
}
