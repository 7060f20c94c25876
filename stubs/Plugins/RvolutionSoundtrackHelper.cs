// Stands in for the maker's soundtrack helper library, which can't be had here: its one call
// the scripts make, done for real.
using System.IO;

namespace RvolutionSoundtrackHelper
{
    public static class RvolutionSoundtrackHelper
    {
        /// <summary>
        /// Gives the owner, group and others the right to run the file (chmod +x); nothing on Windows.
        /// </summary>
        public static void UnixMakeFileExecutable(string path)
        {
            if (System.OperatingSystem.IsWindows())
                return;

            File.SetUnixFileMode(path, File.GetUnixFileMode(path) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
        }
    }
}
