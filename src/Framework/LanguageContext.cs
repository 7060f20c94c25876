using System.Globalization;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// The interface language in use; LanguageLoader.SetCultureInfo sets it.
    /// </summary>
    public class LanguageContext
    {
        private static readonly LanguageContext _instance = new LanguageContext();

        public static LanguageContext Instance
        {
            get { return _instance; }
        }

        public CultureInfo Culture { get; set; } = CultureInfo.GetCultureInfo("en-US");
    }
}
