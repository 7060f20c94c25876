/*
 * Fetches the user's settings from the server, stores them on RvolutionBusiness, and applies their
 * interface language to both the configuration and the active culture. DoWork treats a null result
 * or a non-success code as UnableToGetSettings and then leaves the previously held settings in
 * place. The language is applied only after settings have been stored, and any failure skips it.
 */
using System.Collections;
using System.Globalization;
using Assets.Scripts.Components;
using Assets.Scripts.Framework.Language;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class GetSettingsAuthStep : IAuthStep
    {

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            // Unlike DoWork, resuming does not check the error code. A null result leaves Settings
            // null, which is reported as a settings error.
            yield return VelmeLin.GetSettings(result =>
            {
                // A null result assigns null here and overwrites any settings already held.
                RvolutionBusiness.Instance.Settings = result?.Settings;
            });

            if (RvolutionBusiness.Instance.Settings == null)
            {
                context.CurrentConnectError = ConnectErrorEnum.UnableToGetSettings;
                yield break;
            }

            ApplyInterfaceLanguage(context, RvolutionBusiness.Instance.Settings.InterfaceLanguage);
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            SettingsResult settings = null;

            yield return VelmeLin.GetSettings((result) =>
            {
                settings = result;
            });

            if (settings == null || settings.ErrorCode != ErrorCode.Success)
            {
                context.CurrentConnectError = ConnectErrorEnum.UnableToGetSettings;
                yield break;
            }

            // Settings are replaced only on success.
            RvolutionBusiness.Instance.Settings = settings.Settings;

            ApplyInterfaceLanguage(context, RvolutionBusiness.Instance.Settings.InterfaceLanguage);
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        /// <summary>
        /// LastCultureUsed is written to the configuration but not saved here. A neutral name such
        /// as "fr" gives the specific culture fr-FR, and an unknown name makes
        /// CreateSpecificCulture throw.
        /// </summary>
        private void ApplyInterfaceLanguage(AuthSequenceContext context, string interfaceLanguage)
        {
            context.Configuration.LastCultureUsed = interfaceLanguage;
            LanguageManager.Instance.SetCultureInfo(CultureInfo.CreateSpecificCulture(interfaceLanguage));
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.GetSettings");
        }
    }
}
