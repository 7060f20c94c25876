/*
 * Auth-sequence step that clears the context's connect error, waits on VelmeLin.CleanDatabase with
 * a callback that stores its result in a local, and labels itself with the localized
 * clean-database text.
 */
using System.Collections;
using Assets.Scripts.Components;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CleanDatabaseAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            CleanDatabaseResult result = null;
            yield return VelmeLin.CleanDatabase(k => result = k);
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.CleanDatabase");
        }
    }
}
