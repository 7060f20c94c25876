/*
 * Client task that installs an application update. UpdateHelper does the work, receiving the
 * target LastVersion and this task's progress model. TaskNotificatorComponent, UpdateHelper and
 * LastVersion must be set before the task runs.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models;
using JetBrains.Annotations;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.ClientTasks
{
    /// <summary>
    /// Service tâche de mise à jour de l'application.
    /// </summary>
    public class UpdateTask : ClientTask
    {
        public TaskNotificatorComponent TaskNotificatorComponent { [UsedImplicitly] get; set; }
        public UpdateHelper UpdateHelper { get; set; }
        public VersionInfo LastVersion { [UsedImplicitly] get; set; }

        /// <inheritdoc />
        protected override TaskItemModel InitTaskItemModel()
        {
            return new TaskItemModel
            {
                Id = "Update",
                Info = LocalizationComponent.TranslateText("Update.DownloadUpdateInfo"),
                ValueActuel = 0,
                ValueMax = 0
            };
        }

        /// <inheritdoc />
        protected override IEnumerator ProtectedRun()
        {
            // Before the update starts, the notificator may close its modal only when the
            // controller has no tasks left. The task list argument is ignored.
            TaskNotificatorComponent.CheckDestroyModal = taskList => ClientTasksController.Instance.Count == 0;
            // The task lasts as long as the helper's update coroutine, which reports progress
            // through the shared TaskItemModel.
            yield return UpdateHelper.StartUpdate(LastVersion, TaskItemModel);
        }
    }
}
