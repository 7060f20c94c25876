using System.IO;
using System.Text;
using Assets.Scripts.Helpers.AnalyseHelpers;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A subtitle file is cleaned of its tags and written back in the encoding it came in, with
    /// the original kept as a backup.
    /// </summary>
    public class ExternalSubtitlesTests
    {
        [Fact]
        public void CleanSubtitle_RemovesTagsAndKeepsTheFilesEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var latin = Encoding.GetEncoding("windows-1252");
            var path = Path.Combine(Application.persistentDataPath, "film.srt");
            const string text = "1\r\n00:00:01,000 --> 00:00:04,000\r\nLe café était déjà prêt à l'été, très élégant.\r\n\r\n" +
                "2\r\n00:00:05,000 --> 00:00:08,000\r\nÇa, c'est une idée géniale, n'est-ce pas ? Où êtes-vous allés ?\r\n";
            File.WriteAllText(path, text.Replace("élégant", "<i>élégant</i>").Replace("géniale", "{b}géniale"), latin);

            ExternalSubtitles.CleanSubtitle(path, true);

            Assert.Equal(text, File.ReadAllText(path, latin));
            Assert.True(File.Exists(path + ".backup"));
        }
    }
}
