/*
 * Shows a periodically refreshed task list built from ClientTasksController and, when a collection
 * is set, from the server through VelmeLin. Update accumulates time and starts CheckCoroutine
 * every three seconds, or on the next frame when a refresh is requested, while _isRefreshing
 * prevents overlapping runs. Each run merges the tasks and lets CheckDestroyModal decide whether
 * to close the view. It then reuses or instantiates TaskComponent rows and links their buttons for
 * directional navigation. An empty list shows a disclaimer, and if the previous run had tasks the
 * object is killed two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.TaskList
{
    public class TaskNotificatorComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _taskPrefab;
        [SerializeField]
        private GameObject _container;
        [SerializeField]
        private GameObject _emptyDisclaimer;
        [SerializeField]
        private RectTransform _viewport;

        private ViewComponent _viewComponent;

        /// <summary>
        /// Optional predicate run on each refresh with the merged task list. Returning true sets
        /// TaskFinished and kills the view, and IsRequiredTaskOver matches its signature.
        /// </summary>
        public Func<List<TaskItemModel>, bool> CheckDestroyModal;

        public bool TaskFinished = false;

        /// <summary>
        /// Task count from the last non-empty refresh. It decides whether an empty list should
        /// close the popup.
        /// </summary>
        private int _previousTaskCount;
        /// <summary>
        /// Pooled rows, reused by index across refreshes and hidden rather than destroyed when not
        /// needed.
        /// </summary>
        private readonly List<TaskComponent> _taskList = new List<TaskComponent>();
        /// <summary>
        /// Update starts a refresh once this many seconds have accumulated.
        /// </summary>
        private float _taskListRefreshInterval = 3f; //seconds
        /// <summary>
        /// Server collection queried for tasks. If empty at Start it takes RvolutionBusiness's
        /// collection, and if still empty, server tasks are skipped.
        /// </summary>
        public string Collection;
        /// <summary>
        /// Set for the whole of CheckCoroutine so that only one refresh runs at a time.
        /// </summary>
        private bool _isRefreshing;

        /// <summary>
        /// Must be set before Start. When true, the view's cancel and directional events are
        /// replaced at Start.
        /// </summary>
        public bool IsModal;

        private float _timeElapsedSinceLastRefresh = 0;

        /// <summary>
        /// Most recently started instance. OnDestroy clears it only if it still refers to this
        /// object.
        /// </summary>
        public static TaskNotificatorComponent Instance { get; private set; }

        private void Start()
        {
            Instance = this;

            if (string.IsNullOrEmpty(Collection))
            {
                Collection = RvolutionBusiness.Instance.Collection;
            }
            _emptyDisclaimer.SetActive(false);
            // The first refresh starts immediately, without waiting for the Update timer.
            StartCoroutine(CheckCoroutine());

            _viewComponent = this.gameObject.GetComponent<ViewComponent>();
            if (IsModal)
            {
                // New UnityEvent objects replace whatever listeners the ViewComponent had, and
                // DestroyOnCancel false keeps a cancel from destroying the view.
                _viewComponent.DestroyOnCancel = false;
                _viewComponent.OnUp = new UnityEvent();
                _viewComponent.OnDown = new UnityEvent();
                _viewComponent.OnRight = new UnityEvent();
                _viewComponent.OnSubmit = new UnityEvent();
                _viewComponent.OnLeft = new UnityEvent();
            }
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }


        private IEnumerator CheckCoroutine()
        {
            // Returns at once when another refresh is still running.
            if (_isRefreshing)
            {
                yield break;
            }
            _isRefreshing = true;
            // The finally block clears the flag whether the run ends normally or through an
            // exception.
            try
            {
                var allTasks = new List<TaskItemModel>();
                // Client tasks come first, and server tasks are appended after them.
                allTasks.AddRange(ClientTasksController.Instance.GetAllClientTask());

                yield return GetServerTask(allTasks);

                // Kill uses Destroy, which Unity defers, so the rest of this run still executes.
                if (CheckDestroyModal != null && CheckDestroyModal(allTasks))
                {
                    TaskFinished = true;
                    Kill();
                }
                else
                {
                    TaskFinished = false;
                }

                Button previousButton = null;
                if (allTasks.Any())
                {
                    DisplayTasks(allTasks, previousButton);
                    _previousTaskCount = allTasks.Count;
                }
                else
                {
                    for (int j = 0; j < _taskList.Count; j++)
                    {
                        _taskList[j].gameObject.SetActive(false);
                    }
                    _emptyDisclaimer.SetActive(true);
                    // Only a change from a non-empty list to an empty one schedules closing. A
                    // view opened with no tasks stays open and shows the disclaimer.
                    if (_previousTaskCount != 0)
                    {
                        yield return WaitToClosePopup(allTasks);
                    }
                }

                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null && !UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.activeInHierarchy && previousButton != null)
                {
                    Assets.Scripts.Controllers.NavigationController.Instance.SetCurentlyActive(_viewComponent, previousButton.gameObject);
                }
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        /// <summary>
        /// Waits two seconds, then kills the view if the given list is empty and a previous count
        /// was recorded. The count is reset so this happens once.
        /// </summary>
        private IEnumerator WaitToClosePopup(List<TaskItemModel> allTasks)
        {
            yield return new WaitForSeconds(2);

            if (allTasks.Count == 0 && _previousTaskCount != 0)
            {
                _previousTaskCount = 0;
                Kill();
            }
        }

        /// <summary>
        /// Binds each task to a row by index, creating rows as needed, then hides rows beyond the
        /// task count.
        /// </summary>
        private void DisplayTasks(List<TaskItemModel> allTasks, Button previousButton)
        {
            _emptyDisclaimer.SetActive(false);

            int index = 0;

            for (; index < allTasks.Count; index++)
            {
                TaskComponent currentTaskComponent;
                if (index < _taskList.Count())
                {
                    currentTaskComponent = _taskList[index].GetComponent<TaskComponent>();
                    currentTaskComponent.gameObject.SetActive(true);
                }
                else
                {
                    currentTaskComponent = GUIHelper.Instanciate(_taskPrefab, _container).GetComponent<TaskComponent>();
                    // New rows get the viewport as their GridElement parent.
                    currentTaskComponent.GetComponent<GridElement>().Parent = _viewport;
                    _taskList.Add(currentTaskComponent);
                }

                currentTaskComponent.itemModel = allTasks[index];
                currentTaskComponent.Refresh();

                // Only tasks whose UI element is a button take part in navigation, and each such
                // button is linked to the previous one.
                if (currentTaskComponent.itemModel.UiElement != null && currentTaskComponent.itemModel.UiElement.Type == UiElementTypes.Button)
                {
                    if (currentTaskComponent.TaskButton == null)
                    {
                        return;
                    }

                    var dynamicButton = currentTaskComponent.TaskButton.GetComponent<DynamicNavigation>();
                    // Links go both ways: previous down/right to this button, and this up/left to
                    // previous. Each is added only if absent, so reused rows don't collect
                    // duplicates across refreshes.
                    if (previousButton != null)
                    {
                        var dynamicPreviousButton = previousButton.GetComponent<DynamicNavigation>();
                        if (!dynamicPreviousButton.OnDown.Contains(currentTaskComponent.TaskButton))
                        {
                            dynamicPreviousButton.OnDown.Add(currentTaskComponent.TaskButton);
                        }
                        if (!dynamicPreviousButton.OnRight.Contains(currentTaskComponent.TaskButton))
                        {
                            dynamicPreviousButton.OnRight.Add(currentTaskComponent.TaskButton);
                        }
                        if (!dynamicButton.OnTop.Contains(previousButton))
                        {
                            dynamicButton.OnTop.Add(previousButton);
                        }
                        if (!dynamicButton.OnLeft.Contains(previousButton))
                        {
                            dynamicButton.OnLeft.Add(previousButton);
                        }
                    }

                    // Selection moves to each button in turn, so the last button task in the list
                    // ends up selected.
                    NavigationController.Instance.SetCurentlyActive(_viewComponent, currentTaskComponent.TaskButton.gameObject);
                    previousButton = currentTaskComponent.TaskButton;
                }
            }
            for (int j = index; j < _taskList.Count; j++)
            {
                _taskList[j].gameObject.SetActive(false);
            }
        }

        private IEnumerator GetServerTask(List<TaskItemModel> allTasks)
        {
            // Without a collection no server request is made, and only client tasks are shown.
            if (string.IsNullOrEmpty(Collection))
            {
                yield break;
            }

            TaskListResult taskListResult = null;
            // taskListResult stays null if the callback never assigns it, and then no server tasks
            // are added.
            yield return VelmeLin.GetTaskList(Collection, result => taskListResult = result);


            if (taskListResult != null)
            {
                if (taskListResult.TaskArrays != null)
                {
                    foreach (var task in taskListResult.TaskArrays)
                    {
                        var taskItemModel = new TaskItemModel()
                        {
                            Id = task.Id,
                            Info = task.Info,
                            ValueActuel = task.ValueActuel,
                            ValueMax = task.ValueMax,
                            Canceled = task.Canceled
                        };
                        // A server task with Id "SCAS" gets a localized cancel button that starts
                        // CancelScasTask on RvolutionController's coroutine runner.
                        if (task.Id == "SCAS")
                        {
                            taskItemModel.UiElement = new UiElement()
                            {
                                Type = UiElementTypes.Button,
                                Caption = "Button.Cancel".UseLocalization(),
                                OnClickAction = () =>
                                {
                                    RvolutionController.Instance.StartCoroutine(
                                        RvolutionController.Instance.CancelScasTask());
                                }
                            };
                        }
                        allTasks.Add(taskItemModel);
                    }
                }
              
            }
        }

        public void Update()
        {
            _timeElapsedSinceLastRefresh += Time.deltaTime;
            // Consumes the controller's request and fills the timer so a refresh starts in this
            // same frame.
            if (ClientTasksController.Instance.NeedRefresh)
            {
                ClientTasksController.Instance.NeedRefresh = false;
                _timeElapsedSinceLastRefresh = _taskListRefreshInterval;
            }
            // The timer resets only when a refresh actually starts. While one is running, time
            // keeps accumulating, so the next run begins on the first frame after it ends.
            if (_timeElapsedSinceLastRefresh >= _taskListRefreshInterval && !_isRefreshing)
            {
                _timeElapsedSinceLastRefresh = 0;
                StartCoroutine(CheckCoroutine());
            }
        }

        /// <summary>
        /// Fills the timer so the next Update starts a refresh, unless one is already running.
        /// </summary>
        public void AskToRefresh()
        {
            _timeElapsedSinceLastRefresh = _taskListRefreshInterval;
        }

        public static bool IsRequiredTaskOver(List<TaskItemModel> taskListResult)
        {
            // Returns true when no task has Id "MigrationBase" or "MigrationCloud" or an Id
            // starting with "BatchOperation". For example, a list holding only "SCAS" returns
            // true, and an empty list does too.
            return taskListResult.Where(a => a.Id == "MigrationBase" || a.Id == "MigrationCloud" || a.Id.StartsWith("BatchOperation")).FirstOrDefault() == null;
        }

        public bool IsClosed()
        {
            // Relies on Unity's overloaded equality, which reports a destroyed component as equal
            // to null.
            return this == null;
        }

        /// <summary>
        /// Optional event raised by Kill before the object is destroyed. Close destroys the object
        /// without raising it.
        /// </summary>
        public UnityEvent OnKill { get; set; }
        
        public void Kill()
        {
            if (OnKill != null)
            {
                OnKill.Invoke();
            }
            Destroy(this.gameObject);
        }

        public void Close()
        {
            Destroy(this.gameObject);
        }
    }
}
