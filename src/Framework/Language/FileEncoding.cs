using System.IO;
using System.Text;

namespace Assets.Scripts.Framework.Language
{
    /// <summary>
    /// Guesses the text encoding of a file (subtitles): its byte order mark, else UTF-8 when the
    /// bytes are valid UTF-8 with non-ASCII characters, else Latin-1 when they are not.
    /// </summary>
    public static class FileEncoding
    {
        public static Encoding DetectFileEncoding(string path, Encoding defaultEncoding)
        {
            var bytes = File.ReadAllBytes(path);
            if (bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
            {
                return Encoding.UTF8;
            }
            if (bytes.Length >= 4 && bytes[0] == 0xFF && bytes[1] == 0xFE && bytes[2] == 0 && bytes[3] == 0)
            {
                return Encoding.UTF32;
            }
            if (bytes.Length >= 2 && bytes[0] == 0xFF && bytes[1] == 0xFE)
            {
                return Encoding.Unicode;
            }
            if (bytes.Length >= 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }

            var isAscii = true;
            foreach (var b in bytes)
            {
                if (b >= 0x80)
                {
                    isAscii = false;
                    break;
                }
            }
            if (isAscii)
            {
                return defaultEncoding;
            }

            try
            {
                new UTF8Encoding(false, true).GetString(bytes);
                return Encoding.UTF8;
            }
            catch (DecoderFallbackException)
            {
                return Encoding.Latin1;
            }
        }
    }
}
