/*
 * Authentication step that schedules the trial tip through StartTrialTipWithDelay(3), but only
 * when the current user is in trial mode and no folders are configured. It always reports no
 * connection error. DoResumingWork only clears the error, so the tip comes just on a fresh run.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class TrialModeTipsAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            DisplayTip();
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("");
        }   

        private void DisplayTip()
        {
            if(RvolutionBusiness.Instance.IsCurrentUserInTrialMode && !RvolutionBusiness.Instance.Settings.Folders.Any())
                RvolutionController.Instance.StartTrialTipWithDelay(3);
        }
    }
}
