/*
 * Checks one round trip through VelmeLin and UserLicenceHelper against StandIn: read the settings,
 * change the theme, save, read again, then ask for the licence status. StandIn.Run drives each
 * coroutine to its end, and each callback stores its result in a local for the asserts.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.Security;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The client's own calls reach the server stand-in over HTTPS: what one call changes, a later
    /// call reads back, and the licence is refused.
    /// </summary>
    public class ServerStandInTests
    {
        [Fact]
        public void SavedSettingsAreReadBack_AndTheLicenceIsRefused()
        {
            using var server = StandIn.Start();
            SettingsResult read = null;
            StandIn.Run(VelmeLin.GetSettings(r => read = r));
            var before = (read.ErrorCode, read.Settings.Theme);
            RvolutionBusiness.Instance.Settings = read.Settings;
            // SaveSettings takes only a callback, so the theme is changed on the settings object
            // just installed on RvolutionBusiness.Instance.
            RvolutionBusiness.Instance.Settings.Theme = "Light";
            SettingsResult saved = null;
            StandIn.Run(VelmeLin.SaveSettings(r => saved = r));
            SettingsResult reread = null;
            StandIn.Run(VelmeLin.GetSettings(r => reread = r));
            // Unknown is the starting value, so DeniedAccess at the end can only come from the
            // callback.
            var licence = LicenceStatusEnum.Unknown;
            StandIn.Run(new UserLicenceHelper().GetUserLicenceStatus(k => licence = k));

            Assert.Equal((ErrorCode.Success, "Dark"), before);
            Assert.Equal(ErrorCode.Success, saved.ErrorCode);
            Assert.Equal("Light", reread.Settings.Theme);
            Assert.Equal(LicenceStatusEnum.DeniedAccess, licence);
        }
    }
}
