/*
 * Orders strings so that runs of digits compare by numeric value and letter case is ignored,
 * putting "ep2" before "ep10". The static Sort overloads take a string key from folders
 * (ToString), file results (Uri), buttons (Text) or plain strings, sort with a new comparer and
 * return null for null input.
 */
using Assets.Scripts.Business.Results;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Linq;

namespace Assets.Scripts.Helpers
{
    public class NaturalComparer : System.Collections.Generic.IComparer<string>
    {
        public static FolderInfo[] Sort(FolderInfo[] folders)
        {
            if (folders == null)
                return null;

            return folders.OrderBy(k => k.ToString(), new NaturalComparer()).ToArray();
        }

        public static FileResult[] Sort(FileResult[] files)
        {
            if (files == null)
                return null;

            return files.OrderBy(k => k.Uri, new NaturalComparer()).ToArray();
        }

        public static Button[] Sort(Button[] buttons)
        {
            if (buttons == null)
                return null;

            return buttons.OrderBy(k => k.Text, new NaturalComparer()).ToArray();
        }

        public static string[] Sort(string[] filenames)
        {
            if (filenames == null)
            {
                return null;
            }

            return filenames.OrderBy(k => k, new NaturalComparer()).ToArray();
        }

        /// <summary>
        /// Nulls sort first. After lower-casing, both strings are scanned together; where both hold
        /// a digit, each digit run is parsed as a long and the larger value wins, otherwise
        /// characters compare by code, so "a2b" against "a10b" returns -1 because 2 &lt; 10.
        /// </summary>
        public int Compare(string x, string y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            x = x.ToLowerInvariant();
            y = y.ToLowerInvariant();

            int lx = x.Length, ly = y.Length;
            for (int marker = 0, markery = 0; marker < lx && markery < ly; ++marker, ++markery)
            {
                if (char.IsDigit(x[marker]) && char.IsDigit(y[markery]))
                {
                    long vx = 0, vy = 0;
                    while (marker < lx && char.IsDigit(x[marker]))
                        vx = vx * 10 + x[marker++] - '0';
                    while (markery < ly && char.IsDigit(y[markery]))
                        vy = vy * 10 + y[markery++] - '0';
                    if (vx != vy)
                        return vx > vy ? 1 : -1;
                }

                // After a digit run both markers sit on the next character, so that character is
                // compared in the same pass before the loop advances both.
                if (marker < lx && markery < ly)
                {
                    if (x[marker] != y[markery])
                        return x[marker] > y[markery] ? 1 : -1;
                }
            }

            // With no difference found, length decides: "a01" against "a1" compares 1 with 1, then
            // returns 3 - 2 = 1.
            return lx - ly;
        }
    }
}
