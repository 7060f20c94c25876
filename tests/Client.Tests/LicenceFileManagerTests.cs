using Assets.Scripts.Helpers.Security;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// No public key ships, so no licence file can pass the check.
    /// </summary>
    public class LicenceFileManagerTests
    {
        [Fact]
        public void Verify_WithNoPublicKey_PassesNoFile()
        {
            const string file = "<DeviceLicenceFile><Id>1</Id><Signature>AAAA</Signature></DeviceLicenceFile>";

            Assert.Equal(VerifyResult.PublicKeyNotFound, LicenceFileManager.Verify(file));
        }
    }
}
