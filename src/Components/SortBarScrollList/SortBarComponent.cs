/*
 * Builds a jump index for a menu's current ordering and maps a chosen index entry back to a
 * position in that ordering. The sort method string is matched by prefix to choose the key: first
 * letter, release year, rating step of 5, duration step of 600, or whole days since creation.
 * Refresh turns that key into one label per distinct bucket, sets a matching sort icon from a
 * bundle and fills ScrollListSortBar. SearchForSortBarValue recomputes the same bucket for each
 * item and raises OnGoToIndex with the first match. BaseMenuComponent is found in Start, so both
 * paths need Start to have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.SortBarScrollList{
    public class SortBarComponent : MonoBehaviour
    {
        public ScrollListSortBar ScrollSortBar;
        [SerializeField] private Image SortLogo;
        public GameObject SortBarChoicesPrefab;
        public string CurrentActiveValue;
        /// <summary>
        /// Carries the index into CurrentOrdering of the first item in the chosen bucket.
        /// </summary>
        public event Action<int> OnGoToIndex;
        public event Action OnCurrentActiveSortBarChoiceChanged;
        public RectTransform ViewContent;
        [SerializeField] private GameObject[] _upAndDownIndicator;
        public BaseMenuComponent BaseMenuComponent { get; set; }
        void Start()
        {
            ScrollSortBar.Init(SortBarChoicesPrefab, this);
            BaseMenuComponent = GetComponentInParent<BaseMenuComponent>();
        }

        public void UnfocusAllChoices()
        {
            ScrollSortBar.UnfocusAll();
        }

        public IEnumerator Refresh()
        {
            var sortBarChoices = RefreshSortBar();
            
            // The icon coroutine finishes before the list is replaced; with no choices the icon is
            // disabled and no sprite is loaded.
            yield return RefreshSortLogo(sortBarChoices.Any());

            foreach (var c in _upAndDownIndicator)
            {
                // Both scroll indicators appear only when there are 20 or more labels.
                c.SetActive(sortBarChoices.Count > 19);   
            }

            ScrollSortBar.Replace(sortBarChoices.ToArray());
            UnfocusAllChoices();
        }

        private IEnumerator RefreshSortLogo(bool isVisible)
        {
            SortLogo.enabled = isVisible;
            
            if (!isVisible)
            {
                yield break;
            }

            String spriteUrl = null;

            if (BaseMenuComponent.SortMethod.StartsWith("ByName"))
                spriteUrl = "ContextualViews/SortIndex/index-abc";

            if (BaseMenuComponent.SortMethod.StartsWith("ByAired"))
                spriteUrl = "ContextualViews/SortIndex/index-release-date";

            if (BaseMenuComponent.SortMethod.StartsWith("ByDuration"))
                spriteUrl = "ContextualViews/SortIndex/index-duration";

            if (BaseMenuComponent.SortMethod.StartsWith("ByAddDate"))
                spriteUrl = "ContextualViews/SortIndex/index-creation-date";

            if (BaseMenuComponent.SortMethod.StartsWith("ByRating"))
                spriteUrl = "ContextualViews/SortIndex/index-rating";

            // Unity's bool conversion is false for a destroyed Image, so no load happens after the
            // component is gone.
            if (SortLogo)
            {
                Sprite sprite = null;
                // If the callback yields no sprite, the previous sprite stays on the logo.
                yield return RvolutionBusiness.Instance.GetSpriteFromBundle(spriteUrl, s => { sprite = s; });
            
                if (sprite != null)
                {
                    SortLogo.sprite = sprite;
                } 
            }
        }

        private List<SortBarElement> RefreshSortBar()
        {
            var choices = new List<SortBarElement>();

            if (BaseMenuComponent.SortMethod.StartsWith("ByName"))
            {
                var comparex = new CultureInfo(RvolutionBusiness.Instance.Settings.Language);

                // Strips a leading '~', sorts with the configured language's case-insensitive
                // comparer and takes each title's uppercased first character, with digits
                // collapsed to '#'. Distinct keeps first-seen order. For example, "2001",
                // "avatar", "Apple" and "bob" give "#", "A", "B". An empty title yields the '\0'
                // character.
                choices = BaseMenuComponent.CurrentOrdering.Select(k=>k.TitleWithoutDiacritics.TrimStart('~')).OrderBy(k=>k,StringComparer.Create(comparex, true)).Select(k => k.ToUpperInvariant().FirstOrDefault()).Select(c => char.IsDigit(c)?'#':c).Distinct().Select(k => new SortBarElement
                {
                    SortBarValue = k.ToString().ToUpperInvariant()
                }).ToList();
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByAired"))
            {
                // ReleaseDate is read as DateTime ticks. Missing or zero dates become "0", and
                // OrderBy puts nulls first, so "0" leads the ascending list.
                choices = BaseMenuComponent.CurrentOrdering.OrderBy(k => k.ReleaseDate).Select(k => k.ReleaseDate.HasValue && k.ReleaseDate.Value != 0 ? new DateTime(k.ReleaseDate.Value).Year.ToString() : "0").Distinct().Select(k => new SortBarElement()
                {
                    SortBarValue = k.ToString().ToUpperInvariant()
                }).ToList();
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByRating"))
            {
                // Ratings are floored to a multiple of 5: 87 gives "85" and 3 gives "0".
                // SearchForRating parses these labels back as integers.
                choices = BaseMenuComponent.CurrentOrdering.OrderBy(k => k.Rating100).Select(k => k.Rating100.HasValue && k.Rating100 != 0 ? (Mathf.Floor(k.Rating100.Value / 5.0f) * 5.0f).ToString() : "0").Distinct().Select(k => new SortBarElement()
                {
                    SortBarValue = k.ToString().ToUpperInvariant()
                }).ToList();
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByDuration"))
            {
                // Durations are floored to multiples of 600 and capped at 18000: 4000 gives "3600"
                // and 20000 gives "18000".
                choices = BaseMenuComponent.CurrentOrdering.OrderBy(k => k.Duration).Select(k => k.Duration.HasValue && k.Duration !=0 ?  Math.Min(18000.0,Math.Floor((k.Duration.Value / 600f))*600).ToString() : "0").Distinct().Select(k => new SortBarElement()
                {
                    SortBarValue = k.ToString().ToUpperInvariant()
                }).ToList();
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByAddDate"))
            {
                // Gives whole days since creation, capped at 99: an item created 10.7 days ago
                // gives "10". Ascending creation ticks put older items first, so day labels fall
                // along the list.
                choices = BaseMenuComponent.CurrentOrdering.OrderBy(k => k.CreationDate).Select(k => k.CreationDate.HasValue && k.CreationDate.Value != 0 ? Math.Min(99.0,Math.Floor((DateTime.UtcNow - new DateTime(k.CreationDate.Value)).TotalDays)).ToString() : "0").Distinct().Select(k => new SortBarElement()
                {
                    SortBarValue = k.ToString().ToUpperInvariant()
                }).ToList();
            }
            // The labels are reversed after Distinct so that a DESC sort lists them in the
            // opposite order.
            if (BaseMenuComponent.SortMethod.EndsWith("DESC"))
            {
                choices.Reverse();
            }
            return choices;
        }

        public void UpdateCurrentSortBarChoice(string indexValue)
        {
            // The comparison ignores case, so an equal value raises no change event.
            if (string.Equals(CurrentActiveValue, indexValue, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            
            CurrentActiveValue = indexValue;
            OnCurrentActiveSortBarChoiceChanged?.Invoke();
        }

        /// <summary>
        /// Each search helper returns -1 when nothing matches, and then no jump is raised and focus
        /// is left as it is.
        /// </summary>
        public void SearchForSortBarValue(string sortBarValue)
        {
            int indexValue = -1;

            if (BaseMenuComponent.SortMethod.StartsWith("ByName"))
            {
                indexValue = SearchForLetter(sortBarValue);
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByAired"))
            {
                indexValue = SearchForReleaseDate(sortBarValue);
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByRating"))
            {
                indexValue = SearchForRating(sortBarValue);
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByDuration"))
            {
                indexValue = SearchForDuration(sortBarValue);
            }

            if (BaseMenuComponent.SortMethod.StartsWith("ByAddDate"))
            {
                indexValue = SearchForCreationDate(sortBarValue);
            }

            if (indexValue == -1)
                return;

            OnGoToIndex?.Invoke(indexValue);
            UnfocusAllChoices();
        }
        
        private int SearchForReleaseDate(string date)
        {
            // RefreshSortBar emits "0" for missing dates. Other choices go to the year
            // comparison.
            if (date == "0")
            {
                
                var nc = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>!k.Value.ReleaseDate.HasValue || k.Value.ReleaseDate.Value == 0);

                return nc != null ? nc.Index : -1;
            }
            // Compares the year as a string against the label. FirstOrDefault returns the earliest
            // position in the displayed ordering.
            var concerno = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>k.Value.ReleaseDate.HasValue && new DateTime(k.Value.ReleaseDate.Value).Year.ToString() == date);

            return concerno != null ? concerno.Index : -1;
        }

        
        private int SearchForRating(string rating)
        {
            if (rating == "0")
            {
                
                // The "0" bucket also holds ratings under 5, since floor(3/5)*5 is 0, which
                // matches the label RefreshSortBar gives them.
                var nc = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>!k.Value.Rating100.HasValue || Mathf.Floor(k.Value.Rating100.Value / 5.0f) * 5.0f == 0);

                return nc != null ? nc.Index : -1;
            }
            var concerno = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>k.Value.Rating100.HasValue && Mathf.Floor(k.Value.Rating100.Value / 5.0f) * 5.0f == Int32.Parse(rating));

            return concerno != null ? concerno.Index : -1;
        }

        private int SearchForLetter(string letter)
        {
            if (letter == "#")
            {
                // First() needs a non-empty title for each item checked before a match.
                var result =  BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>Char.IsDigit(k.Value.TitleWithoutDiacritics.First()));

                return result != null ? result.Index : -1;   
            }

            // Letters of the OtherLetter category, which have no case, are matched against titles
            // that start with "~" followed by that letter.
            if (CharUnicodeInfo.GetUnicodeCategory(letter[0]) == UnicodeCategory.OtherLetter)
            {
                var result =  BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k => k.Value.TitleWithoutDiacritics.StartsWith($"~{letter}"));

                return result != null ? result.Index : -1;  
            }

            // Any other letter is compared with the title's first character, ignoring case under
            // the current culture.
            var writtenLetter =  BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(x=>String.Equals(x.Value.TitleWithoutDiacritics.FirstOrDefault().ToString(),letter,StringComparison.CurrentCultureIgnoreCase));

            return writtenLetter != null ? writtenLetter.Index : -1;
        }

        private int SearchForDuration(string duration)
        {
            if (duration == "0")
            {
                var nc = BaseMenuComponent.CurrentOrdering.Select((val, index) => new
                {
                    Value = val, Index = index
                }).FirstOrDefault(k => !k.Value.Duration.HasValue || k.Value.Duration.Value == 0);

                return nc != null ? nc.Index : -1;
            }
            // Recomputes the capped 600 bucket and compares it as a string, so 20000 matches the
            // label "18000".
            var res = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>k.Value.Duration.HasValue && (duration == Math.Min(Math.Floor(k.Value.Duration.Value / 600f)*600,18000).ToString()));

            return res != null ? res.Index : -1;
        }

        private int SearchForCreationDate(string date)
        {
            if (date == "0")
            {
                
                // The "0" bucket also takes items created less than a day ago, because their
                // floored day count is 0.
                var nc = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>!k.Value.CreationDate.HasValue || k.Value.CreationDate.Value == 0 || Math.Floor((DateTime.UtcNow - new DateTime(k.Value.CreationDate.Value)).TotalDays) == 0);

                return nc != null ? nc.Index : -1;
            }
            // Because of the cap at 99, the label "99" matches the first item that is 99 or more
            // days old.
            var concerno = BaseMenuComponent.CurrentOrdering.Select((val, index) => new { Value = val, Index = index }).FirstOrDefault(k=>k.Value.CreationDate.HasValue && k.Value.CreationDate.Value != 0 && Math.Min(99.0,Math.Floor((DateTime.UtcNow - new DateTime(k.Value.CreationDate.Value)).TotalDays)).ToString() == date);

            return concerno != null ? concerno.Index : -1;
        }
    }

    /// <summary>
    /// Holds the label of one sort bar entry.
    /// </summary>
    public class SortBarElement
    {
        public string SortBarValue;
    }
}
