/*
 * Shows a popup with tabs, where each tab lists action buttons followed by choice buttons built
 * from Items. Opening it loads the popup prefab in a coroutine, creates header buttons only for
 * tabs with something to show, and chains those headers left to right. ShowCurrentActiveTab then
 * fills the body. Both fill passes share _currentlyUsedButtonsCount as a write cursor into the
 * reusable _buttons list, so the count is reset first, actions are filled before choices, and
 * leftover buttons are hidden afterwards. Picking a choice either calls the tab's callback or
 * stores the key and closes the popup.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PopupComponents;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class MultiActionPopup : Popup
    {
        /// <summary>
        /// Holds only the tabs that passed the visibility filter in InstanciateTabs, in display
        /// order.
        /// </summary>
        private MultiActionPopupTabComponent[] _currentTabs;
        /// <summary>
        /// Index into _currentTabs. It can point past the end, which CurrentActiveTab treats as no
        /// tab.
        /// </summary>
        private int _currentActiveTab;
        /// <summary>
        /// Position among the choice buttons only, not counting actions. It is updated when a
        /// choice is highlighted and used to restore the selection on redraw.
        /// </summary>
        private int _currentlySelectedIndex;
        /// <summary>
        /// Number of pooled buttons filled in the current redraw, which is also the next slot to
        /// fill.
        /// </summary>
        private int _currentlyUsedButtonsCount;

        public MultiActionTab[] MultiActionTabs { get; set; }

        /// <summary>
        /// the popup tab currently active
        /// </summary>
        public MultiActionPopupTabComponent CurrentActiveTab
        {
            get
            {
                // Returns null when there is no visible tab, e.g. _currentTabs is empty and the
                // index is 0.
                return _currentActiveTab >= _currentTabs.Length
                    ? null
                    : _currentTabs[_currentActiveTab];
            }
            set
            {
                var index = GetTabIndex(value);

                // A tab not in _currentTabs gives -1. That differs from the current index, so the
                // index stays the same but the tab is still redrawn.
                if (index != _currentActiveTab)
                {
                    _currentActiveTab = index >= 0 ? index : _currentActiveTab;
                    ShowCurrentActiveTab();
                }
            }
        }

        /// <summary>
        /// get the index of the selected tab
        /// </summary>
        /// <param name="curr"></param>
        /// <returns></returns>
        private int GetTabIndex(MultiActionPopupTabComponent curr)
        {
            for (var i = 0; i < _currentTabs.Length; i++)
            {
                if (_currentTabs[i] == curr)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// On start
        /// </summary>
        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Navigate to the next tab, do nothing if it's already the last one
        /// </summary>
        private void GoToNextTab()
        {
            // Stops at the last tab but always redraws. The redraw moves the EventSystem selection
            // to the remembered item of the tab.
            if (_currentActiveTab < _currentTabs.Length - 1)
            {
                _currentActiveTab++;
            }
            ShowCurrentActiveTab();
        }

        /// <summary>
        /// Navigate to the previous tab, do nothing if it's already the first
        /// </summary>
        private void GoToPreviousTab()
        {
            // Mirror of GoToNextTab, stopping at index 0.
            if (_currentActiveTab > 0)
            {
                _currentActiveTab--;
            }
            ShowCurrentActiveTab();
        }

        /// <summary>
        /// Open the popup, or close it if it is already open
        /// </summary>
        protected override void OnClick(bool destroyOnCancel = true)
        {
            // Works as a toggle: with no view it opens one, and with an existing view it closes
            // it.
            if (_popupView == null)
            {
                StartCoroutine(InstanciatePopupViewCoroutine(destroyOnCancel));
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Instatiate the popup view
        /// </summary>
        /// <param name="destroyOnCancel"></param>
        private System.Collections.IEnumerator InstanciatePopupViewCoroutine(bool destroyOnCancel)
        {
            // Empties the pool, so every button of the new view is created from the template
            // instead of reused.
            _buttons.Clear();
            MultiActionPopupComponent popupComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<MultiActionPopupComponent>(
                "ContextualViews/PopupWindows/Buttons/Outline/OutlinedMultiActionPopup",
                result =>
                {
                    popupComponent = result;
                }
            );
            // If loading yields nothing, _popupView stays null and the next OnClick tries again.
            if(popupComponent == null)
            {
                yield break;
            }

            _popupView = popupComponent.gameObject;
            popupComponent.Parent = this;
            _viewComponent = _popupView.GetComponent<ViewComponent>();
            // The arrows' OnSelected callbacks switch tab. List buttons link left and right to
            // these arrows' Selectables, so sideways input on any item leads to a tab change.
            popupComponent.OnLeft.OnSelected = () =>
            {
                GoToPreviousTab();
            };
            popupComponent.OnRight.OnSelected = () =>
            {
                GoToNextTab();
            };
            // Keeps the view open on cancel and when focus leaves it.
            if (!destroyOnCancel)
            {
                _popupView.GetComponent<ViewComponent>().DestroyOnCancel = false;
                _popupView.GetComponent<ViewComponent>().DestroyOnFocusOut = false;
            }

            // Tabs must exist before the first redraw, because the redraw reads _currentTabs.
            InstanciateTabs(popupComponent);
            ShowCurrentActiveTab(true);
            // Raised only after the content has been built.
            if (OnPopupOpen != null)
            {
                OnPopupOpen.Invoke();
            }
        }

        /// <summary>
        /// Instanciate the popup elements of the current tab
        /// Actions are instanciate before choices
        /// </summary>
        private void ShowCurrentActiveTab(bool isFocusingIn = false)
        {
            if (_popupView == null)
            {
                return;
            }
            // Resetting the cursor makes both fill passes overwrite the pool from slot 0.
            _currentlyUsedButtonsCount = 0;
            var popupComponent = _popupView.GetComponent<MultiActionPopupComponent>();
            // CurrentActiveTab may be null, in which case a null header is passed to
            // TranslateText.
            popupComponent.Header.text = LocalizationComponent.TranslateText(CurrentActiveTab?.TabData?.Header);
            UpdateTabsLayout();
            // Actions go first because GetChoiceIndex and GetCurrentSelection assume the choices
            // start right after them.
            InstanciatePopupActions(popupComponent);
            InstanciatePopupChoices(popupComponent);
            // For example, if the previous tab used 7 buttons and this one uses 4, slots 4 to 6
            // are hidden.
            DisableExtraItems();

            var current = GetCurrentSelection(_currentlySelectedIndex);
            // In focusing-in mode the selection is stored on the view. Otherwise the EventSystem
            // selects it immediately.
            if (isFocusingIn)
            {
                _viewComponent.SelectedElement = current;
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(current);
            }
        }

        /// <summary>
        /// Disable all remaining items
        /// </summary>
        private void DisableExtraItems()
        {
            for (var i = 0; i < _buttons.Count; i++)
            {
                _buttons[i].gameObject.SetActive(i < _currentlyUsedButtonsCount);
            }
        }

        /// <summary>
        /// Get the selected value index
        /// </summary>
        /// <param name="curr"></param>
        /// <returns></returns>
        private int GetChoiceIndex(Selectable curr)
        {
            for(var i = 0; i < _currentlyUsedButtonsCount; i++)
            {
                if(_buttons[i] == curr)
                {
                    // Turns a pool slot into a choice position by subtracting the tab's
                    // ActionElements length. With 2 actions, slot 3 gives choice 1.
                    return i - (CurrentActiveTab?.TabData?.ActionElements?.Length ?? 0);
                }
            }
            // Returns -1 when the button is not among the filled slots.
            return -1;
        }

        /// <summary>
        /// Get the current selected gameobject in the popup
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private GameObject GetCurrentSelection(int index = -1)
        {
            // Reverse of GetChoiceIndex: choice 1 with 2 actions becomes slot 3.
            index += CurrentActiveTab?.TabData?.ActionElements?.Length ?? 0;
            // A position out of range falls back to the first filled slot. With no buttons at all,
            // the tab's header button is used.
            if(index < _currentlyUsedButtonsCount && index >= 0)
            {
                return _buttons[index].gameObject;
            }
            else if (_currentlyUsedButtonsCount > 0)
            {
                return _buttons[0].gameObject;
            }
            else
            {
                return CurrentActiveTab?.OnClickButton?.gameObject;
            }
        }

        /// <summary>
        /// Activate the current tab, disable the other ones
        /// </summary>
        private void UpdateTabsLayout()
        {
            for (var i = 0; i < _currentTabs.Length; i++)
            {
                _currentTabs[i].SetTabActive(i == _currentActiveTab);
            }
        }

        /// <summary>
        /// Instanciate tabs
        /// </summary>
        /// <param name="popupComponent"></param>
        private void InstanciateTabs(MultiActionPopupComponent popupComponent)
        {
            var tabList = new System.Collections.Generic.List<MultiActionPopupTabComponent>();
            Button previousButton = null;
            var currentIndex = 0;
            // A tab is shown when it displays choices and Items is non-empty, or else when at
            // least one of its action elements is visible. Hidden tabs get no header and no index.
            foreach (var tab in MultiActionTabs)
            {
                //if tab is not visible, dont display it
                if(tab.IsChoicesVisible && Items != null && Items.Any())
                {
                    //tab is visible
                }
                else if(tab.ActionElements == null)
                {
                    continue;
                }
                else if(!tab.ActionElements.Any(element => element.IsVisible()))
                {
                    //no actions are visible, dont display the tab
                    continue;
                }

                if (tab.IsDefaultTab)
                {
                    // Counts visible tabs only, since tabList.Count is read before this tab is
                    // added. A later default tab overrides an earlier one, and with no default tab
                    // the previous index is kept.
                    _currentActiveTab = tabList.Count;
                }

                var current = GUIHelper.Instanciate(popupComponent.MultiActionPopupTabPrefab, popupComponent.TabContainer);
                var actionPopupTabComponent = current.GetComponent<MultiActionPopupTabComponent>();

                var layout = current.GetComponent<GridElement>();
                layout.Parent = popupComponent.TabContainer.GetComponent<RectTransform>();
                // Places the headers side by side. With a relative width of 0.25 they sit at 0,
                // 0.25, 0.5 and so on.
                layout.RelativePosition.x = currentIndex * layout.RelativeSize.x;

                actionPopupTabComponent.Init(tab, this);
                tabList.Add(actionPopupTabComponent);

                var currentButton = actionPopupTabComponent.OnClickButton;
                // Each header links left to the previous header and keeps its other prefab links.
                // The first header has no left neighbour.
                currentButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnLeft = previousButton,
                    selectOnRight = actionPopupTabComponent.OnClickButton.navigation.selectOnRight,
                    selectOnUp = actionPopupTabComponent.OnClickButton.navigation.selectOnUp,
                    selectOnDown = actionPopupTabComponent.OnClickButton.navigation.selectOnDown
                };

                if(previousButton != null)
                {
                    // Points the previous header's right link at this header, which makes a
                    // two-way chain across the visible tabs.
                    previousButton.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = previousButton.navigation.selectOnLeft,
                        selectOnRight = actionPopupTabComponent.OnClickButton,
                        selectOnUp = previousButton.navigation.selectOnUp,
                        selectOnDown = previousButton.navigation.selectOnDown
                    };
                }

                previousButton = actionPopupTabComponent.OnClickButton;

                currentIndex++;
            }

            _currentTabs = tabList.ToArray();
        }

        /// <summary>
        /// Display buttons for each choice provided by the main view
        /// </summary>
        /// <param name="popupComponent"></param>
        private void InstanciatePopupChoices(MultiActionPopupComponent popupComponent)
        {
            popupComponent.ActionAndChoiceSeparator.SetActive(
                _currentlyUsedButtonsCount > 0
                && Items != null && Items.Any() && CurrentActiveTab.TabData.IsChoicesVisible);
            popupComponent.ActionAndChoiceSeparator.transform.SetSiblingIndex(_currentlyUsedButtonsCount);

            if (Items == null || CurrentActiveTab?.TabData == null || !CurrentActiveTab.TabData.IsChoicesVisible)
            {
                return;
            }
            foreach (var item in Items)
            {
                PopupValueComponent popupValue = null;
                // Reuses a pooled button left from an earlier redraw when one is available,
                // otherwise creates one from the template under ButtonContainer.
                if (_currentlyUsedButtonsCount < _buttons.Count)
                {
                    popupValue = _buttons[_currentlyUsedButtonsCount].gameObject.GetComponent<PopupValueComponent>();
                    popupValue.gameObject.SetActive(true);
                }
                else
                {
                    popupValue = UnityEngine.Object.Instantiate(popupComponent.PopupValueTemplate, popupComponent.ButtonContainer.transform)
                        .GetComponent<PopupValueComponent>();
                    // The layout is computed against BodyRect, not against the container the
                    // button is parented to.
                    popupValue.GetComponent<GridElement>().Parent = popupComponent.BodyRect;
                }
                // Choice captions are shown as given, unlike action captions, which are
                // translated.
                popupValue.Caption.text = item.Value.ToString();
                popupValue.gameObject.name = item.Value.ToString();
                var button = popupValue.Button;
                // Copying the key into a local gives each listener its own value.
                var selectedItem = item.Key;
                // Replacing the event drops listeners left from the button's earlier use in the
                // pool.
                button.onClick = new Button.ButtonClickedEvent();
                button.onClick.AddListener(() =>
                {
                    ValueSelected(selectedItem);
                });

                // The highlight catcher is added once per pooled object, and its event is replaced
                // on each fill.
                if (popupValue.OnHighlightCatcher == null)
                {
                    popupValue.OnHighlightCatcher = popupValue.gameObject.AddComponent<OnHighlightCatcherComponent>();
                }

                popupValue.OnHighlightCatcher.OnHighlightActions = new UnityEngine.Events.UnityEvent();
                popupValue.OnHighlightCatcher.OnHighlightActions.AddListener(() =>
                {
                    // Highlighting records the choice position so that a later redraw selects it
                    // again.
                    _currentlySelectedIndex = GetChoiceIndex(button);
                });

                Selectable buttonAbove = GetLastActiveButton();
                // Links up to the previously filled button and sideways to the tab arrows. The
                // down link is kept as it is until the next button is filled.
                button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = buttonAbove,
                    selectOnDown = button.navigation.selectOnDown,
                    selectOnLeft = popupComponent.OnLeft.Selectable,
                    selectOnRight = popupComponent.OnRight.Selectable
                };

                if (buttonAbove != null)
                {
                    //Update the button above to access this new one
                    buttonAbove.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = buttonAbove.navigation.selectOnUp,
                        selectOnDown = button,
                        selectOnLeft = popupComponent.OnLeft.Selectable,
                        selectOnRight = popupComponent.OnRight.Selectable,
                    };
                }

                // A choice whose key matches SelectedKey is marked as the view's selected element.
                // ShowCurrentActiveTab may replace that afterwards.
                if(SelectedKey != null && item.Key == SelectedKey)
                {
                    _popupView.GetComponent<ViewComponent>().SelectedElement = popupValue.gameObject;
                }

                // The pool grows only when this slot was newly created.
                if (_currentlyUsedButtonsCount >= _buttons.Count)
                {
                    _buttons.Add(button);
                }
                ++_currentlyUsedButtonsCount;
            }
        }

        /// <summary>
        /// Instanciate all visible actions
        /// </summary>
        /// <param name="popupComponent"></param>
        private void InstanciatePopupActions(MultiActionPopupComponent popupComponent)
        {
            if (CurrentActiveTab?.TabData?.ActionElements == null)
            {
                return;
            }
            foreach (var actionElement in CurrentActiveTab.TabData.ActionElements)
            {
                // Only visible elements of button type get an entry. Skipped elements use no slot.
                if (!actionElement.IsVisible() || actionElement.Type != Components.Elements.UiElementTypes.Button)
                {
                    continue; //not visible or not a button
                }
                PopupValueComponent popupValue = null;
                if (_currentlyUsedButtonsCount < _buttons.Count)
                {
                    popupValue = _buttons[_currentlyUsedButtonsCount].gameObject.GetComponent<PopupValueComponent>();
                    popupValue.gameObject.SetActive(true);
                }
                else
                {
                    popupValue = UnityEngine.Object.Instantiate(popupComponent.PopupValueTemplate, popupComponent.ButtonContainer.transform)
                        .GetComponent<PopupValueComponent>();
                    popupValue.GetComponent<GridElement>().Parent = popupComponent.BodyRect;
                }

                // The caption is translated for display, while the object name keeps the raw
                // caption.
                popupValue.Caption.text = LocalizationComponent.TranslateText(actionElement.Caption);
                popupValue.gameObject.name = actionElement.Caption;
                var button = popupValue.Button;
                button.onClick = new Button.ButtonClickedEvent();
                // Clicking an action only runs its OnClickAction and does not close the popup
                // here.
                button.onClick.AddListener(actionElement.OnClickAction.Invoke);

                Selectable buttonAbove = GetLastActiveButton();
                // An action has no down link until the next filled button sets it.
                button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = buttonAbove,
                    selectOnDown = null,
                    selectOnLeft = popupComponent.OnLeft.Selectable,
                    selectOnRight = popupComponent.OnRight.Selectable
                };

                if (buttonAbove != null)
                {
                    //Update the button above to access this new one
                    buttonAbove.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = buttonAbove.navigation.selectOnUp,
                        selectOnDown = button,
                        selectOnLeft = popupComponent.OnLeft.Selectable,
                        selectOnRight = popupComponent.OnRight.Selectable,
                    };
                }
                if (_currentlyUsedButtonsCount >= _buttons.Count)
                {
                    _buttons.Add(button);
                }
                ++_currentlyUsedButtonsCount;
            }
        }

        /// <summary>
        /// Retrieve the last button instanciated
        /// </summary>
        /// <returns></returns>
        private Selectable GetLastActiveButton()
        {
            // Returns the most recently filled slot, or null when nothing has been filled in this
            // redraw.
            return (_currentlyUsedButtonsCount - 1 >= _buttons.Count || _currentlyUsedButtonsCount == 0)
                ? null
                : _buttons[_currentlyUsedButtonsCount - 1];
        }

        /// <summary>
        /// Set the result of the selection
        /// </summary>
        /// <param name="selectedItem"></param>
        protected override void ValueSelected(string selectedItem)
        {
            //if onselected callback exists, dont close the popup
            if (CurrentActiveTab.TabData.OnSelectChoiceAction != null)
            {
                CurrentActiveTab.TabData.OnSelectChoiceAction(selectedItem);
                return;
            }
            // Without a tab callback, the key is stored, the target text is updated with the
            // translated value, and the popup closes.
            SetSelectedKey(selectedItem, true);
            if (SelectedValueTarget != null)
            {
                SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue.ToString());
            }
            Close();
        }

        /// <summary>
        /// Select a new tab
        /// </summary>
        /// <param name="newActiveTab"></param>
        public void SetSelectedTab(MultiActionPopupTabComponent newActiveTab)
        {
            // Goes through the CurrentActiveTab setter, which keeps the current index for unknown
            // tabs but still redraws.
            CurrentActiveTab = newActiveTab;
        }

        /// <summary>
        /// Reload the current tab
        /// </summary>
        /// <param name="selectedKey"></param>
        public void Reload(string selectedKey)
        {
            // Stores the key with false as the second argument, then redraws in focusing-in mode
            // so the selection goes to the view rather than the EventSystem.
            SetSelectedKey(selectedKey, false);
            ShowCurrentActiveTab(true);
        }
    }
}
