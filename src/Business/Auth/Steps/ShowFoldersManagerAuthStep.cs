/*
 * When online and the settings list no folders, opens the folders manager and waits for it. The
 * step then always ends with None.
 */
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class ShowFoldersManagerAuthStep : IAuthStep
    {

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Offline, the manager is never shown. Online, it appears only when Folders is empty.
            if (!context.Configuration.IsOffline && RvolutionBusiness.Instance.Settings.Folders.Length < 1)
            {
                yield return RvolutionController.Instance.ShowFoldersManagerCoroutine();
            }
            // Set to None whatever the user did in the manager.
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.ShowFolderSettings");
        }
    }
}
