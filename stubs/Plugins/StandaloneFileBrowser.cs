// Stands in for SFB (UnityStandaloneFileBrowser), the native file dialog plug-in, which no
// registry serves. There is no desktop to show a dialog on, so the environment variable
// FILE_DIALOG_FILES stands for the user's choice: a list of paths (separated as in PATH). The
// panel picks those that exist and match its extension filters (the first one unless
// multiselect); none of them, or no variable, closes it with no file chosen.
using System;
using System.IO;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            var chosen = (Environment.GetEnvironmentVariable("FILE_DIALOG_FILES") ?? string.Empty)
                .Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
                .Where(k => File.Exists(k) && Matches(k, extensions))
                .ToArray();
            return multiselect ? chosen : chosen.Take(1).ToArray();
        }

        /// <summary>Any file when the panel has no filter; else one whose extension a filter lists.</summary>
        private static bool Matches(string path, ExtensionFilter[] filters)
        {
            var extension = Path.GetExtension(path).TrimStart('.');
            return filters == null || filters.Length == 0
                || filters.Any(k => k.Extensions != null && k.Extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
