/*
 * Lets the user move one category button within the last opened scroll menu with the arrow keys,
 * by swapping it with its neighbours. Start finds the source button's index, records each button's
 * original index, attaches the four input handlers and places the pulsing arrows on the button.
 * Each left or right step swaps the button with its neighbour in both MenuModel.Buttons and
 * CurrentOrdering, scrolls the view, refreshes the affected lines and follows with the arrows,
 * while up and down repeat that step seven times. ValidateAndQuit sends only the positions that
 * differ from the recorded ones, shows a notification and destroys the object, which detaches the
 * handlers and ends WaitForClose. SetSource has to be called before Start, because Start looks the
 * source up.
 */
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Video;
using System.Collections.Generic;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.Popups
{
    public class CategoryMoverComponent : MonoBehaviour
    {
        /// <summary>
        /// Indicator placed over the moving button's slot and pulsed in scale every frame by
        /// Update.
        /// </summary>
        [SerializeField]
        private GameObject _arrows;
        private bool _isDisposed;

        /// <summary>
        /// Peak scale of the pulse; the arrows swing between scale 1 and this value.
        /// </summary>
        [SerializeField]
        private float _scaleUp = 1.2f;

        /// <summary>
        /// With 2 the PingPong input runs 0 to 1 in half a second and back, so one full pulse lasts
        /// one second.
        /// </summary>
        [SerializeField]
        private float _animationSpeed = 2f;

        private Button _source;
        /// <summary>
        /// Flat index of the moved button in MenuModel.Buttons; line is index / _elementPerLine and
        /// column is index % _elementPerLine.
        /// </summary>
        private int _positionIndex = 0;
        private int _maxPositionIndex = 0;
        private int _elementPerLine = 0;
        private ScrollMenuComponent _scrollMenu;
        /// <summary>
        /// Id of each button by its index at Start, compared against the final order when
        /// validating.
        /// </summary>
        private List<MoveCategory> _originalPositions;

        private void Start()
        {
            BaseMenuComponent menu = MenuManagerComponent.Instance.LastMenuComponent;
            _scrollMenu = menu as ScrollMenuComponent;
            // SingleOrDefault throws if more than one button matches _source.
            _positionIndex = _scrollMenu.MenuModel.Buttons.ToList().IndexOf(_scrollMenu.MenuModel.Buttons.Where(k => k == _source).SingleOrDefault());
            _maxPositionIndex = _scrollMenu.MenuModel.Buttons.Length;
            // Line width is read from the first line only, so every line is taken to hold this
            // many buttons.
            _elementPerLine = _scrollMenu.ScrollRectComponent.ButtonLines[0].ActorButtons.Length;

            _originalPositions = new List<MoveCategory>();
            for (int i = 0; i < _scrollMenu.MenuModel.Buttons.Length; i++)
            {
                _originalPositions.Add(new MoveCategory() { Id = _scrollMenu.MenuModel.Buttons[i].Id, Position = i });
            }

            // These handlers stay attached until OnDestroy removes them.
            InputsController.OnUp += OnUp;
            InputsController.OnDown += OnDown;
            InputsController.OnRight += OnRight;
            InputsController.OnLeft += OnLeft;

            UpdateArrowsPosition();
        }

        private void Update()
        {
            // Example: at Time.time 0.25 with speed 2 PingPong gives 0.5, so the scale is 1.1 for
            // a _scaleUp of 1.2.
            this._arrows.transform.localScale = Vector3.Lerp(
                Vector3.one,
                Vector3.one * this._scaleUp,
                Mathf.PingPong(Time.time * this._animationSpeed, 1f));
        }

        private void UpdateArrowsPosition()
        {
            int y = _positionIndex / _elementPerLine;
            int x = _positionIndex % _elementPerLine;
            ButtonLineComponent bl = _scrollMenu.ScrollRectComponent.GetButtonLineAtIndex(y);
            _arrows.transform.position = bl.ActorButtons[x].transform.position;
        }

        /// <summary>
        /// Moves down one line as seven single right swaps, so each button passed shifts back by
        /// one slot. Example: with 20 buttons, index 13 is refused because 13 &gt;= 13, while index
        /// 12 ends at 19.
        /// </summary>
        private void OnDown() // Line++
        {
            if (_positionIndex >= _maxPositionIndex - 7)
            {
                return;
            }

            for (int i = 0; i < 7; i++)
            {
                OnRight();
            }
        }

        /// <summary>
        /// Mirror of OnDown: indices 0 to 6 are refused, and index 7 ends at 0 after seven left
        /// swaps.
        /// </summary>
        private void OnUp() // Line--
        {
            if (_positionIndex < 7)
            {
                return;
            }

            for (int i = 0; i < 7; i++)
            {
                OnLeft();
            }
        }

        private void OnLeft()
        {
            // The first slot cannot move further left.
            if (_positionIndex == 0)
            {
                return;
            }

            int from = _positionIndex;
            int to = from - 1;
            this.SwapPositions(from, to);
        }

        private void OnRight()
        {
            // The last slot cannot move further right.
            if (_positionIndex >= _maxPositionIndex - 1)
            {
                return;
            }

            int from = _positionIndex;
            int to = from + 1;
            this.SwapPositions(from, to);
        }

        private void SwapPositions(int from, int to)
        {
            int fromLineIndex = from / _elementPerLine;
            int toLineIndex = to / _elementPerLine;
            int toLineElementIndex = to % _elementPerLine;
            bool areOnTheSameLine = fromLineIndex == toLineIndex;

            _scrollMenu.ScrollRectComponent.GoToPositionWithoutSelection(toLineElementIndex, toLineIndex);
            Button buttonFrom = _scrollMenu.MenuModel.Buttons[from];
            _scrollMenu.MenuModel.Buttons[from] = _scrollMenu.MenuModel.Buttons[to];
            _scrollMenu.MenuModel.Buttons[to] = buttonFrom;
            buttonFrom = _scrollMenu.CurrentOrdering[from];
            _scrollMenu.CurrentOrdering[from] = _scrollMenu.CurrentOrdering[to];
            _scrollMenu.CurrentOrdering[to] = buttonFrom;

            ButtonLineComponent bl;
            if (!areOnTheSameLine)
            {
                ButtonLineComponent bl1 = _scrollMenu.ScrollRectComponent.GetButtonLineAtIndex(fromLineIndex);
                bl = _scrollMenu.ScrollRectComponent.GetButtonLineAtIndex(toLineIndex);
                bl1.Refresh();
            }
            else
            {
                bl = _scrollMenu.ScrollRectComponent.GetButtonLineAtIndex(fromLineIndex);
            }
            bl.Refresh();

            // The new index is stored before the arrows move, so the next key press starts from
            // the slot just reached.
            _positionIndex = to;
            UpdateArrowsPosition();
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets _isDisposed, so a caller can yield on it to
        /// wait for the popup to close.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!this._isDisposed)
            {
                yield return null;
            }
        }

        public void ValidateAndQuit()
        {
            StartCoroutine(ValidateAndQuitCoroutine());
        }

        /// <summary>
        /// For each index, compares the current id with the id recorded at that index; only
        /// differing slots are sent. Example: swapping slots 0 and 1 and nothing else sends both
        /// entries.
        /// </summary>
        private IEnumerator ValidateAndQuitCoroutine()
        {
            List<MoveCategory> list = new List<MoveCategory>();
            for (int i = 0; i < _scrollMenu.MenuModel.Buttons.Length; i++)
            {
                if (_scrollMenu.MenuModel.Buttons[i].Id != _originalPositions.FirstOrDefault(k => k.Position == i).Id)
                {
                    list.Add(new MoveCategory() { Id = _scrollMenu.MenuModel.Buttons[i].Id, Position = i });
                }
            }

            MoveCategoryResult moveCategoriesResults = null;
            // The callback stores the result, which is read once the yield returns.
            yield return VelmeLin.MoveCategories(list.ToArray(), (result) =>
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
            // Destroyed whatever the outcome, which also runs OnDestroy.
            Destroy(this.gameObject);
        }

        private void OnDestroy()
        {
            this._isDisposed = true;

            InputsController.OnUp -= OnUp;
            InputsController.OnDown -= OnDown;
            InputsController.OnRight -= OnRight;
            InputsController.OnLeft -= OnLeft;
        }

        public void SetSource(Button categorySource)
        {
            this._source = categorySource;
        }
    }
}
