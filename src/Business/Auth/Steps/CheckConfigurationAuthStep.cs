/*
 * Auth step that checks the business configuration is complete and, for a cloud runtime, works out
 * the cloud server attribution. DoWork sets Failed or None from IsConfigurationCompleted, then for
 * RvolutionCloud runs the attribution helper whichever result that was. When resuming a cloud
 * session it instead restores the previous server URL and reports no error.
 */
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Collections;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckConfigurationAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            // Set previous server in business configuration
            if (context.Configuration.ServerRuntimeType == global::Rvolution.Api.Common.UdpMessage.ServerRuntimeType.RvolutionCloud)
            {
                RvolutionBusiness.Instance.SetServerUrl(context.ResumingAuthStepData.PreviousServer);
            }

            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (!RvolutionBusiness.Instance.IsConfigurationCompleted())
            {
                context.CurrentConnectError = ConnectErrorEnum.Failed;
            }
            else
            {
                context.CurrentConnectError = ConnectErrorEnum.None;
            }

            // Runs even after the completeness check above has set Failed.
            if (context.Configuration.ServerRuntimeType == global::Rvolution.Api.Common.UdpMessage.ServerRuntimeType.RvolutionCloud)
            {
                ClientCloudServerAttributionHelper attribHelper = new ClientCloudServerAttributionHelper();
                yield return attribHelper.ComputeCloudServerAttribution();
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return Components.LocalizationComponent.TranslateText("AuthView.CheckConfig");
        }
    }
}
