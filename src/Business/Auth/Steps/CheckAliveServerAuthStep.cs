/*
 * Auth step that points the configuration at the cloud server and checks that it answers. DoWork
 * overwrites Ip and Port with the cloud values, saves the configuration, then waits on
 * VelmeLin.IsAlive, whose callback stores the result in the context; a null result gives
 * UnreachableServer and anything else gives None. When resuming, the address comes from the
 * previous server instead, and nothing is saved or checked.
 */
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common;
using System.Collections;
using System;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckAliveServerAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            // CurrentConnectError is not set on this path, so it keeps whatever an earlier step
            // left.
            context.Configuration.Ip = context.ResumingAuthStepData.PreviousServer;
            context.Configuration.Port = RvolutionBusiness.CloudServerPort;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            UpdateConfiguration(context);
            yield return GetIsAliveInfo(context);
            // IsAliveInformation is not cleared before the call, so the test relies on the
            // callback having stored a result.
            if (context.IsAliveInformation == null)
            {
                context.CurrentConnectError = ConnectErrorEnum.UnreachableServer;
                yield break;
            }
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        private void UpdateConfiguration(AuthSequenceContext context)
        {
            context.Configuration.Ip = RvolutionBusiness.CloudServerUrl;
            context.Configuration.Port = RvolutionBusiness.CloudServerPort;
            RvolutionBusiness.Instance.SaveConfiguration();
        }


        private IEnumerator GetIsAliveInfo(AuthSequenceContext context)
        {
            yield return VelmeLin.IsAlive(context.Configuration.Ip, context.Configuration.Port, delegate (IsAliveResult result) { context.IsAliveInformation = result; });
        }

        public string GetMessage(AuthSequenceContext context)
        {
            // The cloud message takes no arguments; the server message is filled with the address
            // and port.
            return RvolutionBusiness.Instance.IsRvolutionCloud
                ? string.Format(Components.LocalizationComponent.TranslateText("AuthView.ConnectToCloud"), Array.Empty<object>())
                : string.Format(Components.LocalizationComponent.TranslateText("AuthView.ConnectToServer"), context.Configuration.Ip, context.Configuration.Port);
        }
    }
}
