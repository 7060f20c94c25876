using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Framework.Language;
using Assets.Scripts.Helpers.PlayerHelpers;
using Rvolution.Api.Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The interface texts come from Resources/Languages; a culture without a file gets en-US.
    /// </summary>
    public class LanguageTests
    {
        [Fact]
        public void Translate_FindsTheEnglishText()
        {
            LanguageManager.Instance.SetCultureInfo(CultureInfo.GetCultureInfo("en-US"));

            Assert.Equal("Checking the configuration", LanguageManager.Instance.CurrentLanguageDictionnary.Translate("AuthView", "CheckConfig"));
            Assert.Equal("AuthView.NoSuchKey", LanguageManager.Instance.CurrentLanguageDictionnary.Translate("AuthView", "NoSuchKey"));
        }

        /// <summary>
        /// The notices and labels whose key is "Family." + a value: every value the code can give
        /// shows a text, not its key.
        /// </summary>
        [Fact]
        public void KeysBuiltFromAValue_HaveAnEnglishTextForEveryValueTheCodeGives()
        {
            LanguageManager.Instance.SetCultureInfo(CultureInfo.GetCultureInfo("en-US"));
            // Sign-up checks; a play result other than None; the folder types the folders manager
            // offers (every name); a rip's code and its history status (empty for none); the
            // Advanced tab's server and client tasks.
            var keys = Enum.GetNames(typeof(AccountCreationError)).Select(k => "AccountCreationError." + k)
                .Concat(Enum.GetValues<PlayErrorCode>().Where(k => k != PlayErrorCode.None).Select(k => "PlayErrorCode." + k))
                .Concat(Enum.GetNames(typeof(FolderType)).Select(k => "FolderType." + k))
                .Concat(new[] { "Success", "Failed" }.SelectMany(k => new[] { "RipError." + k, "RipError." + k + "Message" }))
                .Concat(new[] { "RipError.Message" })
                .Concat(Enum.GetValues<TaskType>().Select(k => "AdvancedTask." + k))
                .Concat(new[] { "AdvancedTask." + typeof(FullScanTask).Name });

            Assert.All(keys, key => Assert.NotEqual(key, LocalizationComponent.TranslateText(key)));
        }

        [Fact]
        public void SetCultureInfo_FallsBackToEnglishForACultureWithoutFile()
        {
            LanguageManager.Instance.SetCultureInfo(CultureInfo.GetCultureInfo("ja-JP"));

            Assert.Equal("en-US", LanguageManager.Instance.CurrentCultureInfo.Name);
            Assert.Equal("Collection", LanguageManager.Instance.GetDictionary(CultureInfo.GetCultureInfo("ja-JP")).Translate("CrossBar", "Collection"));
        }
    }
}
