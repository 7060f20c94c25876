/*
 * Shows an ordered collection of items as a vertically scrolling grid, keeps a keyboard cursor
 * over that grid, and recycles a small fixed pool of button lines as the view scrolls.
 * ComputeLayout derives the column count, line count and lines per stage from the menu settings.
 * Init and then Refresh build two stages with one stage's worth of lines each, and every line
 * object carries a LineIndex into the full item list. Navigation events, wheel scrolling and
 * direct jumps go through GoToPosition, which clamps the target line, scrolls it into view and
 * calls CheckLines to reassign lines that have left the window. After each CheckLines, poster
 * loads for buttons still without textures are queued once the view has stayed still for half a
 * second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using Button = Rvolution.Api.Common.Button;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class ScrollRectComponent : MonoBehaviour
    {
        /// <summary>
        /// All line objects that currently exist. Only a window of line indices is ever held, so a
        /// lookup by LineIndex can come back empty for lines outside it.
        /// </summary>
        public List<ButtonLineComponent> ButtonLines = new List<ButtonLineComponent>();
        public List<ActorButtonComponent> ActorButtons = new List<ActorButtonComponent>();
        public List<ModelButtonComponent> ModelButtons = new List<ModelButtonComponent>();
        public bool IsLoaded;
        /// <summary>
        /// Stamped on every user scroll and on every scroll that SeekLine triggers.
        /// </summary>
        public DateTime LastScrollMovementDateTime { get; private set; } = DateTime.MinValue;
        private ScrollLayout _scrollLayout;
        public StageComponent[] Stages;
        public ExtendedScrollRect ScrollRect;
        public GameObject ScrollButtonLine;
        public MenuSettings MenuSettings;
        public ScrollMenuComponent ScrollMenuParent;
        /// <summary>
        /// Delay in seconds before poster loads are queued. A newer CheckLines call cancels the
        /// pending wait, so loads only start once scrolling pauses for this long.
        /// </summary>
        private float _timeToWait = .5f;
        /// <summary>
        /// Kept so CheckLines can stop the previous texture check before starting a new one.
        /// </summary>
        private StoppableCoroutine _checkMissingTextureCoroutine;
        /// <summary>
        /// x is the column and y is the LineIndex. x == -1 means focus has left the grid to the
        /// left for the modules entrance list. x equal to the line's button count means focus is on
        /// the sort bar.
        /// </summary>
        private Vector2Int _currentPosition = Vector2Int.zero;
        private RectTransform _scrollRectRectTransform;
        /// <summary>
        /// This component's own RectTransform, cached in Start. Scrolling maths uses its height as
        /// the visible height.
        /// </summary>
        private RectTransform _viewportRectTransform;

        public GameObject GetButtonsContainer => ScrollRect.content.gameObject;
        /// <summary>
        /// Scrollable distance in pixels, never negative. For example, content 2320 and viewport
        /// 1080 give 1240.
        /// </summary>
        private float _totalLength =>
            Mathf.Max(0.0f, ScrollRect.content.sizeDelta.y - _viewportRectTransform.sizeDelta.y);

        public StageComponent[] GetStages()
        {
            return Stages;
        }

        /// <summary>
        /// Returns null when focus is on the modules list, when the current line is not held, when
        /// the line has no models, or when x is past the models, as it is on the sort bar.
        /// </summary>
        public Button GetCurrentSelectedButton()
        {
            if (_currentPosition.x < 0) return null;
            ButtonLineComponent line = ButtonLines.FirstOrDefault(k => k.LineIndex == _currentPosition.y);
            if (line == null) return null;
            if (line.GetButtonModels == null || line.GetButtonModels.Length == 0) return null;
            if (_currentPosition.x >= line.GetButtonModels.Length) return null;
            return line.GetButtonModels[_currentPosition.x];
        }
        /// <summary>
        /// Subscribes the arrow and number-key handlers when a view exists. It also caches both
        /// RectTransforms, which ComputeLinesRange, SeekLine and _totalLength read later.
        /// </summary>
        private void Start()
        {
            if (ScrollMenuParent.View != null)
            {
                ScrollMenuParent.View.OnNumKeyPressedAction.AddListener(SelectIndexWithPercent);
                ScrollMenuParent.View.OnDown.AddListener(GoToNextLine);
                ScrollMenuParent.View.OnUp.AddListener(GoToPreviousLine);
                ScrollMenuParent.View.OnRight.AddListener(GoToNextColumn);
                ScrollMenuParent.View.OnLeft.AddListener(GoToPreviousColumn);
            }
            _viewportRectTransform = GetComponent<RectTransform>();
            _scrollRectRectTransform = ScrollRect.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Must run before Refresh or any navigation, because every layout value read later comes
        /// from the ScrollLayout built here.
        /// </summary>
        public void ComputeLayout(MenuSettings settings)
        {
            MenuSettings = settings;
            _scrollLayout = new ScrollLayout();
            _scrollLayout.ButtonSizeInPixel = settings.ButtonSizeInPixel;
            _scrollLayout.ButtonSpacingInPixel = settings.ButtonSpacingInPixel;
            _scrollLayout.LeftMargin = settings.LeftMarginInPixel;
            _scrollLayout.RightMargin = settings.RightMarginInPixel;
            _scrollLayout.TopMargin = settings.TopMarginInPixel;
            _scrollLayout.BottomMargin = settings.BottomMarginInPixel;
            // Fits as many columns as the width allows after the margins: the first button takes
            // full width and each extra one takes a button plus spacing, using integer division.
            // Example: width 1920, margins 60 each, button 200, spacing 20 gives
            // (1920-120-200)/220 + 1 = 7 + 1 = 8.
            _scrollLayout.ColumnNumber =
                (
                          (int)ScrollRect.GetComponent<RectTransform>().sizeDelta.x
                          - _scrollLayout.LeftMargin
                          - _scrollLayout.RightMargin
                          - _scrollLayout.ButtonSizeInPixel.x
                      )
                / (_scrollLayout.ButtonSizeInPixel.x + _scrollLayout.ButtonSpacingInPixel.x) + 1;
            // Rounds up so a partly filled last line still counts. For example, 50 items over 8
            // columns gives 7 lines.
            _scrollLayout.LineNumber = (int)Mathf.Ceil((float)ScrollMenuParent.CurrentOrdering.Count() /
                                                       _scrollLayout.ColumnNumber);
            // With a single line the column count shrinks to the item count, so 5 items give 5
            // columns instead of 8.
            if (_scrollLayout.LineNumber == 1)
            {
                _scrollLayout.ColumnNumber = ScrollMenuParent.CurrentOrdering.Count();
            }

            // Integer division of 1080 by the button height. For example, a height of 300 gives 3
            // lines per stage.
            _scrollLayout.LinePerStage = 1080 / _scrollLayout.ButtonSizeInPixel.y;
        }

        /// <summary>
        /// Allocates the two stage slots that Refresh fills and hooks scroll events. Refresh loops
        /// over Stages.Length, so Init has to come first.
        /// </summary>
        public void Init()
        {
            Stages = new StageComponent[2];
            ScrollRect.OnScrolled += ScrollRect_OnScrolled;
        }

        /// <summary>
        /// In line-by-line mode a positive wheel delta moves up one line and any other delta moves
        /// down. The window is rechecked on every scroll either way.
        /// </summary>
        private void ScrollRect_OnScrolled(PointerEventData pointerEventData, bool scrollLineByLine)
        {
            if (scrollLineByLine)
            {
                if (Mathf.Sign(pointerEventData.scrollDelta.y) > 0) GoToPreviousLine();
                else GoToNextLine();
            }

            CheckLines();
            LastScrollMovementDateTime = DateTime.Now;
        }

        /// <summary>
        /// Coroutine that rebuilds the whole pool. It destroys old stages and lines, then creates
        /// two stages of LinePerStage lines each, starting at the first line of the current window.
        /// </summary>
        public IEnumerator Refresh()
        {
            // Content height is both margins plus every line plus spacing between lines. For
            // example, 50+50 + 7×300 + 6×20 = 2320.
            ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x,
                _scrollLayout.TopMargin + _scrollLayout.BottomMargin
                                        + _scrollLayout.ButtonSizeInPixel.y * _scrollLayout.LineNumber
                                        + _scrollLayout.ButtonSpacingInPixel.y * (_scrollLayout.LineNumber - 1));
            // A normalized position of 1 is the top of the content.
            ScrollRect.verticalNormalizedPosition = 1.0f;
            GameObject prefabActor = RvolutionVideoThemeManager.GetActorButton();
            GameObject prefabModel = RvolutionVideoThemeManager.GetModelButton(MenuSettings.MenuCode);
            GameObject selectorPrefab = RvolutionVideoThemeManager.GetSelector(MenuSettings.MenuCode);
            ButtonLines.Clear();
            ScrollRect.content.gameObject.ClearChilds();
            // Old stages are destroyed one at a time, each awaited before going on.
            if (Stages != null)
            {
                foreach (StageComponent stage in Stages)
                {
                    if (stage != null)
                        yield return RvolutionController.Instance.StageDirector.DestroyStageCoroutine(stage);
                }
            }

            ModelButtons.Clear();
            ActorButtons.Clear();
            List<ActorButtonComponent> actorButtons = new List<ActorButtonComponent>();
            List<ModelButtonComponent> modelButtons = new List<ModelButtonComponent>();
            // No lines exist yet at this point, so this only clamps the current line and scrolls
            // to it. That scroll decides the window range computed next.
            GoToCurrentPosition();
            ComputeLinesRange(out int min, out int max);
            for (int s = 0; s < Stages.Length; s++)
            {
                Stages[s] = GUIHelper.Instanciate<StageComponent>(ScrollMenuParent.StagePrefab,
                    RvolutionController.Instance.StageDirector.StageContainer);
                Stages[s].Init(MenuSettings, null);
                Stages[s].name = string.Concat("Stage_", s);
                ActorButtonComponent lastModelButtonComponent = null;
                // Each line gets ColumnNumber actor buttons parented to this object and
                // ColumnNumber model buttons parented to the stage. The flat lists are then sliced
                // per line below.
                for (int lineIndex = 0; lineIndex < _scrollLayout.LinePerStage; lineIndex++)
                {
                    for (int columnIndex = 0; columnIndex < _scrollLayout.ColumnNumber; columnIndex++)
                    {
                        lastModelButtonComponent =
                            GUIHelper.Instanciate<ActorButtonComponent>(prefabActor, gameObject);
                        lastModelButtonComponent.MenuSettings = MenuSettings;
                        lastModelButtonComponent.ChangeAspectWhenDeSelected();
                        if (selectorPrefab != null)
                        {
                            lastModelButtonComponent.Selector =
                                GUIHelper.Instanciate(selectorPrefab, lastModelButtonComponent.gameObject);
                        }

                        lastModelButtonComponent.IsClickable = () => !ScrollMenuParent.IsScrollRectMoving();
                        actorButtons.Add(lastModelButtonComponent);
                        ModelButtonComponent modelButtonComponent =
                            GUIHelper.Instanciate<ModelButtonComponent>(prefabModel, Stages[s].gameObject);
                        modelButtonComponent.Init(Stages[s], null, MenuSettings);
                        modelButtonComponent.InitVisual();
                        modelButtonComponent.GetComponent<GridElement>().Parent =
                            Stages[s].GetComponentInParent<RectTransform>();
                        modelButtons.Add(modelButtonComponent);
                        Stages[s].Models.Add(modelButtonComponent);
                    }

                    ButtonLineComponent line = GUIHelper.Instanciate<ButtonLineComponent>(ScrollButtonLine,
                        ScrollRect.content.gameObject);
                    line.Init(min + s * _scrollLayout.LinePerStage + lineIndex, _scrollLayout,
                        actorButtons.Skip(lineIndex * _scrollLayout.ColumnNumber)
                            .Take(_scrollLayout.ColumnNumber).ToArray(),
                        modelButtons.Skip(lineIndex * _scrollLayout.ColumnNumber)
                            .Take(_scrollLayout.ColumnNumber).ToArray(), this, Stages[s]);
                    ButtonLines.Add(line);
                }

                // The per-stage lists are copied into the totals and cleared, so each stage's
                // slices start from zero again.
                Stages[s].ActorButtons = actorButtons.ToArray();
                ActorButtons.AddRange(actorButtons);
                actorButtons.Clear();
                ModelButtons.AddRange(modelButtons);
                modelButtons.Clear();
            }

            // The new stages are registered first, then CheckLines assigns indices to any lines
            // outside the current window.
            RvolutionController.Instance.StageDirector.SetCurrentActiveStages(GetStages());
            CheckLines();
        }

        /// <summary>
        /// Removes the handlers added in Start and the scroll hook from Init, then has the stage
        /// director destroy the stages.
        /// </summary>
        private void OnDestroy()
        {
            if (ScrollMenuParent.View != null)
            {
                // Clears every listener on the number-key event, not only the one added here.
                ScrollMenuParent.View.OnNumKeyPressedAction.RemoveAllListeners();
                ScrollMenuParent.View.OnDown.RemoveListener(GoToNextLine);
                ScrollMenuParent.View.OnUp.RemoveListener(GoToPreviousLine);
                ScrollMenuParent.View.OnRight.RemoveListener(GoToNextColumn);
                ScrollMenuParent.View.OnLeft.RemoveListener(GoToPreviousColumn);
            }

            if (ScrollRect != null)
                ScrollRect.OnScrolled -= ScrollRect_OnScrolled;


            RvolutionController.Instance.StageDirector.DestroyStages(Stages);
        }


        /// <summary>
        /// Maps 0–100 onto the first to last line and keeps the column. For example, 7 lines at 50
        /// gives line floor(6 × 0.5) = 3.
        /// </summary>
        private void SelectIndexWithPercent(int percent)
        {
            GoToPosition(_currentPosition.x, Mathf.FloorToInt((_scrollLayout.LineNumber - 1) * (percent / 100.0f)));
        }

        /// <summary>
        /// Ignored while modules are being reordered, and also when focus is on the modules list or
        /// sort bar.
        /// </summary>
        private void GoToNextLine()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode()) return;
            if (IsInsideTheMenu())
            {
                ButtonLineComponent firstLine =
                    ButtonLines.FirstOrDefault(k => k.LineIndex == _currentPosition.y);
                ButtonLineComponent nextLine =
                    ButtonLines.FirstOrDefault(k => k.LineIndex == _currentPosition.y + 1);
                if (firstLine != null && nextLine != null)
                {
                    // When the next line is shorter but not empty, the column is clamped to its
                    // last button. For example, column 6 moving onto a 3-button line lands on
                    // column 2.
                    if (nextLine.GetButtonCount != 0 &&
                        nextLine.GetButtonCount < firstLine.GetButtonCount)
                    {
                        GoToPosition(Math.Min(_currentPosition.x, nextLine.GetButtonCount - 1),
                            _currentPosition.y + 1);
                        return;
                    }
                }

                GoToPosition(_currentPosition.x, _currentPosition.y + 1);
            }
        }

        /// <summary>
        /// True only when the cursor is on a grid button. First throws if no held line has the
        /// current index, so the current line must be in the pool.
        /// </summary>
        private bool IsInsideTheMenu()
        {
            return ButtonLines != null && ButtonLines.Any()
                                       && _currentPosition.x > -1
                                       && _currentPosition.x <
                                       ButtonLines.First(k => k.LineIndex == _currentPosition.y)
                                           .GetButtonCount;
        }

        /// <summary>
        /// Moves up one line only while a grid button has focus. GoToPosition clamps the line at 0.
        /// </summary>
        private void GoToPreviousLine()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode()) return;
            if (IsInsideTheMenu())
            {
                GoToPosition(_currentPosition.x, _currentPosition.y - 1);
            }
        }

        /// <summary>
        /// Leaving the modules list at x == -1 unfocuses every module before moving to column 0.
        /// Moving past the last button hands focus to the sort bar inside GoToPosition.
        /// </summary>
        private void GoToNextColumn()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode()) return;
            if (_currentPosition.x == -1)
            {
                ModulesComponent.Instance.UnfocusAllModule();
            }

            GoToPosition(_currentPosition.x + 1, _currentPosition.y);
        }

        /// <summary>
        /// Leaving the sort bar, where x is past the last button, unfocuses its choices first. From
        /// column 0 the move goes to -1, which selects the modules list.
        /// </summary>
        private void GoToPreviousColumn()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode()) return;
            if (ButtonLines == null || !ButtonLines.Any())
            {
                return;
            }

            if (ScrollMenuParent.IsSortBarAllowed()
                && _currentPosition.x > ButtonLines.First(k => k.LineIndex == _currentPosition.y).GetButtonCount -
                1)
            {
                ScrollMenuParent.SortBarComponent.UnfocusAllChoices();
            }

            if (_currentPosition.x > -1)
                GoToPosition(_currentPosition.x - 1, _currentPosition.y);
        }

        public void GoToIndex(int index)
        {
            int posX = index % _scrollLayout.ColumnNumber;
            int posY = Mathf.FloorToInt(index / _scrollLayout.ColumnNumber);
            GoToPosition(posX, posY);
        }

        public void GoToCurrentPosition()
        {
            GoToPosition(_currentPosition.x, _currentPosition.y);
        }


        /// <summary>
        /// Clamps and scrolls to the line, then recycles the window so the target line exists, then
        /// places focus. Negative x selects the modules list. Past the end with a sort bar allowed
        /// selects the sort bar. Otherwise the line selects the button and the returned column is
        /// kept.
        /// </summary>
        private void GoToPosition(int posX, int posY)
        {
            if (!ScrollMenuParent.CurrentOrdering.Any())
            {
                return;
            }

            // SeekLine must run before CheckLines, because the window range is read from the
            // scroll position it sets.
            _currentPosition.y = SeekLine(posY);
            CheckLines();
            ButtonLineComponent currentLine = ButtonLines.FirstOrDefault(k => k.LineIndex == _currentPosition.y);
            if (currentLine == null)
            {
                return;
            }

            if (posX < 0)
            {
                ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>().Select();
                _currentPosition.x = -1;
                return;
            }

            // x is stored as the button count, so later checks treat focus as being on the sort
            // bar.
            if (posX > currentLine.GetButtonCount - 1 && ScrollMenuParent.IsSortBarAllowed())
            {
                ScrollMenuParent.SortBarComponent.ScrollSortBar.EntranceListTrigger.GetComponent<Selectable>()
                    .Select();
                _currentPosition.x = currentLine.GetButtonCount;
                return;
            }

            _currentPosition.x = currentLine.SelectButton(posX);
            NavigationController.Instance.MustForceSelectionChanged = true;
            ScrollMenuParent.UpdateSortBar();
        }

        /// <summary>
        /// Same steps as GoToPosition, but for a grid column it only records posX unclamped.
        /// Nothing is selected and the sort bar is not updated.
        /// </summary>
        public void GoToPositionWithoutSelection(int posX, int posY)
        {
            if (!ScrollMenuParent.CurrentOrdering.Any())
            {
                return;
            }

            _currentPosition.y = SeekLine(posY);
            CheckLines();
            ButtonLineComponent currentLine = ButtonLines.FirstOrDefault(k => k.LineIndex == _currentPosition.y);
            if (currentLine == null)
            {
                return;
            }

            if (posX < 0)
            {
                ModulesComponent.Instance.ScrollModules.EntranceListTrigger.GetComponent<Selectable>().Select();
                _currentPosition.x = -1;
                return;
            }

            if (posX > currentLine.GetButtonCount - 1 && ScrollMenuParent.IsSortBarAllowed())
            {
                ScrollMenuParent.SortBarComponent.ScrollSortBar.EntranceListTrigger.GetComponent<Selectable>()
                    .Select();
                _currentPosition.x = currentLine.GetButtonCount;
                return;
            }

            _currentPosition.x = posX;
        }


        /// <summary>
        /// Works out which line indices the window needs and moves out-of-window lines onto them.
        /// It then restarts the delayed texture check.
        /// </summary>
        private void CheckLines()
        {
            if (ButtonLines == null || ButtonLines.Count() == 0)
            {
                return;
            }

            ComputeLinesRange(out int min, out int max);
            // Indices in the window that no held line carries yet.
            List<int> indexToSet = GetLineIndexToPrepare(min);
            int i = 0;
            foreach (ButtonLineComponent line in ButtonLines.Where(k => k.LineIndex >= max || k.LineIndex < min))
            {
                if (i >= indexToSet.Count()) break;
                if (indexToSet[i] <= max)
                {
                    line.SetIndex(indexToSet[i]);
                }

                i++;
            }

            // Stopping the old check before starting a new one means a burst of scrolls queues
            // posters only once.
            if (_checkMissingTextureCoroutine != null)
                _checkMissingTextureCoroutine.Stop();
            StartCoroutine(CheckMissingTexture());
        }

        /// <summary>
        /// Finds the line at the focus point of the current scroll, then sets a window of
        /// LinePerStage lines before it and after it, with max capped at LineNumber.
        /// </summary>
        private void ComputeLinesRange(out int min, out int max)
        {
            // The focus point runs from half the scroll rect height, capped at 540, down to half a
            // height above the content bottom. Example: 1080 high, content 2320 gives a range of
            // 540 to 1780.
            float topLimit = Mathf.Min(540, _scrollRectRectTransform.sizeDelta.y / 2);
            float bottomLimit = Mathf.Max(ScrollRect.content.sizeDelta.y - _scrollRectRectTransform.sizeDelta.y / 2,
                topLimit);
            float currentLine = Mathf.Lerp(topLimit, bottomLimit, 1 - ScrollRect.verticalNormalizedPosition);
            float line =
                (currentLine - _scrollLayout.TopMargin) /
                (_scrollLayout.ButtonSizeInPixel.y + _scrollLayout.ButtonSpacingInPixel.y);
            // At normalized 0.5 the focus is at 1160, and (1160-50)/320 ≈ 3.47. With 3 lines per
            // stage, min = round(0.47) = 0 and max = min(7, 6) = 6.
            min = Mathf.Max(0, Mathf.RoundToInt(line - _scrollLayout.LinePerStage));
            max = Mathf.Min(_scrollLayout.LineNumber, min + _scrollLayout.LinePerStage * 2);
        }

        /// <summary>
        /// Always a range of two stages' worth of indices from min, minus those already held, so it
        /// can run past the last real line.
        /// </summary>
        private List<int> GetLineIndexToPrepare(int min)
        {
            return Enumerable.Range(min, _scrollLayout.LinePerStage * 2)
                .Except(ButtonLines.Select(k => k.LineIndex)).ToList();
        }

        /// <summary>
        /// Wraps the delayed check in a StoppableCoroutine and stores it, so the next CheckLines
        /// can cancel it.
        /// </summary>
        private IEnumerator CheckMissingTexture()
        {
            _checkMissingTextureCoroutine = new StoppableCoroutine(this, CheckMissingTextureCoroutine());
            yield return _checkMissingTextureCoroutine.WaitFor();
        }

        /// <summary>
        /// After the delay the previous download queue is discarded. Loads are then queued line by
        /// line from the top for model buttons that have an item but no texture yet.
        /// </summary>
        private IEnumerator CheckMissingTextureCoroutine()
        {
            yield return new WaitForSeconds(_timeToWait);
            ScrollMenuParent.CurrentDownloadsAsked.Clear();
            foreach (ButtonLineComponent line in ButtonLines.OrderBy(k => k.LineIndex))
            {
                foreach (ModelButtonComponent currentButton in line.ModelButtons)
                {
                    if (currentButton.Button != null && !currentButton.IsTextureAlreadySet)
                        ScrollMenuParent.CurrentDownloadsAsked.Enqueue(
                            line.LoadPoster(currentButton, currentButton.Button.Id, line.LineIndex));
                }
            }
        }

        /// <summary>
        /// Clamps to a real line and returns it. It scrolls only when the content is taller than
        /// the scroll rect, otherwise it pins the view to the top.
        /// </summary>
        private int SeekLine(int index)
        {
            index = Mathf.Clamp(index, 0, _scrollLayout.LineNumber - 1);
            if (Mathf.Max(0, ScrollRect.content.sizeDelta.y - _scrollRectRectTransform.sizeDelta.y) == 0)
            {
                ScrollRect.verticalNormalizedPosition = 1.0f;
                return index;
            }

            // Pixel offset of the line's top edge from the content top.
            float currentPos = SpaceUsedByElementsWithSpacing(index) + _scrollLayout.TopMargin;
            AdjustButtonPositionInViewport(currentPos, index);
            return index;
        }

        private float SpaceUsedByElementsWithSpacing(int index)
        {
            return index * (_scrollLayout.ButtonSizeInPixel.y + _scrollLayout.ButtonSpacingInPixel.y);
        }

        /// <summary>
        /// Scrolls only if the line is not fully within the visible band. A line at or above the
        /// band is brought to the top with its top margin. A line whose top plus bottom margin
        /// reaches the band's bottom is brought to the bottom edge.
        /// </summary>
        private void AdjustButtonPositionInViewport(float currentPos, int index)
        {
            float topLimit = _viewportRectTransform.sizeDelta.y / 2;
            float bottomLimit = Math.Max(ScrollRect.content.sizeDelta.y - (_viewportRectTransform.sizeDelta.y / 2),
                _viewportRectTransform.sizeDelta.y / 2);
            float currentFocusPosition = Mathf.Lerp(topLimit, bottomLimit, 1 - ScrollRect.verticalNormalizedPosition);
            // Half the viewport height, so the focus point plus or minus this value gives the
            // visible top and bottom edges.
            float lineSizeInViewport = _viewportRectTransform.sizeDelta.y / 2;
            float posInContent = SpaceUsedByElementsWithSpacing(index) + _scrollLayout.TopMargin;
            if (currentFocusPosition - lineSizeInViewport > posInContent ||
                Mathf.Approximately(currentFocusPosition - lineSizeInViewport, posInContent))
            {
                currentPos -= _scrollLayout.TopMargin;
                LastScrollMovementDateTime = DateTime.Now;
            }
            else if (currentFocusPosition + lineSizeInViewport < posInContent + _scrollLayout.BottomMargin ||
                     Mathf.Approximately(currentFocusPosition + lineSizeInViewport,
                         posInContent + _scrollLayout.BottomMargin))
            {
                currentPos -= _viewportRectTransform.sizeDelta.y - _scrollLayout.ButtonSizeInPixel.y -
                              _scrollLayout.BottomMargin;
                LastScrollMovementDateTime = DateTime.Now;
            }
            else return;

            MoveScrollRect(currentPos);
        }

        /// <summary>
        /// Converts a pixel offset from the content top into a normalized position. For example,
        /// 920 / 1240 ≈ 0.742 gives 0.258.
        /// </summary>
        private void MoveScrollRect(float position)
        {
            ScrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp(position / _totalLength, 0, 1f);
        }

        /// <summary>
        /// Searches only lines currently held, and compares with ==. The first match sets the
        /// cursor without scrolling or selecting; with no match nothing changes.
        /// </summary>
        public void SelectFromButton(Button button)
        {
            for (int i = 0; i < ButtonLines.Count; i++)
            {
                for (int j = 0; j < ButtonLines[i].GetButtonModels.Length; j++)
                {
                    if (button == ButtonLines[i].GetButtonModels[j])
                    {
                        _currentPosition = new Vector2Int(j, ButtonLines[i].LineIndex);
                        ScrollMenuParent.UpdateSortBar();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Null when no pooled line currently carries that index.
        /// </summary>
        public ButtonLineComponent GetButtonLineAtIndex(int index)
        {
            return ButtonLines.FirstOrDefault(k => k.LineIndex == index);
        }
    }
}
