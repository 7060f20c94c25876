/*
 * Runs the update screen as a coroutine. It opens a task list and makes it modal, then wires the
 * list's kill event to OnExit and its view's cancel event to the download cancel. Finally it
 * attaches an UpdateTask carrying LastVersion and waits for that task to finish.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Components.TaskList;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Components.ClientTasks;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Components.NavigationHelpers;
using System;
using UnityEngine.Events;

namespace Assets.Scripts.Controllers.Applications
{
    public class UpdateController : AbstractApplicationController
    {
        /// <summary>
        /// This is handed to the UpdateTask in Start, so it must be set before Start runs.
        /// </summary>
        public VersionInfo LastVersion;

        /// <summary>
        /// Called when the task list of the update is killed.
        /// </summary>
        public Action OnExit { get; set; }

        IEnumerator Start()
        {
            SetCanvasRaycasterActive(NavigationController.Instance.IsMouseEnabled);

            TaskNotificatorComponent taskComponent = null;
            // If the callback never delivers a component, taskComponent stays null and the check
            // below ends the coroutine without showing anything.
            yield return ShowTaskListCoroutine(null, component => {
                taskComponent = component;
            });

            if (taskComponent == null)
            {
                yield break;
            }

            taskComponent.Collection = null;
            taskComponent.IsModal = true;
            // A fresh UnityEvent replaces OnKill, so any listeners added to it before are dropped.
            taskComponent.OnKill = new UnityEngine.Events.UnityEvent();
            taskComponent.OnKill.AddListener(() =>
            {
                if (OnExit != null)
                {
                    OnExit();
                }
            });

            var view = taskComponent.GetComponent<ViewComponent>();
            if (view == null)
            {
                throw new Exception("Unable to get view component");
            }
            // Cancelling from the view stops the download through the shared UpdateHelper, not
            // through the task.
            view.OnCancel.AddListener(UpdateHelper.Instance.CancelDownload);
            view.ForbidScreenSaver = true;

            var task = this.gameObject.AddComponent<UpdateTask>();
            task.TaskNotificatorComponent = taskComponent;
            task.LastVersion = LastVersion;
            
            // The coroutine waits here until the task's own enumerator completes.
            yield return task.Run();

        }
    }
}
