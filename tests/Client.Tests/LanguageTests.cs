using System.Globalization;
using Assets.Scripts.Framework.Language;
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

        [Fact]
        public void SetCultureInfo_FallsBackToEnglishForACultureWithoutFile()
        {
            LanguageManager.Instance.SetCultureInfo(CultureInfo.GetCultureInfo("ja-JP"));

            Assert.Equal("en-US", LanguageManager.Instance.CurrentCultureInfo.Name);
            Assert.Equal("Collection", LanguageManager.Instance.GetDictionary(CultureInfo.GetCultureInfo("ja-JP")).Translate("CrossBar", "Collection"));
        }
    }
}
