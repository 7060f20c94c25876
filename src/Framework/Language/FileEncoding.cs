using System;
using System.IO;
using System.Text;
using Ude;

namespace Assets.Scripts.Framework.Language
{
    /// <summary>
    /// Guesses the text encoding of a file (subtitles) with Ude's charset detector; the default
    /// encoding when it finds none, or one .NET does not know.
    /// </summary>
    public static class FileEncoding
    {
        public static Encoding DetectFileEncoding(string path, Encoding defaultEncoding)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using (var stream = File.OpenRead(path))
            {
                var detector = new CharsetDetector();
                detector.Feed(stream);
                detector.DataEnd();
                if (detector.Charset == null)
                {
                    return defaultEncoding;
                }
                try
                {
                    return Encoding.GetEncoding(detector.Charset);
                }
                catch (ArgumentException)
                {
                    return defaultEncoding;
                }
            }
        }
    }
}
