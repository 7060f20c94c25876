/*
 * Starts batch edits of groups and categories once two gates pass. First, a server task-list check
 * refuses to start while a batch task is running. Then, for category and general operations, a
 * popup asks which media type to act on. Each entry point starts a coroutine that, once the gates
 * pass, gets the multiple-selection menu from MenuManagerComponent and shows it through
 * DoShowMediaCoroutine on RootController. Gate results come back through callbacks that set locals
 * the caller reads after it resumes.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.Popups;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Helpers
{
    public class MultipleSelectionHelper
    {
        public IEnumerator IsBatchOperationAlreadyRunning(Action<bool> alreadyRunning)
        {
            TaskListResult taskListResult = null;

            // The nested enumerator finishes before the checks below run, so taskListResult is set
            // by then if the callback fired.
            yield return VelmeLin.GetTaskList((result) =>
            {
                taskListResult = result;
            });

            // A missing result or a non-success code also counts as running, so a failed lookup
            // blocks the operation just like a task whose Id starts with BatchOperation.
            if (null == taskListResult ||
                !(ErrorCode.Success).Equals(taskListResult.ErrorCode) ||
                taskListResult.TaskArrays.Any(info => info.Id.StartsWith("BatchOperation")))
            {
                // The callback gets true before the notification is shown; the caller then stops.
                alreadyRunning?.Invoke(true);
                NotificatorComponent.Instance.Show(@"Messages.AnotherBatchOperationRunning", NotificationType.Information);
                yield break;
            }

            // Only a successful list with no batch task lets the caller go on.
            alreadyRunning?.Invoke(false);
        }

        public void AddToGroup(Guid sourceId)
        {
            RootController.Instance.StartCoroutine(AddToGroupCoroutine(sourceId));
        }

        private IEnumerator AddToGroupCoroutine(Guid sourceId)
        {
            // Set by the callback during the yield below; it stays false only if the check passed.
            var alreadyRunning = false;

            yield return IsBatchOperationAlreadyRunning(k => alreadyRunning = k);

            if (alreadyRunning)
                yield break;

            // Group operations skip the media-type popup and always use Movie.
            var loadMenuEnumerator = MenuManagerComponent.Instance.LoadMenuForMultipleSelection(sourceId, MenuTypeMultipleSelection.Add,ItemType.Movie);
            RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(loadMenuEnumerator));
        }

        public void RemoveFromGroup(Guid sourceId)
        {
            RootController.Instance.StartCoroutine(RemoveFromGroupCoroutine(sourceId));
        }

        private IEnumerator RemoveFromGroupCoroutine(Guid sourceId)
        {
            var alreadyRunning = false;

            yield return IsBatchOperationAlreadyRunning(k => alreadyRunning = k);

            if (alreadyRunning)
                yield break;

            var loadMenuEnumerator = MenuManagerComponent.Instance.LoadMenuForMultipleSelection(sourceId, MenuTypeMultipleSelection.Remove, ItemType.Movie);
            RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(loadMenuEnumerator));
        }

        public void AddToCategory(Button source)
        {
            // The category coroutines run on RvolutionController, while the menu they open runs on
            // RootController.
            RvolutionController.Instance.StartCoroutine(AddToCategoryCoroutine(source));
        }

        private IEnumerator AddToCategoryCoroutine(Button source)
        {
            var alreadyRunning = false;
            var cancel = false;
            yield return IsBatchOperationAlreadyRunning(k => alreadyRunning = k);

            if (alreadyRunning)
                yield break;

            var type = ItemType.Movie;
            // Movie stays the type if the popup closes without a button callback; cancel is set
            // only by the popup's cancel action.
            yield return AskWhichVideoTypeForNextOperation(k => type = k, MenuTypeMultipleSelection.AddCategory, () => cancel = true);
            if(cancel)
                yield break;
            var loadMenuEnumerator = MenuManagerComponent.Instance.LoadMenuForMultipleSelection(source.Id, MenuTypeMultipleSelection.AddCategory, type);
            RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(loadMenuEnumerator));
        }

        public void RemoveFromCategory(Button source)
        {
            RvolutionController.Instance.StartCoroutine(RemoveFromCategoryCoroutine(source));
        }

        private IEnumerator RemoveFromCategoryCoroutine(Button source)
        {
            var alreadyRunning = false;
            var cancel = false;
            yield return IsBatchOperationAlreadyRunning(k => alreadyRunning = k);

            if (alreadyRunning)
                yield break;

            var type = ItemType.Movie;
            yield return AskWhichVideoTypeForNextOperation(k => type = k, MenuTypeMultipleSelection.RemoveCategory, () => cancel = true);
            if (cancel)
                yield break;
            var loadMenuEnumerator = MenuManagerComponent.Instance.LoadMenuForMultipleSelection(source.Id, MenuTypeMultipleSelection.RemoveCategory, type);
            RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(loadMenuEnumerator));
        }

        public IEnumerator AskWhichVideoTypeForNextOperation(Action<ItemType> onAnswer, MenuTypeMultipleSelection context, Action onCancel)
        {
            SimpleFlexibleQuestionPopupComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(@"ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", (result) =>
            {
                popup = result;
            });

            // If the popup cannot be created, neither callback runs, so callers go on with their
            // Movie default.
            if (null == popup)
            {
                yield break;
            }

            // Each button destroys the popup before it reports its type; the TvShow label maps to
            // ItemType.Show.
            var model = new[]
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    DefaultSelected = true,
                    AnswerValue = @"ItemType.Movie",
                    OnSelected = delegate()
                    {
                        popup.DestroyThis();
                        onAnswer?.Invoke(ItemType.Movie);
                    },
                },
                new SimpleFlexibleQuestionButtonModel()
                {
                    DefaultSelected = true,
                    AnswerValue = @"ItemType.TvShow",
                    OnSelected = delegate()
                    {
                        popup.DestroyThis();
                        onAnswer?.Invoke(ItemType.Show);
                    }
                },
                new SimpleFlexibleQuestionButtonModel()
                {
                    DefaultSelected = true,
                    AnswerValue = @"ItemType.Custom",
                    OnSelected = delegate()
                    {
                        popup.DestroyThis();
                        onAnswer?.Invoke(ItemType.Custom);
                    },
                }
            };
            // The last argument is the cancel action: it destroys the popup and calls onCancel,
            // which callers use to stop.
            popup.Init(model, "MultipleSelection.ChooseMediaTypeTitle", "MultipleSelection.ChooseMediaTypeDisclaimer", delegate()
            {
                popup.DestroyThis();
                onCancel?.Invoke();
            });

            // Callers resume only after the popup closes, by an answer or a cancel.
            yield return popup.WaitForClose();
        }



        public void MultipleOperation(MenuTypeMultipleSelection menuTypeMultipleSelection)
        { 
            RvolutionController.Instance.StartCoroutine(MultipleOperationCoroutine(menuTypeMultipleSelection));
        }

        private IEnumerator MultipleOperationCoroutine(MenuTypeMultipleSelection menuTypeMultipleSelection)
        {
            var alreadyRunning = false;
            var cancel = false;
            yield return IsBatchOperationAlreadyRunning(k => alreadyRunning = k);

            if (alreadyRunning)
                yield break;
            var type = ItemType.Movie;
            yield return AskWhichVideoTypeForNextOperation(k => type = k, menuTypeMultipleSelection, () => cancel = true);
            if (cancel)
                yield break;

            // The general operation passes Guid.Empty as the source instead of a group or button
            // Id.
            var loadMenuEnumerator = MenuManagerComponent.Instance.LoadMenuForMultipleSelection(Guid.Empty, menuTypeMultipleSelection, type);
            RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(loadMenuEnumerator));
        }
    }
}
