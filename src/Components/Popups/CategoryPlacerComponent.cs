/*
 * Places one category button (CategorySource) at a new position by keeping a map from button id to
 * flat position, split into pages of 18 whose on-screen sibling indexes start at MINIMAL_SIBLING.
 * Start resets the fade and state, switches off the regular navigation components, copies the
 * current map as a snapshot and attaches the input handlers. Left and right move the category by
 * one slot and up and down by six, through SetNewBasePosition, which shifts the other buttons by
 * one to free the target slot; a move past a page edge also changes the page when one exists.
 * Submit sends only the entries whose position differs from the snapshot and then closes, while
 * Cancel closes without sending. OnDestroy detaches the handlers, turns the navigation components
 * back on and ends WaitForClose.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Popups
{
    public class CategoryPlacerComponent : MonoBehaviour
    {

        /// <summary>
        /// Image whose color starts at StartColor and is eased toward EndColor every frame in
        /// Update.
        /// </summary>
        public Image Fondu;
        public Color StartColor = Color.black;
        public Color EndColor = new Color(0f, 0f, 0f, 0f);

        /// <summary>
        /// Button being placed; its id is skipped when MoveBasePosition shifts the other buttons.
        /// </summary>
        public Button CategorySource;

        /// <summary>
        /// Page p covers flat positions 18p to 18p + 17 in the sibling and position conversions.
        /// </summary>
        public const int ELEMENTS_PER_PAGE = 18;
        public const float ZOOM_FACTOR = 1.1f;
        /// <summary>
        /// Sibling index of a page's first button slot; sibling = position - 18 × page + 2, so
        /// position 20 on page 1 is sibling 4.
        /// </summary>
        public const int MINIMAL_SIBLING = 2;

        /// <summary>
        /// Button id to flat position, changed in place as the category moves.
        /// </summary>
        private Dictionary<Guid, int> _allButtons;
        /// <summary>
        /// Copy taken at Start; ValidateChanges sends only ids whose position differs from it.
        /// </summary>
        private Dictionary<Guid, int> _startButtons;

        private GameObject _selector;
        private Transform _targetCategory;

        /// <summary>
        /// Current flat position of CategorySource, kept equal to its entry in _allButtons by
        /// SetNewBasePosition.
        /// </summary>
        private int _categoryBasePosition;

        /// <summary>
        /// Highest sibling index on the current page, used to decide paging and which arrows to
        /// hide.
        /// </summary>
        private int _maximalSiblingIndex;
        /// <summary>
        /// Sibling index each move request starts from.
        /// </summary>
        private int _currentSiblingIndex;

        private int _indexPage;
        private int _pageCount;
        private bool _isDisposed;
        /// <summary>
        /// While true, every input handler returns at once.
        /// </summary>
        private bool _loadingMenu;

        void Start()
        {
            this.Fondu.color = this.StartColor;
            this._loadingMenu = false;
            this._isDisposed = false;
            this._indexPage = 0;
            this._allButtons = new Dictionary<Guid, int>();

            // The root, navigation, crossbar and menu trigger components are switched off before
            // this popup's handlers are attached.
            this.SetActiveComponents(false);

            this.GlobalPrepare();
            // The snapshot has to be taken before any move, since ValidateChanges compares against
            // it.
            this.CopyActualButtonsAsStartButtons();
            this.PreparePage();

            InputsController.OnCancel += OnCancelPerformed;
            InputsController.OnSubmit += OnSubmitPerformed;
            InputsController.OnUp += OnUpPerformed;
            InputsController.OnDown += OnDownPerformed;
            InputsController.OnLeft += OnLeftPerformed;
            InputsController.OnRight += OnRightPerformed;
        }

        /// <summary>
        /// Each handler moves first, then updates siblings and arrows, so the arrows reflect the
        /// new position.
        /// </summary>
        void OnRightPerformed()
        {
            if (_loadingMenu)
                return;

            this.TheCategoryWantsToGoRight();
            this.UpdateSiblingIndexes();
            this.UpdateArrowsVisualisers();
        }

        void OnLeftPerformed()
        {
            if (_loadingMenu)
                return;

            this.TheCategoryWantsToGoLeft();
            this.UpdateSiblingIndexes();
            this.UpdateArrowsVisualisers();
        }

        void OnDownPerformed()
        {
            if (_loadingMenu)
                return;

            // A row counts as six slots here, so down is six steps right.
            this.TheCategoryWantsToGoRight(6);
            this.UpdateSiblingIndexes();
            this.UpdateArrowsVisualisers();
        }

        void OnUpPerformed()
        {
            if (_loadingMenu)
                return;

            this.TheCategoryWantsToGoLeft(6);
            this.UpdateSiblingIndexes();
            this.UpdateArrowsVisualisers();
        }

        /// <summary>
        /// The view passed by the event is not used.
        /// </summary>
        void OnSubmitPerformed(ViewComponent viewComponentSource)
        {
            if (_loadingMenu)
                return;
            this.ValidateChanges();
        }

        void OnCancelPerformed()
        {
            // Closing without ValidateChanges drops every position changed only in _allButtons.
            if (_loadingMenu)
                return;
            Destroy(this.gameObject);
        }

        void Update()
        {
            if (EventSystem.current != null)
            {
                // Clears the UI selection each frame, so no other element holds focus while the
                // popup is open.
                EventSystem.current.SetSelectedGameObject(null);
            }
            // Eases by deltaTime × 8 per frame, about 0.13 of the remaining gap at 60 fps, so the
            // fade slows as it nears EndColor.
            Fondu.color = Color.Lerp(Fondu.color, EndColor, Time.deltaTime * 8);
        }

        /// <summary>
        /// Resets the maximum to MINIMAL_SIBLING and gathers the ids whose position lies after 18 ×
        /// page up to 18 × page + 18, e.g. 1 to 18 on page 0.
        /// </summary>
        private void CalculateMaximumSiblingIndex()
        {
            this._maximalSiblingIndex = MINIMAL_SIBLING;
            List<Guid> list = new List<Guid>();
            foreach (KeyValuePair<Guid, int> pair in this._allButtons)
            {
                if (pair.Value > (_indexPage * ELEMENTS_PER_PAGE) && pair.Value <= (_indexPage * ELEMENTS_PER_PAGE) + ELEMENTS_PER_PAGE)
                {
                    list.Add(pair.Key);
                }
            }
        }

        /// <summary>
        /// Values are ints, so the snapshot holds copies and later moves leave it unchanged.
        /// </summary>
        private void CopyActualButtonsAsStartButtons()
        {
            this._startButtons = new Dictionary<Guid, int>();
            foreach (KeyValuePair<Guid, int> pair in this._allButtons)
            {
                this._startButtons.Add(pair.Key, pair.Value);
            }
        }

        private void UpdateSiblingIndexes()
        {
        }

        /// <summary>
        /// Returns -1 and logs an error when the id is not in the map. Example: position 20 on page
        /// 1 gives 20 - 18 + 2 = 4.
        /// </summary>
        private int GetSiblingIndexFromBasePosition(Guid id)
        {
            if (!this._allButtons.ContainsKey(id))
            {
                Debug.LogError("Failed to retrieve Button (" + id.ToString() + ") position");
                return -1;
            }

            return this._allButtons[id] - (ELEMENTS_PER_PAGE * _indexPage) + MINIMAL_SIBLING;
        }

        /// <summary>
        /// Inverse of GetSiblingIndexFromBasePosition; sibling 4 on page 1 gives 18 + 2 = 20.
        /// </summary>
        private int GetBasePositionFromSiblingIndex(int value)
        {
            return (ELEMENTS_PER_PAGE * _indexPage) + (value - MINIMAL_SIBLING);
        }

        /// <summary>
        /// With the destination equal to the current position the shift loop only visits the
        /// category's own slot, so the call writes _categoryBasePosition back into the map before
        /// the comparison. Ids missing from the snapshot are never sent.
        /// </summary>
        public void ValidateChanges()
        {
            this.SetNewBasePosition(this._categoryBasePosition);
            List<MoveCategory> toMove = new List<MoveCategory>();
            foreach (KeyValuePair<Guid, int> pair in this._allButtons)
            {
                if (this._startButtons.ContainsKey(pair.Key) == true
                    && this._startButtons[pair.Key] != pair.Value)
                {
                    toMove.Add(new MoveCategory() { Id = pair.Key, Position = pair.Value });
                }
            }

            StartCoroutine(ValidateProcess(toMove.ToArray()));
        }

        IEnumerator ValidateProcess(MoveCategory[] list)
        {
            MoveCategoryResult moveCategoriesResults = null;
            // The callback stores the result, which is read once the yield returns.
            yield return VelmeLin.MoveCategories(list, (result) =>
            {
                moveCategoriesResults = result;
            });

            if (moveCategoriesResults.ErrorCode == Rvolution.Api.Common.ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("Category.MovesCompleted", NotificationType.Information);
            }
            else
            {
                NotificatorComponent.Instance.Show("Category.FailedToMove", NotificationType.Error);
            }
            Destroy(this.gameObject);
        }

        /// <summary>
        /// A request beyond the page's last sibling moves the category only if a later page exists;
        /// on the last page it is ignored. The position is computed before _indexPage grows,
        /// because the conversion uses the current page. Example: page 0, sibling 17, value 6 gives
        /// 23, which is position 21, sibling 5 on page 1.
        /// </summary>
        private void TheCategoryWantsToGoRight(int value = 1)
        {
            int requestedIndex = this._currentSiblingIndex + value;
            if (requestedIndex > this._maximalSiblingIndex)
            {
                if (this._indexPage < this._pageCount - 1)
                {
                    this.SetNewBasePosition(this.GetBasePositionFromSiblingIndex(requestedIndex));
                    this._indexPage++;
                    StartCoroutine(InjectDataAndReloadMenus());
                }
            }
            else
            {
                this.SetNewBasePosition(this.GetBasePositionFromSiblingIndex(requestedIndex));
            }
        }

        /// <summary>
        /// Mirror of TheCategoryWantsToGoRight. Example: page 1, sibling 3, value 6 gives -3, which
        /// is position 18 - 5 = 13 on page 0.
        /// </summary>
        private void TheCategoryWantsToGoLeft(int value = 1)
        {
            int requestedIndex = this._currentSiblingIndex - value;
            if (requestedIndex < MINIMAL_SIBLING)
            {
                if (this._indexPage > 0)
                {
                    this.SetNewBasePosition(this.GetBasePositionFromSiblingIndex(requestedIndex));
                    this._indexPage--;
                    StartCoroutine(InjectDataAndReloadMenus());
                }
            }
            else
            {
                this.SetNewBasePosition(this.GetBasePositionFromSiblingIndex(requestedIndex));
            }
        }

        private IEnumerator InjectDataAndReloadMenus()
        {
            yield break;
        }

        /// <summary>
        /// Frees the destination slot by shifting every button between the old and new positions
        /// one step toward the old one, then stores the category there. Example: A0 S1 B2 C3 with S
        /// moved to 3 gives A0 B1 C2 S3.
        /// </summary>
        private void SetNewBasePosition(int destination)
        {
            // security fort if we select the last placeolder to select a category
            if (destination >= this._allButtons.Count)
                destination = this._allButtons.Count - 1;

            // Walking upward moves each button down before the next one takes its old slot, so no
            // two buttons ever share the slot being searched.
            if (this._categoryBasePosition < destination)
            {
                for (int iter = this._categoryBasePosition; iter <= destination; iter++)
                {
                    this.MoveBasePosition(iter, iter - 1);
                }
            }
            else
            {
                // Walking downward does the same when moving left: each button moves up before the
                // one below takes its slot.
                for (int iter = this._categoryBasePosition; iter >= destination; iter--)
                {
                    this.MoveBasePosition(iter, iter + 1);
                }
            }
            // Updates the map entry and the field together, so both hold the destination.
            this._allButtons[this.CategorySource.Id] = this._categoryBasePosition = destination;
        }

        /// <summary>
        /// Moves only the first other button at oldValue. Returning right after the write also ends
        /// the enumeration, so the loop never continues over a dictionary it has just changed.
        /// </summary>
        private void MoveBasePosition(int oldValue, int newValue)
        {
            foreach (KeyValuePair<Guid, int> pair in this._allButtons)
            {
                if (pair.Value == oldValue && pair.Key != this.CategorySource.Id)
                {
                    this._allButtons[pair.Key] = newValue;
                    return;
                }
            }
        }

        /// <summary>
        /// Shows all four arrows, then hides those whose move would be ignored. Example: sibling 7
        /// on page 0 hides up, since 7 - 6 = 1 falls below MINIMAL_SIBLING with no earlier page.
        /// </summary>
        private void UpdateArrowsVisualisers()
        {
            if (this._selector == null) return;

            CategoryPlacerButtonTargetEffect effect = this._selector.GetComponent<CategoryPlacerButtonTargetEffect>();
            GameObject[] arrows = new GameObject[]
            {
                effect.LeftArrow,
                effect.UpArrow,
                effect.DownArrow,
                effect.RightArrow,
            };
            foreach (GameObject arrow in arrows)
            {
                arrow.GetComponent<Image>().enabled = true;
            }
            if (this._indexPage == 0)
            {
                if (this._currentSiblingIndex == MINIMAL_SIBLING)
                {
                    this._selector.GetComponent<CategoryPlacerButtonTargetEffect>().LeftArrow.GetComponent<Image>().enabled = false;
                }
                if (this._currentSiblingIndex <= 7)
                {
                    this._selector.GetComponent<CategoryPlacerButtonTargetEffect>().UpArrow.GetComponent<Image>().enabled = false;
                }
            }
            if (this._indexPage == this._pageCount - 1)
            {
                if (this._currentSiblingIndex == this._maximalSiblingIndex)
                {
                    this._selector.GetComponent<CategoryPlacerButtonTargetEffect>().RightArrow.GetComponent<Image>().enabled = false;
                }
                // Within five of the maximum a six-step move would pass the last sibling of the
                // last page.
                if (this._currentSiblingIndex >= this._maximalSiblingIndex - 5)
                {
                    this._selector.GetComponent<CategoryPlacerButtonTargetEffect>().DownArrow.GetComponent<Image>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Switched off in Start and back on in OnDestroy; the crossbar and menu trigger are
        /// touched only when present.
        /// </summary>
        private void SetActiveComponents(bool activate)
        {
            RootController.Instance.EventSystem.GetComponent<NavigationController>().enabled = activate;
            RootController.Instance.enabled = activate;

            if (CrossBarComponent.Instance != null)
            {
                CrossBarComponent.Instance.enabled = activate;
            }

            var trigger = MenuManagerComponent.Instance.LastMenuComponent.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                trigger.enabled = activate;
            }
        }

        private void GlobalPrepare()
        {
        }

        private void PreparePage()
        {
        }

        /// <summary>
        /// Records each menu button's index and the category's own index; a repeated id keeps its
        /// last index.
        /// </summary>
        private void PrepareAllButtons()
        {
            Button[] buttons = MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Buttons;
            for (int index = 0; index < buttons.Length; index++)
            {
                this.AddThisButtonToDictionnary(index, buttons[index].Id);
                if (buttons[index].Id == this.CategorySource.Id)
                    this._categoryBasePosition = index;
            }
        }

        private void PurgeWiggleWiggle()
        {
        }

        /// <summary>
        /// Overwrites an existing id rather than calling Add, which would throw on a duplicate key.
        /// </summary>
        private void AddThisButtonToDictionnary(int index, Guid target)
        {
            if (this._allButtons.ContainsKey(target))
            {
                this._allButtons[target] = index;
            }
            else
            {
                this._allButtons.Add(target, index);
            }
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets _isDisposed.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (this._isDisposed == false)
            {
                yield return null;
            }
        }

        void OnDestroy()
        {
            InputsController.OnCancel -= OnCancelPerformed;
            InputsController.OnSubmit -= OnSubmitPerformed;
            InputsController.OnUp -= OnUpPerformed;
            InputsController.OnDown -= OnDownPerformed;
            InputsController.OnLeft -= OnLeftPerformed;
            InputsController.OnRight -= OnRightPerformed;

            this.PurgeWiggleWiggle();
            // Navigation is restored before _isDisposed is set, so it is already back on when
            // WaitForClose ends.
            this.SetActiveComponents(true);
            this._isDisposed = true;
        }
    }

}
