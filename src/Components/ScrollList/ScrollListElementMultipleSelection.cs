/*
 * A row in the multiple-selection list. Focusing it, by navigation or by pointer enter, has the
 * parent menu load the row's button model and update its sort bar, and shows the selector image.
 * Refresh writes the label, adding the release year when there is one, and mirrors
 * Model.IsSelected in the back image. OnClick toggles both the image and the flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementMultipleSelection : AbstractScrollListElementComponent<MultipleSelectionElementModel, MultipleSelectionMenuComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image _selectorImage;
        [SerializeField]
        private Image _backImage;
        [SerializeField]
        private Text _label;

        public override void Focused()
        {
            ScrollListParent.DataContext.LoadSelectedItemModel(this.Model.Button);
            ScrollListParent.DataContext.UpdateSortBar();
            _selectorImage.enabled = true;
        }

        public override void Refresh()
        {
            if (Model.Button.ReleaseDate != null)
            {
                // ReleaseDate is read as DateTime ticks and only the four-digit year is shown, so
                // the label becomes the text followed by the year in parentheses.
                var date = new DateTime((long)Model.Button.ReleaseDate);
                _label.text = Model.Button.Text + " (" + date.ToString("yyyy") + ")";
            }
            else
            {
                // A null text gives an empty label.
                _label.text = Model.Button.Text ?? "";
            }
            _backImage.enabled = Model.IsSelected;
        }

        public override void Unfocused()
        {
            _selectorImage.enabled = false;
        }

        public void OnClick()
        {
            // Both values are flipped independently. Refresh sets the image from Model.IsSelected,
            // so the two agree again after a Refresh.
            _backImage.enabled = !_backImage.enabled;
            Model.IsSelected = !Model.IsSelected;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Focused();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Unfocused();
        }
    }
}
