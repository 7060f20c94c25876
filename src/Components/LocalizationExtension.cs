/*
 * Both extensions pass the key unchanged to LocalizationComponent.TranslateText, so they return
 * the same text.
 */
namespace Assets.Scripts.Components
{
    /// <summary>
    /// Translation keys written as "Section.Key".TranslateText().
    /// </summary>
    public static class LocalizationExtension
    {
        public static string TranslateText(this string code)
        {
            return LocalizationComponent.TranslateText(code);
        }

        /// <summary>
        /// Another name for TranslateText, giving the same result.
        /// </summary>
        public static string UseLocalization(this string code)
        {
            return LocalizationComponent.TranslateText(code);
        }
    }
}
