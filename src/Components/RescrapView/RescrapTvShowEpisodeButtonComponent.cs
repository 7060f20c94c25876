/*
 * Renders one episode row in the rescrape episode scroll list, bound to a RescrapEpisodeEntity
 * model and to the RescrapTvShowComponent that owns the list. Refresh draws the localized label
 * and the checkmark from the model, and pressing the row hands the model back to
 * SelectOrRemoveEpisode, which flips the selection stored in the shared entity.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.RescrapView
{
    internal class RescrapTvShowEpisodeButtonComponent : AbstractScrollListElementComponent<RescrapEpisodeEntity, RescrapTvShowComponent>, IPointerEnterHandler
    {
        [SerializeField]
        public OutlinedButtonToggleComponent ToggleComponent;

        private void Awake()
        {
            // Rows start unchecked until Refresh applies the model's state.
            DeactivateCheckmark();
        }

        public void Prepare(string text)
        {
            ToggleComponent.GetComponent<CustomButton>().SetText(text);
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

        public void OnSelectEpisodeButton()
        {
            ScrollListParent.DataContext.SelectOrRemoveEpisode(Model);
        }

        public void ActivateCheckmark()
        {
            ToggleComponent.SetValue(true);
        }

        public void DeactivateCheckmark()
        {
            ToggleComponent.SetValue(false);
        }

        public override void Refresh()
        {
            // The localized format receives the episode number first and the name second.
            ToggleComponent.GetComponent<CustomButton>()?.SetText(string.Format(LocalizationComponent.TranslateText("RescrapTVShow.Episode"), Model.Number, Model.Name));

            if (Model.Selected)
            {
                ActivateCheckmark();
                return;
            }

            DeactivateCheckmark();
        }

        public override void Unfocused() {}

        public override void Focused() {}

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering moves the list's selection to this row's index.
            ScrollListParent.SelectElementAtIndex(Index, true, false);
        }
    }
}
