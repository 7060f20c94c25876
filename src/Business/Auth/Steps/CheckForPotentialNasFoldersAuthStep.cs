/*
 * Auth step that looks for NAS folders to add, once per manually selected collection. It runs
 * NasHelper.TryToAddNasFolders only when a collection is selected and its
 * NeedToCheckPotentialNasFolders flag is set. It then clears the flag so later runs skip the
 * search. Every path reports no error.
 */
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckForPotentialNasFoldersAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (context.SelectedManualCollection == null
                || !context.SelectedManualCollection.NeedToCheckPotentialNasFolders)
            {
                context.CurrentConnectError = ConnectErrorEnum.None;
                yield break;
            }
            yield return NasHelper.TryToAddNasFolders();
            
            // Cleared after the search whatever it found, so a search that added nothing is not
            // repeated.
            context.SelectedManualCollection.NeedToCheckPotentialNasFolders = false;
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return Components.LocalizationComponent.TranslateText("AuthView.CheckNasFolders");
        }
    }
}
