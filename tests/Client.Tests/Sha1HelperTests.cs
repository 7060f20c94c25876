using Assets.Scripts.Framework;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Cache file names are the SHA-1 of the request text, as lower-case hexadecimal.
    /// </summary>
    public class Sha1HelperTests
    {
        [Fact]
        public void ComputeSHA1FromUTF8_GivesTheStandardDigestInLowerCaseHex()
        {
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Sha1Helper.ComputeSHA1FromUTF8("abc"));
            Assert.Equal(40, Sha1Helper.ComputeSHA1FromUTF8("é").Length);
        }
    }
}
