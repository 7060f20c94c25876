using Assets.Scripts.Framework;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Media paths come from the server in network form, with '\' separators, whatever the
    /// platform the client runs on.
    /// </summary>
    public class PathHelperTests
    {
        [Theory]
        [InlineData(@"\\NAS\Videos\Movies\Alien.1979.mkv", "Alien.1979.mkv", "Alien.1979")]
        [InlineData("/Volumes/Videos/Movies/Alien.1979.mkv", "Alien.1979.mkv", "Alien.1979")]
        [InlineData(@"\\NAS\Videos/Movies\.hidden", ".hidden", ".hidden")]
        public void FileNames_AreCutAtEitherSeparator(string path, string fileName, string withoutExtension)
        {
            Assert.Equal(fileName, PathHelper.GetFileName(path));
            Assert.Equal(withoutExtension, PathHelper.GetFileNameWithoutExtension(path));
        }
    }
}
