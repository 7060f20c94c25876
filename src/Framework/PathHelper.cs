using System.IO;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Splits media paths whatever separator they use. Paths stored by the server are in
    /// network form ("\\host\share\dir\file.mkv") while local paths use '/', and System.IO.Path
    /// only knows the separators of the platform it runs on.
    /// </summary>
    public static class PathHelper
    {
        private static readonly char[] Separators = { '/', '\\' };

        /// <summary>
        /// The part after the last '/' or '\'; "\\nas\films\Alien.mkv" gives "Alien.mkv".
        /// </summary>
        public static string GetFileName(string path)
        {
            if (path == null)
            {
                return null;
            }
            return path.Substring(path.LastIndexOfAny(Separators) + 1);
        }

        /// <summary>
        /// The file name without its last extension; "\\nas\films\Alien.1979.mkv" gives
        /// "Alien.1979". A name that starts with its only dot keeps it.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            var fileName = GetFileName(path);
            if (fileName == null)
            {
                return null;
            }
            var dot = fileName.LastIndexOf('.');
            return dot > 0 ? fileName.Substring(0, dot) : fileName;
        }

        /// <summary>
        /// True when the folder carries the hidden attribute (on macOS and Linux .NET also gives
        /// it to names starting with a dot). A folder that cannot be read counts as not hidden.
        /// </summary>
        public static bool IsDirectoryHidden(string path)
        {
            var directory = new DirectoryInfo(path);
            return directory.Exists && (directory.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
        }
    }
}
