using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// SHA-1 of text, used as a stable key: cache file names and mount folder names.
    /// </summary>
    public static class Sha1Helper
    {
        /// <summary>
        /// Hashes the UTF-8 bytes of the text and gives the 40 lower-case hexadecimal digits.
        /// </summary>
        public static string ComputeSHA1FromUTF8(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
