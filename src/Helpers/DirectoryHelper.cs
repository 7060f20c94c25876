/*
 * Static file system helpers that turn failures into false or empty results instead of exceptions.
 * The exceptions are IsEmpty and GetDrives, where errors are not caught. Access checks test
 * existence, or create and delete a scratch folder. Listing methods log the error and return an
 * empty array. Names are cleaned by replacing each character from a lazily built set of invalid
 * path and file name characters with '-'.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class DirectoryHelper
    {
        private static char[] _invalids;

        /// <summary>
        /// Return true if we have the right to read in this folder
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckReadAccess(string path)
        {
            try
            {
                // Read access is judged by existence alone; any exception counts as no access.
                return Directory.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Return true if we have the right to read and write in this folder
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckReadWriteAccess(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    return false;

                // Write access is proven by creating and removing a subfolder with a GUID name,
                // which cannot clash with an existing folder; a failure at either step returns
                // false.
                var folder = Path.Combine(path, Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);
                Directory.Delete(folder);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static string[] GetFiles(string folder, string filter)
        {
            // Kept as the result when the call throws, so callers get an empty array and only the
            // message is logged.
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(folder, filter);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            return files;
        }

        public static string[] GetFiles(string folder, string filter, SearchOption option)
        {
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(folder, filter, option);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            return files;
        }

        public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            string[] directories = new string[0];
            try
            {
                directories = Directory.GetDirectories(path, searchPattern, searchOption);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            return directories;   
        }

        public static string[] GetDrives()
        {
            return Directory.GetLogicalDrives().Select(a =>a).ToArray();
        }

        public static string GetValidPathChars(string path)
        {
            // A null path becomes the placeholder text, which is then cleaned like any other path.
            if (path == null)
                path = "[Empty]";

            char[] s = path.ToCharArray();
            for (int i = 0; i < s.Length; i++)
            {
                // The set includes the file name characters, so '/' is replaced too and "a/b"
                // becomes "a-b" on every platform.
                if (Invalids.Contains(s[i]))
                    s[i] = '-';
            }

            return new string(s);
        }

        private static char[] Invalids
        {
            get
            {
                // Built once on first use and cached in _invalids, merging both invalid character
                // sets without duplicates.
                return _invalids ?? (_invalids = Path.GetInvalidPathChars().Union(Path.GetInvalidFileNameChars()).ToArray());
            }
        }
      
        public static string CleanFilename(string title)
        {
            // Same replacement as GetValidPathChars, but a null title returns null instead of a
            // placeholder.
            return title == null ? null : Invalids.Aggregate(title, (current, c) => current.Replace(c, '-'));
        }

        public static bool AreEquals(string path1, string path2)
        {
            if (path1 == null || path2 == null)
                return false;

            try
            {
                // Only one trailing platform separator is removed, so on Windows "C:\Movies\"
                // equals "c:\movies", while a doubled trailing separator still makes the paths
                // differ.
                if (path1.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                    path1 = path1.Substring(0, path1.Length - 1);

                if (path2.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                    path2 = path2.Substring(0, path2.Length - 1);

                return path1.Equals(path2, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if the directory have or not one or multiple files
        /// </summary>
        /// <param name="directory"></param>
        /// <returns>True if empty</returns>
        public static bool IsEmpty(string directory)
        {
            // Only files directly in the folder count, so a folder holding only subfolders is
            // reported empty; a missing folder makes Directory.GetFiles throw.
            return !Directory.GetFiles(directory).Any();
        }
    }
}
