// Stands in for SFB (UnityStandaloneFileBrowser), the native file dialog plug-in, which no
// registry serves. There is no desktop to show a dialog on: the panel closes with no file chosen.
namespace SFB
{
    public struct ExtensionFilter
    {
        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
        }
    }

    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            return new string[0];
        }
    }
}
