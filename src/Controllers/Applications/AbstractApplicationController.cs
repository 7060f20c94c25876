/*
 * Gives an application root three services: quitting the player, opening a task-list popup and
 * switching its inspector-assigned UI raycasters on or off together. The popup is built by a
 * coroutine that waits for the prefab helper's callback, then sets the collection and passes the
 * window on.
 */
using Assets.Scripts.Components.TaskList;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Applications
{
    public abstract class AbstractApplicationController : MonoBehaviour
    {
        [Header("Graphic Raycaster")]
        [Tooltip("Les Graphics Raycaster de l'application")]
        [SerializeField]
        private List<GraphicRaycaster> _applicationGraphicRaycasters;

        public void Exit()
        {
            Application.Quit();
        }

        public void ShowTaskList(string collection)
        {
            StartCoroutine(ShowTaskListCoroutine(collection));
        }

        /// <summary>
        /// Yields until the popup helper finishes. The callback stores the window in a local, so
        /// the collection is set only after creation, and onResult receives null if nothing was
        /// created.
        /// </summary>
        public IEnumerator ShowTaskListCoroutine(string collection, Action<TaskNotificatorComponent> onResult = null)
        {
            TaskNotificatorComponent task = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<TaskNotificatorComponent>("ContextualViews/TaskView/OutlinedTasksPopup",
              window =>
              {
                  task = window;
              });

            if (task != null)
            {
                task.Collection = collection;
            }

            if (onResult != null)
            {
                onResult(task);
            }

        }

        /// <summary>
        /// Disabling the raycasters stops these canvases from receiving pointer events. Null
        /// entries in the list are skipped.
        /// </summary>
        public void SetCanvasRaycasterActive(bool enable)
        {
            if (_applicationGraphicRaycasters == null)
            {
                return;
            }

            foreach (GraphicRaycaster graphicRaycaster in _applicationGraphicRaycasters)
            {
                if (graphicRaycaster != null)
                {
                    graphicRaycaster.enabled = enable;
                }
            }
        }
    }
}
