// Stands in for ArabicSupport (the Arabic text shaping plug-in), which no registry serves.
// Shaping letters into their presentation forms is the renderer's work, and this build has no
// renderer: Fix hands the text back as it is.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            return str;
        }
    }
}
