/*
 * Initializes the database for the collection picked on the connect screen, unless that collection
 * is loaded from the server. A successful init marks the collection as Initialized and flags it
 * for a NAS folder check. A null or failed result sets InitDatabaseFailed and leaves the
 * collection unchanged.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Helpers.MacHelpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class InitDatabaseAuthStep : IAuthStep
    {
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Runs on every DoWork, whether or not a database is then initialized.
            OSXSystemCallsHelper.UnmountAll();

            // Stored on the context so that later steps see the same selection. When nothing is
            // selected, init is skipped and the step ends with None.
            context.SelectedManualCollection = AuthSequence.Instance.ConnectComponent.SelectedCollection;
            var collection = context.SelectedManualCollection;

            // For FromServer, we never have to init the database
            if (collection != null && collection.Type != Components.Auth.CollectionInitType.FromServer)
            {
                InitDatabaseResult initDatabaseResult = null;
                yield return VelmeLin.InitDatabase(collection.Alias, (r) =>
                {
                    initDatabaseResult = r;
                });

                // The collection keeps its previous type on failure, so a later attempt runs the
                // init again.
                if (initDatabaseResult == null || initDatabaseResult.ErrorCode != ErrorCode.Success)
                {
                    context.CurrentConnectError = ConnectErrorEnum.InitDatabaseFailed;
                    yield break;
                }

                context.SelectedManualCollection.Type = Components.Auth.CollectionInitType.Initialized;
                context.SelectedManualCollection.NeedToCheckPotentialNasFolders = true;
            }

            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.InitDatabase");
        }
    }
}
