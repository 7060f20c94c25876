/*
 * Auth-sequence step that waits on RvolutionController's ShowNewMenuInfo coroutine and labels
 * itself with the localized new-menu-tips text; it leaves the context's connect error as it finds
 * it.
 */
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class NewMenuTipsAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            yield return RvolutionController.Instance.ShowNewMenuInfo();
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.NewMenuTips");
        }
    }
}
