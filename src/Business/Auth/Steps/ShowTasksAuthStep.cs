/*
 * Authentication step that, unless the configuration is offline, asks VelmeLin.GetState for the
 * state and opens the task list when TaskCount is nonzero. Both the normal and the resuming path
 * end with CurrentConnectError set to None.
 */
using System.Collections;
using Assets.Scripts.Business.Auth;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Business;
using Assets.Scripts.Components;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class ShowTasksAuthStep : IAuthStep    
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (!context.Configuration.IsOffline)
            {
                var stateResult = new StateResult();
                // The callback replaces the placeholder result. A null result skips the task list.
                yield return VelmeLin.GetState(result => { stateResult = result; });
                
                if (stateResult != null && stateResult.TaskCount != 0)
                {
                    RvolutionController.Instance.ShowTaskList(null);
                }
            }
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.ShowTasks");
        }   
    }
}
