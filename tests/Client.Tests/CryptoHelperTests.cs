using Assets.Scripts.Helpers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Stored credentials are encrypted with a pass phrase and read back only with the same one.
    /// </summary>
    public class CryptoHelperTests
    {
        [Fact]
        public void Decrypt_WithTheDefaultPassPhrase_GivesBackTheText()
        {
            const string password = "a share password longer than one block é€";

            var crypted = CryptoHelper.Encrypt(password);

            Assert.NotEqual(password, crypted);
            Assert.Equal(password, CryptoHelper.Decrypt(crypted));
        }

        [Fact]
        public void Decrypt_WithAnotherPassPhrase_GivesNull()
        {
            var crypted = CryptoHelper.Encrypt("secret");

            Assert.Null(CryptoHelper.Decrypt(crypted, "another pass phrase"));
        }
    }
}
