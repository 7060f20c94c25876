/*
 * Prepares an offline connection by pointing the configuration at the cached collection and cached
 * auth key, then saving it. Resuming changes nothing.
 */
using System.Collections;
using Assets.Scripts.Components;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class PrepareOfflineConnectionInfoAuthStep : IAuthStep
    {

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            LoadOfflineCollection(context);
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            // Shows the cached collection name, which matches what LoadOfflineCollection selects.
            return string.Format(LocalizationComponent.TranslateText("AuthView.CheckDatabase"), context.Configuration.CacheCollection);
        }

        public void LoadOfflineCollection(AuthSequenceContext context)
        {
            context.Configuration.LastCollectionUsed = context.Configuration.CacheCollection;
            context.Configuration.AuthKey = context.Configuration.CacheAuthKey;
            // Saved at once, so the switch to the cached values persists.
            RvolutionBusiness.Instance.SaveConfiguration();
        }
    }
}
