/*
 * Starts periodic calls to RvolutionController's GetApplicationState method every 3 seconds; Unity
 * finds the method by this string name.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class LaunchApplicationStateWatcherAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            // Resuming delays the first call by 5 seconds, while DoWork calls it immediately.
            RvolutionController.Instance.InvokeRepeating("GetApplicationState", 5f, 3f);
            context.CurrentConnectError = ConnectErrorEnum.None;

            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            RvolutionController.Instance.InvokeRepeating("GetApplicationState", 0f, 3f);
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LaunchBackgroundTasks");
        }
    }
}
