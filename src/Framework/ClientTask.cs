using System;
using System.Collections;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// A job the client runs itself (scan, update, poster preload), listed in the task list while
    /// it runs. It is added as a component and run with Run; the component removes itself at the
    /// end.
    /// </summary>
    public abstract class ClientTask : MonoBehaviour
    {
        /// <summary>
        /// The task's row in the task list; the task updates its text and progress while it runs.
        /// </summary>
        public TaskItemModel TaskItemModel { get; private set; }

        protected abstract TaskItemModel InitTaskItemModel();

        /// <summary>
        /// The task's work, as a coroutine.
        /// </summary>
        protected abstract IEnumerator ProtectedRun();

        /// <summary>
        /// Runs the work while registered with ClientTasksController. A cancel takes effect at the
        /// work's next yield: the work is stopped there and its finally blocks run.
        /// </summary>
        public IEnumerator Run()
        {
            if (TaskItemModel == null)
            {
                TaskItemModel = InitTaskItemModel();
            }
            ClientTasksController.Instance.Add(this);

            var work = ProtectedRun();
            try
            {
                while (!TaskItemModel.Canceled && work.MoveNext())
                {
                    yield return work.Current;
                }
            }
            finally
            {
                (work as IDisposable)?.Dispose();
                ClientTasksController.Instance.Remove(this);
                Destroy(this);
            }
        }

        /// <summary>
        /// Asks the task to stop; the task list shows it as stopping until it has.
        /// </summary>
        public void Cancel()
        {
            if (TaskItemModel != null)
            {
                TaskItemModel.Canceled = true;
            }
            ClientTasksController.Instance.NeedRefresh = true;
        }
    }
}
