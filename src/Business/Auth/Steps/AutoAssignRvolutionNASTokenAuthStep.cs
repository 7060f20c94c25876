/*
 * Auth step that starts NAS registration for the configured folders without waiting for it: DoWork
 * launches TryToRegisterRvolutionNas on the controller's coroutine runner and reports no error at
 * once, so the sequence moves on while registration runs. Resuming registers nothing.
 */
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using System.Collections;
using System.Linq;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class AutoAssignRvolutionNASTokenAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Started on RvolutionController rather than yielded, so its outcome never reaches
            // CurrentConnectError.
            RvolutionController.Instance.StartCoroutine(TryToRegisterRvolutionNas());
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {            
            return Components.LocalizationComponent.TranslateText("Messages.PleaseWait");
        }

        public IEnumerator TryToRegisterRvolutionNas()
        {
            yield return NasHelper.TryToRegisterRvolutionNas(RvolutionBusiness.Instance.Settings.Folders.ToList());
        }
    }
}
