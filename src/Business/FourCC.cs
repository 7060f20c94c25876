/*
 * Reads, and can overwrite, a four-character code at a fixed byte offset in .avi, .divx and .mp4
 * files. IsSupported reports whether the code is DIVX, DIV4, DIV5, DX50 or FMP4. Update also
 * overwrites such a code with XVID in place. Both go through Execute, which returns false for
 * another extension, an unlisted code or any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Assets.Scripts.Business
{
    internal static class FourCC
    {
        /// <summary>
        /// Uppercase entries; Execute uppercases the bytes it reads before the lookup, so matching
        /// ignores case.
        /// </summary>
        private static readonly HashSet<string> FourCcCodes;

        static FourCC()
        {
            FourCcCodes = new HashSet<string> { "DIVX", "DIV4", "DIV5", "DX50", "FMP4" };
        }

        public static bool IsSupported(string contextualPath)
        {
            return Execute(contextualPath, false);
        }

        public static bool Update(string contextualPath)
        {
            return Execute(contextualPath, true);
        }

        private static bool Execute(string contextualPath, bool write)
        {
            try
            {
                if (!contextualPath.EndsWith(".avi", StringComparison.OrdinalIgnoreCase) && !contextualPath.EndsWith(".divx", StringComparison.OrdinalIgnoreCase) &&
                    !contextualPath.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                // The file opens read-only for a check and read-write only when it may be written.
                FileAccess fileAccess = FileAccess.Read;
                if (write)
                {
                    fileAccess = FileAccess.ReadWrite;
                }
                using (FileStream file = File.Open(contextualPath, FileMode.Open, fileAccess))
                {
                    byte[] data = new byte[4];
                    // The code sits at bytes 188 to 191 of the file.
                    file.Seek(188, SeekOrigin.Begin);
                    file.Read(data, 0, 4);
                    string fourCcValue = Encoding.ASCII.GetString(data).ToUpperInvariant();
                    bool isFourCcAvailable = FourCcCodes.Contains(fourCcValue);
                    if (!write)
                    {
                        return isFourCcAvailable;
                    }

                    // In write mode the tag is replaced with "XVID" only when it holds one of the
                    // listed codes, and true is returned.
                    if (!isFourCcAvailable)
                    {
                        return false;
                    }
                    data = Encoding.ASCII.GetBytes("XVID");
                    
                    // Seeks back, because the read moved the position past the code.
                    file.Seek(188, SeekOrigin.Begin);
                    file.Write(data, 0, 4);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
