/*
 * Defines a client task with the id FullScan, a translated label and zero progress values. Running
 * it asks the app controller to start a scan.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;

namespace Assets.Scripts.Components.ClientTasks
{
    public class FullScanTask : ClientTask
    {
        protected override TaskItemModel InitTaskItemModel()
        {
            return new TaskItemModel
            {
                Id = "FullScan",
                Info = LocalizationComponent.TranslateText("Task.FullScan"),
                ValueActuel = 0,
                ValueMax = 0
            };
        }

        protected override IEnumerator ProtectedRun()
        {
            // The coroutine ends right after this call returns.
            RvolutionController.Instance.Scan(true, false);
            yield break;
        }
    }
}
