/*
 * Checks that the client's configuration survives a save followed by a fresh business object, as a
 * restart would, and that an unreadable file gives defaults. Each test resets RvolutionBusiness
 * before and after, and deletes the file it leaves, so the next test starts with no saved
 * configuration.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The configuration saved to the data folder is what the next start reads back.
    /// </summary>
    public class ConfigurationTests
    {
        [Fact]
        public void SaveConfiguration_IsReadBackAfterARestart()
        {
            RvolutionBusiness.Reset();
            var saved = RvolutionBusiness.Instance.Configuration;
            saved.Ip = "127.0.0.2";
            saved.Port = 8090;
            saved.LastCultureUsed = "fr-FR";
            saved.RvolutionBehaviourMode = RvolutionBehaviourModeEnum.ReadOnly;
            saved.VersionChannel = VersionChannel.Beta;
            saved.Credentials = new Dictionary<string, Credential> { { "nas", new Credential { User = "me", CryptedPassword = "x1" } } };
            RvolutionBusiness.Instance.SaveConfiguration();

            RvolutionBusiness.Reset();
            var read = RvolutionBusiness.Instance.Configuration;

            // A different object proves the values were read back from the file, not kept in
            // memory.
            Assert.NotSame(saved, read);
            Assert.Equal(("127.0.0.2", 8090, "fr-FR"), (read.Ip, read.Port, read.LastCultureUsed));
            Assert.Equal(RvolutionBehaviourModeEnum.ReadOnly, read.RvolutionBehaviourMode);
            Assert.Equal(VersionChannel.Beta, read.VersionChannel);
            // DeviceId is never set here, so the one the first instance made must be saved and
            // reloaded unchanged.
            Assert.Equal(saved.DeviceId, read.DeviceId);
            Assert.Equal("x1", read.Credentials["nas"].CryptedPassword);
            File.Delete(BusinessPath.Instance.ConfigurationPath);
            RvolutionBusiness.Reset();
        }

        [Fact]
        public void Configuration_FromABrokenFile_FallsBackToDefaults()
        {
            RvolutionBusiness.Reset();
            // A JSON object cut off after its first key, which cannot be parsed.
            File.WriteAllText(BusinessPath.Instance.ConfigurationPath, "{ \"Ip\": ");

            var read = RvolutionBusiness.Instance.Configuration;

            Assert.Equal("127.0.0.1", read.Ip);
            // The fallback still makes a device id rather than leaving it empty.
            Assert.NotEqual(System.Guid.Empty, read.DeviceId);
            File.Delete(BusinessPath.Instance.ConfigurationPath);
            RvolutionBusiness.Reset();
        }
    }
}
