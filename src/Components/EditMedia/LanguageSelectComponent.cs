/*
 * Builds a two-level language picker: a header row of letter-group tabs and a grid of
 * language-code buttons for the chosen group, both wired for explicit controller navigation.
 * Callers pass the language list through SetLanguageAsset, and codes to hide through Prepare,
 * before Start runs, because Start builds the header and shows group 0 at once. Clicking a tab
 * rebuilds the grid for that group. Clicking a code raises OnLanguageSelected with the upper-case
 * code and destroys the picker, which ends WaitForClose. Two entrance triggers redirect selection
 * into the header or the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.UI;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.EditMedia
{
    class LanguageSelectComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        /// <summary>
        /// Selecting this trigger redirects to the last clicked tab, or to the first tab if none
        /// has been clicked.
        /// </summary>
        [SerializeField]
        private TriggerSelectableComponent _entranceHeader;
        /// <summary>
        /// Selecting this trigger redirects to the first code button, or back to the header when
        /// the grid is empty.
        /// </summary>
        [SerializeField]
        private TriggerSelectableComponent _entranceLanguages;

        private NavigationHelper _navigationHelper = new NavigationHelper();
        private LanguageSelectAsset _languages;
        [SerializeField]
        private GameObject _letterButtonTemplate;
        [SerializeField]
        private GameObject _languageButtonTemplate;
        [SerializeField]
        private RectTransform _headerMenu;
        [SerializeField]
        private RectTransform _languageMenu;
        [SerializeField]
        private Text _selectedLanguageText;
        List<GameObject> _headerMenuElements;
        /// <summary>
        /// Visible code buttons in visibleIndex order, so a button's list index equals its grid
        /// position.
        /// </summary>
        List<GameObject> _languageMenuElements;
        private LanguageSelectTabComponent _lastLanguageTabComponent;
        private LanguageSelectButtonComponent _lastLanguageButtonComponent;
        private bool _isDisposed = false;
        /// <summary>
        /// Letter groups for the tabs. A tab's label joins its letters in upper case, so
        /// {"v","w","x","y","z"} shows "VWXYZ".
        /// </summary>
        string[][] _languagesGroups = new string[][]
        {
            new string[] {"a","b"},
            new string[] {"c","d","e"},
            new string[] {"f","g","h"},
            new string[] {"i", "j"},
            new string[] {"k", "l"},
            new string[] {"m", "n", "o"},
            new string[] {"p", "q", "r"},
            new string[] { "s" },
            new string[] {"t", "u"},
            new string[] { "v", "w", "x", "y", "z" },
        };

        int _columnCount = 8;

        /// <summary>
        /// Codes to leave out of the grid, set by Prepare; null hides nothing.
        /// </summary>
        private string[] _hiddenLanguages;

        public event Action<string> OnLanguageSelected;

        /// <summary>
        /// Clears the name line and builds the tabs and the grid for the first group. It subscribes
        /// to the triggers before selecting the header trigger, so the redirects are already in
        /// place at that point.
        /// </summary>
        void Start()
        {
            _selectedLanguageText.text = "";
            CreateHeaderLetterContent();
            ShowLanguagesCodesFromLetterGroup(0);
            _entranceLanguages.OnSelected += SelectFirstLanguageElement;
            _entranceHeader.OnSelected += SelectCurrentLetterElementInHeader;
            EventSystem.current.SetSelectedGameObject(_entranceHeader.gameObject);
        }

        /// <summary>
        /// With no tab clicked yet, falls back to the first tab; does nothing if there are no tabs.
        /// </summary>
        void SelectCurrentLetterElementInHeader()
        {
            if(_lastLanguageTabComponent!=null)
            {
                EventSystem.current.SetSelectedGameObject(_lastLanguageTabComponent.gameObject);
            }
            else
            {
                if (_headerMenuElements == null || !_headerMenuElements.Any())
                {
                    return;
                }
                EventSystem.current.SetSelectedGameObject(_headerMenuElements.First()
                    ?.gameObject);
            }
        }

        /// <summary>
        /// Falls back to the header when the current group has no visible codes, for example when
        /// Prepare hid all of them.
        /// </summary>
        void SelectFirstLanguageElement()
        {
            if (_languageMenuElements == null || !_languageMenuElements.Any())
            {
                SelectCurrentLetterElementInHeader();
                return;
            }
            EventSystem.current.SetSelectedGameObject(_languageMenuElements.First());
        }

        /// <summary>
        /// Creates one button per letter group, left to right. LoopEndToBegin then wraps the row so
        /// that left from the first tab reaches the last and right from the last reaches the first.
        /// </summary>
        void CreateHeaderLetterContent()
        {
            _headerMenuElements = new List<GameObject>();
            for (int i = 0; i < _languagesGroups.Length; i++)
            {              
                    string letterString = string.Join(string.Empty, _languagesGroups[i]).ToUpperInvariant();
                    GameObject letterObject = Instantiate(_letterButtonTemplate, _headerMenu);
                    CustomButton letterButtonComp = letterObject.GetComponent<CustomButton>();
                    letterButtonComp.SetText(letterString);
                    letterButtonComp.SetIndex(i);
                    // Clicking a tab clears the shown name, highlights this tab and unhighlights
                    // the previous one if it differs. It remembers this tab for the header trigger
                    // and passes the handler's argument on as the group index.
                    letterButtonComp.OnClick += (x) =>
                    {
                        _selectedLanguageText.text = "";
                        var tabComponent = letterButtonComp.GetComponent<LanguageSelectTabComponent>();
                        tabComponent.SetTabSelection(true);
                        if (_lastLanguageTabComponent!=null && _lastLanguageTabComponent != tabComponent)
                        {
                            _lastLanguageTabComponent.SetTabSelection(false);
                        }
                        _lastLanguageTabComponent = tabComponent;
                        ShowLanguagesCodesFromLetterGroup(x);
                    };
                    GridElement gridElement = letterButtonComp.GetComponent<GridElement>();
                    gridElement.Parent = _headerMenu;
                    gridElement.Recalculate();
                    Navigation navigation = letterButtonComp.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    // Down from any tab leads to the languages trigger, which moves selection on
                    // into the grid.
                    navigation.selectOnDown = _entranceLanguages.Selectable;
                    // The first tab gets no left link here; LoopEndToBegin links it later. The
                    // previous tab's navigation is already assigned, so its right link goes
                    // through the navigation helper.
                    if (i > 0)
                    {
                        var lastLetters = _headerMenuElements.Last().GetComponent<Selectable>();

                        navigation.selectOnLeft = lastLetters;

                        _navigationHelper.AddNavigation(lastLetters, NavDirection.RIGHT, letterButtonComp);
                    }
                    letterButtonComp.navigation = navigation;
                    letterObject.SetActive(true);
                    _headerMenuElements.Add(letterObject);                
            }
            LoopEndToBegin();
        }

        /// <summary>
        /// Destroys the old buttons, then collects languages letter by letter, so in group
        /// {"c","d","e"} all codes starting with "c" come before those with "d". StartsWith is
        /// case-sensitive, so only codes that begin with these lower-case letters appear.
        /// </summary>
        private void ShowLanguagesCodesFromLetterGroup(int index)
        {            
            if (_languageMenuElements == null)
            {
                _languageMenuElements = new List<GameObject>();
            }
            foreach (GameObject button in _languageMenuElements)
            {
                Destroy(button);
            }
            _languageMenuElements.Clear();
            string[] letters = _languagesGroups[index];
            List<LanguageSelect> currentSelectedLanguages = new List<LanguageSelect>();
            foreach (string letter in letters)
            {
                currentSelectedLanguages.AddRange((from x in _languages.Languages
                                                   where x.Code.StartsWith(letter)
                                                   select x).ToList());
            }
            int visibleIndex = 0;
            foreach (var language in currentSelectedLanguages)
            {
                // Hidden codes from Prepare are matched case-insensitively. They are skipped
                // before visibleIndex increases, so the remaining buttons fill the grid with no gaps.
                if (_hiddenLanguages == null || !_hiddenLanguages.Any(k => language.Code.ToUpperInvariant() == k.ToUpperInvariant()))
                {
                    GameObject el = Instantiate(_languageButtonTemplate, _languageMenu.gameObject.transform);
                    CustomButton buttonComp = el.GetComponent<CustomButton>();
                    GridElement articleElement = el.GetComponent<GridElement>();
                    articleElement.Parent = _languageMenu;
                    // Position comes from visibleIndex, e.g. visibleIndex = 9 goes to row 1, column
                    // 1.
                    articleElement.RelativePosition.x = GetColumnNumber(visibleIndex);
                    articleElement.RelativePosition.y = GetRow(visibleIndex);
                    articleElement.Recalculate();
                    // The label and the value sent to OnLanguageSelected are both upper case, so a
                    // code "en" shows and returns "EN".
                    buttonComp.SetText(language.Code.ToUpperInvariant());                                   
                    buttonComp.OnSelected += () =>
                    {
                        _selectedLanguageText.text = language.Name;
                    };
                    // Clicking destroys the whole picker, not just this button, which ends
                    // WaitForClose.
                    buttonComp.OnClick += (x) =>
                    {
                        OnLanguageSelected?.Invoke(language.Code.ToUpperInvariant());
                        Destroy(this.gameObject);
                    };
                    Navigation navigation = buttonComp.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    Selectable lastLanguages = null;

                    // Buttons in the first row go up to the header trigger, which returns
                    // selection to the current tab.
                    if (GetRow(visibleIndex) == 0)
                    {
                        navigation.selectOnUp = _entranceHeader.Selectable;
                    }
                    else
                    {
                        // The button directly above sits at visibleIndex minus the column count. This is
                        // valid because every visible button before it has already been added.
                        lastLanguages = _languageMenuElements[visibleIndex - _columnCount].GetComponent<Selectable>();
                        navigation.selectOnUp = lastLanguages;
                        _navigationHelper.AddNavigation(lastLanguages, NavDirection.DOWN, buttonComp);
                    }
                    // Buttons in column 0 get no left link, so moving left from them goes nowhere.
                    if (GetColumnNumber(visibleIndex) == 0)
                    {
                        navigation.selectOnLeft = null;
                    }
                    if(GetColumnNumber(visibleIndex) == 5)
                    {
                        navigation.selectOnRight = null;
                    }
                    // In any other column, the last list entry is the button just to the left,
                    // since visibleIndex - 1 is in the same row. Its right link is added through
                    // the helper.
                    if (GetColumnNumber(visibleIndex) != 0)
                    {
                        var lastLetters = _languageMenuElements.Last().GetComponent<Selectable>();
                        navigation.selectOnLeft = lastLetters;

                        _navigationHelper.AddNavigation(lastLetters, NavDirection.RIGHT, buttonComp);
                    }

                    buttonComp.navigation = navigation;
                    el.SetActive(true);
                    // The button is added only after its links are set, so Last() and the index
                    // lookup above still refer to earlier buttons.
                    _languageMenuElements.Add(el);
                    visibleIndex++;
                }
            }
        }
        void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Coroutine that yields once per frame until OnDestroy has run.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// With 8 columns, index 17 gives row 2 here and column 1 in GetColumnNumber.
        /// </summary>
        private int GetRow(int i)
        {
            return i / _columnCount;
        }
        private int GetColumnNumber(int i)
        {
            return i % _columnCount;
        }
        /// <summary>
        /// Rewrites both end tabs' navigation in explicit mode. The first tab gains a left link to
        /// the last, and the last a right link to the first. Each keeps its other existing links
        /// and loses any up link.
        /// </summary>
        private void LoopEndToBegin()
        {
            var first = _headerMenuElements.First().GetComponent<Selectable>();
            var last = _headerMenuElements.Last().GetComponent<Selectable>();
            first.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = null,
                selectOnDown = first.navigation.selectOnDown,
                selectOnLeft = last,
                selectOnRight = first.navigation.selectOnRight
            };
            last.navigation = new Navigation()
            {                
                mode = Navigation.Mode.Explicit,
                selectOnUp = null,
                selectOnDown = last.navigation.selectOnDown,
                selectOnLeft = last.navigation.selectOnLeft,
                selectOnRight = first,
            };
        }

        /// <summary>
        /// Takes effect on the next grid rebuild; calling it after the grid is shown does not
        /// change that grid.
        /// </summary>
        public void Prepare(string[] v)
        {
            _hiddenLanguages = v;
        }

        public void SetTitle(string title)
        {
            _titleText.text = title;
        }
        /// <summary>
        /// Must be set before Start, since Start reads its Languages array to fill the first group.
        /// </summary>
        public void SetLanguageAsset(LanguageSelectAsset asset)
        {
            _languages = asset;
        }
    }
}
