/*
 * Makes a local folder reachable by a UNC path, sharing it through an external console tool when
 * it has none. DoWorkShareFolder is a coroutine that stores the folder in _folder and then, on a
 * worker thread, looks up the UNC with GetUnc. If that is empty and IsSharable agrees, ShareFolder
 * launches the console elevated, and the thread waits one second and looks again. The callback
 * receives the final UNC, or null or empty when none was found. The _folder field carries the
 * folder from DoWorkShareFolder to the private helpers.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;


namespace Assets.Scripts.Framework
{
    public class ShareFolderBusiness
    {
        /// <summary>
        /// Only Success and UnknownFailure are produced in this class; ShareWithConsole returns no
        /// other value.
        /// </summary>
        public enum MethodStatus : uint
        {
            Success = 0,
            AccessDenied = 2,
            UnknownFailure = 8,
            InvalidName = 9,
            InvalidLevel = 10,
            InvalidParameter = 21,
            DuplicateShare = 22,
            RedirectedPath = 23,
            UnknownDevice = 24,
            NetNameNotFound = 25,
        }

        private Folder _folder;

        public IEnumerator DoWorkShareFolder(Folder folder, Action<string> onResult)
        {
            _folder = folder;
            string unc = null;

        ThreadedMethod task = new ThreadedMethod(() =>
            {
                unc = GetUnc(_folder.Path);

                // An existing UNC ends the work without sharing anything.
                if (!string.IsNullOrEmpty(unc))
                    return;               
                if (IsSharable())
                {
                    ShareFolder();
                    // The console process is started but not awaited, so the re-read follows a
                    // fixed pause. If sharing takes longer than that, the callback gets no UNC.
                    System.Threading.Thread.Sleep(1000);
                    unc = GetUnc(_folder.Path);
                }                
            });

            yield return task.WaitThreadOver();
            // Runs when the coroutine resumes after the thread wait, so onResult is called from
            // the coroutine, not from the worker thread.
            onResult(unc);
        }

        bool IsSharable()
        {
            var shareCollection = new ShareCollection();
            var share = shareCollection.PathToShare(_folder.Path);
            // True when no share owns the path, when the owning share's type is not 0, or when a
            // UNC already exists.
            return share == null || share.ShareType != 0x0 || !string.IsNullOrEmpty(shareCollection.PathToUnc(_folder.Path));
        }

        public static string GetUnc(string path)
        {
            string unc = null;
            // A path already in UNC form, such as \\server\movies, is returned unchanged without a
            // lookup.
            if (path.StartsWith(@"\\"))
            {
                unc = path;
            }
            else
            {
                var shareCollection = new ShareCollection();
                var share = shareCollection.PathToShare(path);
                if (share != null)
                {
                    // A matching share of type 0 yields its UNC; any other type leaves the result
                    // null.
                    if (share.ShareType == 0x0)
                    {
                        unc = shareCollection.PathToUnc(path);
                    }
                }
                else
                {
                    unc = shareCollection.PathToUnc(path);
                }
            }
            return unc;
        }

        bool ShareFolder()
        {
            // Text after the last dot is dropped, so a folder C:\Movies\Film.2020 is first shared
            // as Film.
            var name = Path.GetFileNameWithoutExtension(_folder.Path);
            var status = ShareWithConsole(name);

            if (status != MethodStatus.Success)
            {
                // Retry name: folder C:\Films gives Rvolution_Films_ followed by the first five
                // characters of a new GUID, which makes a clash with an existing share name
                // unlikely.
                name = "Rvolution_" + Path.GetFileNameWithoutExtension(_folder.Path) + "_" + System.Guid.NewGuid().ToString().Substring(0, 5);
                status = ShareWithConsole(name);
            }
            return status == MethodStatus.Success;
        }

        MethodStatus ShareWithConsole(string name)
        {
            try
            {
                string executeDir = new Uri(GetType().Assembly.CodeBase).LocalPath;
                if (!ApplicationHelper.IsRunningInEditor)
                {
                    // Three GetDirectoryName calls strip the file name and two more folders from
                    // the assembly path. In the editor the result is then extended with
                    // Assets\Plugins\Windows before Externals is appended.
                    for (int i = 0; i < 3; i++)
                    {
                        executeDir = Path.GetDirectoryName(executeDir);
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        executeDir = Path.GetDirectoryName(executeDir);
                    }
                    executeDir = Path.Combine(executeDir, "Assets");
                    executeDir = Path.Combine(executeDir, "Plugins");
                    executeDir = Path.Combine(executeDir, "Windows");
                }
                executeDir = Path.Combine(executeDir, "Externals");

                // Success here only means the process launched; the console's exit code is never
                // read. The runas verb asks Windows to run the tool elevated.
                Process.Start(new ProcessStartInfo()
                {
                    FileName = Path.Combine(executeDir, "Rvolution.Console.exe"),
                    Arguments = string.Format("Win32Share {0} {1}", QuoteArgument(_folder.Path), QuoteArgument(name)),
                    Verb = "runas"
                });
                return MethodStatus.Success;
            }
            catch (Exception)
            {
                // Any exception from building the path or from Process.Start, such as a missing
                // executable, becomes UnknownFailure, which makes ShareFolder retry once with the
                // generated name.
                return MethodStatus.UnknownFailure;
            }
        }

        static string QuoteArgument(string value)
        {
            if (value == null)
                return "\"\"";
            var escaped = value.Replace("\"", "\\\"");
            // A trailing backslash is doubled so it does not escape the closing quote: C:\Films\
            // is emitted as "C:\Films\\", and a"b as "a\"b".
            if (escaped.EndsWith("\\"))
                escaped += "\\";
            return "\"" + escaped + "\"";
        }
    }
}
