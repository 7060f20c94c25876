/*
 * A result row in the rescrap search list. Refresh caches the parent RescrapViewComponent and
 * builds the title. Focusing highlights the row and reports it to that view, clicking saves
 * through that view, and pointer enter selects the row through the list. Focused and OnClick need
 * Refresh to have run first, because that is where _dataContext is set.
 */
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Business;
using System.IO;
using Assets.Scripts.Components.Layout;
using PathIO = System.IO.Path;
using Assets.Scripts.Components.ScasError;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementRescrapResult : AbstractScrollListElementComponent<SearchEntity, RescrapViewComponent>, IPointerEnterHandler
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Image _background;
        private RescrapViewComponent _dataContext;

        public override void Refresh()
        {
            _dataContext = this.ScrollListParent.DataContext;

            // The year is added only when the title doesn't already end with it. For example,
            // Title "Film (1999)" with Year "1999" is kept as is, while Title "Film" becomes "Film
            // (1999)".
            if (string.IsNullOrEmpty(Model.Year) || Model.Title.EndsWith(String.Format("({0})", Model.Year)))
            {
                _title.text = String.Format("{0}", Model.Title);
                return;
            }

            _title.text = String.Format("{0} ({1})", Model.Title, Model.Year);
        }

        public override void Unfocused()
        {
            _background.enabled = false;
        }

        public override void Focused()
        {
            _background.enabled = true;
            _dataContext.OnSelectSearchResult(this);
        }

        public void OnClick()
        {
            _dataContext.Save();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ScrollListParent.SelectElementAtIndex(Index, true, false);
        }
    }
}
