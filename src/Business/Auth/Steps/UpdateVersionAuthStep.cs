/*
 * Authentication step that checks whether the server version and the client version are compatible
 * and, when they are not, runs the matching update flow. DoWork stores the context in _context so
 * the private coroutines and popup callbacks can write their outcome to CurrentConnectError. A
 * client update looks up an acceptable version, may ask to switch channel, then offers the
 * install. A server update checks upgradeability and runtime type, may ask the user, downloads the
 * server and polls until no further upgrade is reported.
 */
using System.Collections;
using Assets.Scripts.Business.Auth;
using Rvolution.Api.Common;
using UdpMessage = Rvolution.Api.Common.UdpMessage;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Business;
using System;
using System.Linq;
using Assets.Scripts.Components;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class UpdateVersionAuthStep : IAuthStep    
    {
        /// <summary>
        /// Set by DoWork and shared with the helpers and popup callbacks. DoResumingWork reads it,
        /// so it needs an earlier DoWork on the same instance.
        /// </summary>
        private AuthSequenceContext _context;

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            _context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            // NotReachable and any unlisted value both end as UnreachableServer.
            switch (NetworkAnalyse.IsCompatible(_context.IsAliveInformation.ServerVersion, _context.IsAliveInformation.UnityVersionRequired))
            {
                case Compatibility.Ok:
                    _context.CurrentConnectError = ConnectErrorEnum.None;
                    break;
                case Compatibility.UpdateUnityNeeded:
                    yield return CheckUpdateUnity();
                    break;
                case Compatibility.UpdateServerNeeded:
                    yield return CheckUpdateServer();
                    break;
                case Compatibility.NotReachable:
                default:
                    _context.CurrentConnectError = ConnectErrorEnum.UnreachableServer;
                    break;
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.UpdateVersions");
        }

        private IEnumerator CheckUpdateServer()
        {
            var result = new CheckVersionResult();
            yield return VelmeLin.CheckVersion(r => { result = r; });
            // A missing result, a failed call or a server that cannot be upgraded all end as
            // UpdateServerNeeded, without any download.
            if (result == null || result.ErrorCode != ErrorCode.Success || !result.CanUpgrade)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded;
                yield break;
            }
            switch (_context.Configuration.ServerRuntimeType)
            {
                // A server configured as Autostart is never downloaded here.
                case UdpMessage.ServerRuntimeType.Autostart:
                    _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded;
                    yield break;
                default:
                    // When the new version does not offer the current runtime type, the update
                    // goes on only if Autostart is offered and the user says Yes.
                    if (!result.AvailableServerRuntimeTypes.Any(k => k == _context.Configuration.ServerRuntimeType))
                    {
                        if (result.AvailableServerRuntimeTypes.Contains(UdpMessage.ServerRuntimeType.Autostart))
                        {
                            // If the popup cannot be created, CurrentConnectError keeps its
                            // earlier value, and the check below decides from that.
                            yield return AskServerUpdate();    
                        }
                        else
                            _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded;
                        
                        // Only a "Yes" (None) goes on to the download.
                        if (_context.CurrentConnectError != ConnectErrorEnum.None)
                            yield break;
                    }
                    yield return StartServerDownload();
                    break;
            }
        }

        private IEnumerator CheckUpdateUnity()
        {
            AvailableVersionResult availableVersionResult = null;
            yield return UpdateHelper.Instance.GetAllVersions(k => { availableVersionResult = k; });
            if (availableVersionResult == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UnableToFindUnityVersion;
                yield break;
            }
            var lastVersion = GetAcceptableNewVersion(_context.Configuration.VersionChannel, availableVersionResult, _context.IsAliveInformation);
            if (lastVersion == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UnableToFindUnityVersion;
                yield break;
            }
            // The chosen version may come from a channel other than the configured one. The user
            // must accept the switch, and the new channel is saved before the update is offered.
            if (lastVersion.Channel != _context.Configuration.VersionChannel)
            {
                var useThisVersion = false;
                yield return AskChannelSwitch(lastVersion.Channel, r => { useThisVersion = r; });
                // useThisVersion also stays false if the popup could not be created. That case
                // ends as UpdateUnityNeeded too, replacing the Failed set by AskChannelSwitch.
                if (!useThisVersion)
                {
                    _context.CurrentConnectError = ConnectErrorEnum.UpdateUnityNeeded;
                    yield break;
                }
                UpdateHelper.Instance.SetVersionChannel(lastVersion.Channel);
            }
            var isUpdateStarted = false;
            yield return UpdateHelper.Instance.AskUpdateUnity(lastVersion, true, b => { isUpdateStarted = b; });
            if (!isUpdateStarted)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UpdateUnityNeeded;
            }
            else
            {
                _context.CurrentConnectError = ConnectErrorEnum.HasToStopSequence;
            }
        }

        /// <summary>
        /// Steps through channels upward from the given one. It returns the latest version of the
        /// first channel whose version parses and is at least both the running client version and
        /// the required one. The walk stops at ReleaseCandidate, or at Alpha for the Alpha channel
        /// or an alpha tester, and returns null if no channel qualifies. For example, with the
        /// client at 2.1 and 2.0 required, a latest of 2.0.5 is skipped because it is below 2.1.
        /// </summary>
        private VersionInfo GetAcceptableNewVersion(VersionChannel channel, AvailableVersionResult availableVersionResult, IsAliveResult isAlive)
        {
            var maxChannel = VersionChannel.ReleaseCandidate;
            if (channel == VersionChannel.Alpha || RvolutionBusiness.Instance.IsCurrentUserAlphaTester)
                maxChannel = VersionChannel.Alpha;
            // As a do-while loop, it always tries the starting channel once, even if that channel
            // lies above maxChannel.
            do
            {
                var result = UpdateHelper.Instance.GetLastVersion(channel, availableVersionResult);
                if (result == null)
                {
                    channel = channel + 1;
                    continue;
                }
                Version version;
                Version unityVersion;
                Version requiredVersion;
                // An unparseable string, including the client's own version or the required one,
                // just moves the walk to the next channel.
                try
                {
                    version = new Version(result.Version);
                    unityVersion = new Version(UnityVersion.Version);
                    requiredVersion = new Version(isAlive.UnityVersionRequired);
                }
                catch (Exception)
                {
                    channel = channel + 1;
                    continue;
                }     
                if (version < unityVersion || version < requiredVersion)
                {
                    channel = channel + 1;
                    continue;
                }
                return result;

            } while (channel <= maxChannel);
            return null;
        }

        /// <summary>
        /// Yes reports true; No or closing the popup reports false. If the popup cannot be created,
        /// it sets Failed and never calls the callback.
        /// </summary>
        private IEnumerator AskChannelSwitch(VersionChannel channel, System.Action<bool> onAskChannelSwitchCompleted)
        {
            var confirmPop = (SimpleFlexibleQuestionPopupComponent)null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                result => { confirmPop = result; });
            if (confirmPop == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.Failed;
                yield break;
            }
            confirmPop.Init(new[]
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = "Button.Yes", 
                    DefaultSelected = true, 
                    OnSelected = () =>
                    {
                        onAskChannelSwitchCompleted(true);
                    }
                },
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = "Button.No", 
                    OnSelected = () =>
                    {
                        onAskChannelSwitchCompleted(false);
                    }
                }
            }, "Connect.AskChannelSwitch", string.Format(LocalizationComponent.TranslateText("Connect.AskChannelSwitchDisclaimer"), channel), () =>
            {
                onAskChannelSwitchCompleted(false);
            });
            yield return confirmPop.WaitForClose();
        }

        /// <summary>
        /// Writes the answer straight into CurrentConnectError: None for Yes, and
        /// UpdateServerNeeded for No or close. If the popup cannot be created, the value is left as
        /// it was.
        /// </summary>
        private IEnumerator AskServerUpdate()
        {
            var confirmPop = (SimpleFlexibleQuestionPopupComponent)null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                result => { confirmPop = result; });
            if (confirmPop == null)
                yield break;
            confirmPop.Init(new[]
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = "Button.Yes", 
                    DefaultSelected = true, 
                    OnSelected = () =>
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.None;
                    }
                },
                new SimpleFlexibleQuestionButtonModel()
                {
                    AnswerValue = "Button.No", 
                    OnSelected = () =>
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded;
                    }
                }
            }, "Connect.AskUpdateServer", "Connect.AskUpdateServerDisclaimer", () =>
            {
                _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded;
            });
            yield return confirmPop.WaitForClose();
        }

        private IEnumerator StartServerDownload()
        {
            DownloadVersionResult result = null;
            yield return VelmeLin.DownloadVersion(r => { result = r; });
            // AccessDenied becomes UpdateNeedAdminRights and ProcessFailure becomes
            // UnableToUpdateServer. A null result or any other code goes on to wait for the new
            // server.
            if (result != null && (result.ErrorCode == ErrorCode.ProcessFailure || result.ErrorCode == ErrorCode.AccessDenied))
            {
                if (result != null && result.ErrorCode == ErrorCode.AccessDenied)
                {
                    _context.CurrentConnectError = ConnectErrorEnum.UpdateNeedAdminRights;
                    yield break;
                }
                _context.CurrentConnectError = ConnectErrorEnum.UnableToUpdateServer;
                yield break;
            }
            var versionResult = (CheckVersionResult)null;
            yield return VelmeLin.CheckVersion(r => { versionResult = r; });
            // Re-checks and then waits five seconds, repeating until a check succeeds with
            // CanUpgrade false, which leads to GoToAutoConnect.
            while (versionResult == null || versionResult.ErrorCode != ErrorCode.Success || versionResult.CanUpgrade)
            {
                yield return VelmeLin.CheckVersion(r => { versionResult = r; });
                yield return new UnityEngine.WaitForSeconds(5);
            }
            _context.CurrentConnectError = ConnectErrorEnum.GoToAutoConnect;
        }
    }
}
