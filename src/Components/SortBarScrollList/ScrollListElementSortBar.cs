/*
 * Displays one entry of a sort bar as a short label formatted by the parent's current sort method,
 * and colors its background depending on whether it is the parent's current active value, focused,
 * or neither. The first Refresh takes the parent from ScrollListParent.DataContext and subscribes
 * UpdateBackground to OnCurrentActiveSortBarChoiceChanged; OnDestroy removes that subscription.
 * Selecting starts a coroutine that asks the parent to search for this element's value and then to
 * make it the current choice. Pointer enter and exit go through Focused and Unfocused.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Assets.Scripts.Business;

namespace Assets.Scripts.Components.SortBarScrollList
{
    class ScrollListElementSortBar : AbstractScrollListElementComponent<SortBarElement, SortBarComponent>, IPointerEnterHandler , IPointerExitHandler
    {
        public GameObject IconBackground;
        [SerializeField] private Text _letter;

        /// <summary>
        /// Null until the first Refresh, which is why OnDestroy checks it before unsubscribing.
        /// </summary>
        private SortBarComponent _parent;

        private MenuBarContextHolder _context;
        /// <summary>
        /// Used only when this element is not the active value, to choose between the focused and
        /// unfocused colors.
        /// </summary>
        private bool _focused;

        private void OnDestroy()
        {
            if (_parent != null)
                _parent.OnCurrentActiveSortBarChoiceChanged -= UpdateBackground;
        }

        private void Start()
        {
            _context = GetComponent<MenuBarContextHolder>();
            // The group starts hidden and EnterAnim sets it back to fully visible in the same
            // call.
            GetComponent<CanvasGroup>().alpha = 0;
            EnterAnim();
            ApplyThemeProperties();
        }

        void ApplyThemeProperties()
        {

        }

        private void SetNavigationStatus(bool enabled)
        {
            GetComponent<Button>().enabled = enabled;
            GetComponent<DynamicNavigation>().enabled = enabled;
        }

        public override void Focused()
        {
            ApplyFocusedColor();
        }

        private void ApplyFocusedColor()
        {
            IconBackground.GetComponent<Image>().color = Color.white;
            _letter.color = Color.black;
            IconBackground.GetComponent<CanvasGroup>().alpha = 1;
        }

        private void ApplyUnfocusedColor()
        {
            _letter.color = Color.white;
            IconBackground.GetComponent<CanvasGroup>().alpha = 0;
        }

        private void ApplyCurrentActiveElementColor()
        {
            IconBackground.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
            _letter.color = Color.white;
            IconBackground.GetComponent<CanvasGroup>().alpha = 1;
        }

        public override void Refresh()
        {
            // The null check means the handler is added only once, however many times Refresh
            // runs.
            if (_parent == null)
            {
                _parent = ScrollListParent.DataContext;
                _parent.OnCurrentActiveSortBarChoiceChanged += UpdateBackground;
            }

            // The grid parent must be set before RecalculateSize so the size is computed against
            // the parent's view content.
            GetComponent<GridElement>().Parent = ScrollListParent.DataContext.ViewContent;
            RecalculateSize();
            _letter.text = FormatValueToDisplay();

            UpdateBackground();
        }

        private string FormatValueToDisplay()
        {
            // Removing the direction suffix lets both directions share one case, for example
            // "ByRatingDESC" and "ByRatingASC" both become "ByRating".
            string elementSortBar = _parent.BaseMenuComponent.SortMethod.Replace("ASC", "").Replace("DESC", "");

            switch (elementSortBar)
                {
                    case "ByName":
                        return Model.SortBarValue;
                    case "ByRating":
                        // Ratings are stored as ten times the value, so "85" becomes 85 / 10f =
                        // 8.5 and displays as "8.5"; invariant culture keeps the dot as the
                        // separator.
                        if (Model.SortBarValue != "0")
                            return (int.Parse(Model.SortBarValue) / 10f).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "ByAired":
                        if (Model.SortBarValue != "0")
                            return Model.SortBarValue;
                        break;
                    case "ByDuration":
                        if (Model.SortBarValue != "0")
                        {
                            // The value is a count of seconds: 5400 gives "1:30", and anything of
                            // 18000 or more is capped at "5:00". A value that is not an integer
                            // makes int.Parse throw.
                            if (TimeSpan.FromSeconds(int.Parse(Model.SortBarValue)).TotalHours >= 5)
                                return "5:00";
                            else
                                return string.Format("{0}:{1}", TimeSpan.FromSeconds(int.Parse(Model.SortBarValue)).Hours, TimeSpan.FromSeconds(int.Parse(Model.SortBarValue)).Minutes.ToString("00"));
                        }
                        break;
                    case "ByAddDate":
                        // Unlike the other cases there is no "0" check, so zero still displays
                        // with the translated suffix.
                        return Model.SortBarValue + " " + LocalizationComponent.TranslateText("Date.DaysLetter");
                    default:
                        return "";
                }
            // Reached only through a break, that is, a rating, aired or duration value of "0".
            return "NC";
        }

        private void UpdateBackground()
        {
            // The comparison ignores case, so "a" matches an active value of "A".
            if (String.Equals(Model.SortBarValue.ToString(), _parent.CurrentActiveValue.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ApplyCurrentActiveElementColor();

                // Looks up the position of the first model with the same value in the parent's
                // list; First throws if no model matches.
                var matchIndex = _parent.ScrollSortBar.GetModels()
                    .Select((value, idx) => new{value, idx})
                    .Where(k => string.Equals(k.value.SortBarValue, Model.SortBarValue, StringComparison.OrdinalIgnoreCase))
                    .First()
                    .idx;

                // Scrolls the list so the active entry is in view whenever the active choice is
                // refreshed.
                _parent.ScrollSortBar.JumpToIndex(matchIndex);
            }
            else
            {
                if (_focused)
                    ApplyFocusedColor();
                else
                    ApplyUnfocusedColor();
            }
        }

        public void RecalculateSize()
        {
            GetComponent<GridElement>().Recalculate();
        }

        public override void Unfocused()
        {
            _focused = false;

            UpdateBackground();
        }

        private void EnterAnim()
        {
            GetComponent<CanvasGroup>().alpha = 1;
        }

        private void ExitAnim()
        {
            GetComponent<CanvasGroup>().alpha = 0;
        }

        public void Select()
        {
            StartCoroutine(SelectCouroutine());
        }

        /// <summary>
        /// Both calls run in the coroutine's first step, and the search is issued before the
        /// current choice is updated.
        /// </summary>
        private IEnumerator SelectCouroutine()
        {
            _parent.SearchForSortBarValue(Model.SortBarValue);
            _parent.UpdateCurrentSortBarChoice(Model.SortBarValue);
            yield break;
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
