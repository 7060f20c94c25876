/*
 * Auth-sequence step that, on the Obnebex runtime, waits on
 * RvolutionCloudClient.SaveDatabaseInCloud with the current auth key and collection. On every path
 * it ends with the connect error set to none. Its message fills the localized database-check text
 * with the last used collection alias.
 */
using System.Collections;
using Assets.Scripts.Components;
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common.UdpMessage;

namespace Assets.Scripts.Business.Auth.Steps
{
    internal class SaveDatabaseInCloudAuthStep : IAuthStep
    {
        /// <summary>
        /// Overwritten at the start of each DoWork run, so it holds the latest context only.
        /// </summary>
        private AuthSequenceContext _context;

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;

            // Only the Obnebex runtime backs up to the cloud. Every other runtime skips the step,
            // with no error.
            if (!(RvolutionBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.Obnebex))
            {
                _context.CurrentConnectError = ConnectErrorEnum.None;
                yield break;
            }

            SaveDatabaseInCloudResult result = null;
            yield return RvolutionCloudClient.SaveDatabaseInCloud(
                RvolutionBusiness.Instance.AuthKey,
                RvolutionBusiness.Instance.Collection,
                k => result = k
                );

            // Set to none once the call returns, whatever result the callback received.
            _context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return string.Format(LocalizationComponent.TranslateText("AuthView.CheckDatabase"),
                RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias);
        }
    }
}
