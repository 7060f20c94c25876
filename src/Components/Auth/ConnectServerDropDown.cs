/*
 * Drop-down that lists reachable servers and picks one to connect to. Fill broadcasts on the local
 * network through a NetworkAnalyse and waits three seconds for replies. It then merges the cloud
 * server (when internet is up, after an IsAlive version check), every discovered server, and the
 * last configured server if it did not answer. Finally it fills the popup and closes the
 * analysers. SelectBestServer chooses among the popup items by runtime type, discovered results
 * are gathered under _lock, and the refresh button reruns Fill.
 */
namespace Assets.Scripts.Components.Auth
{
    using Assets.Scripts.Business;
    using Assets.Scripts.Business.Results;
    using Assets.Scripts.Components.Elements;
    using Assets.Scripts.Components.StatusMessage;
    using Assets.Scripts.Framework;
    using Rvolution.Api.Common;
    using UdpMessage = Rvolution.Api.Common.UdpMessage;
    using Rvolution.Api.Common.Results;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class ConnectServerDropDown : ConnectAbstractDropBox
    {
        private readonly Dictionary<string, IpInfoResult> _serverIpFound = new Dictionary<string, IpInfoResult>();
        private readonly List<NetworkAnalyse> _networkAnalysers = new List<NetworkAnalyse>();
        private readonly object _lock = new object();
        private bool _broadcastStarted;

        /// <summary>
        /// Forwards Unity's per-frame Update to the shared drop-down logic.
        /// </summary>
        private void Update()
        {
            BaseUpdate();
        }

        public override void Init()
        {
            base.Init();

            // Builds a single default tab whose only action reruns Fill through RefreshServers.
            Popup.Title = "Connect.Server";
            Popup.MultiActionTabs = new[]
            {
                new MultiActionTab
                {
                    Header = "Connect.ChooseServer",
                    Icon = "ContextualViews/icons/256x256/server-select",
                    IsChoicesVisible = true,
                    IsDefaultTab = true,
                    ActionElements = new[]
                    {
                        new UiElement
                        {
                            Type = UiElementTypes.Button,
                            Caption = "Connect.RefreshServers",
                            Icon = @"ContextualViews/icons/24x24/icones-barre-haut-refresh-24x24",
                            OnClickAction = () => StartCoroutine(RefreshServers())
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Replaces any running analysers with one listening on the broadcast port. Because
        /// _broadcastStarted is reset at the end, every later Fill starts a new broadcast.
        /// </summary>
        private IEnumerator BroadCast()
        {
            ClearNetworkAnalysers();
            _networkAnalysers.Add(new NetworkAnalyse(RvolutionBusiness.BroadcastPort));

            foreach (var networkAnalyse in _networkAnalysers)
            {
                networkAnalyse.StartBroadcast();
            }

            _broadcastStarted = false;
            yield break;
        }

        public override IEnumerator Fill()
        {
            Popup.Clear();
            // The three-second wait gives servers time to answer the broadcast before the results
            // are read.
            if (_broadcastStarted == false)
            {
                _broadcastStarted = true;
                StartCoroutine(BroadCast());
                yield return new WaitForSeconds(3);
            }

            lock (_lock)
            {
                // Results from an earlier fill are dropped so that servers which no longer answer
                // do not linger.
                _serverIpFound.Clear();
            }

            var servers = new Dictionary<string, IpInfoResult>();

            if (NoInternetWarnerComponent.Instance.IsInternetActive)
            {
                var cloud = new IpInfoResult
                {
                    Name = @"R_cloud",
                    Ip = RvolutionBusiness.CloudServerUrl,
                    Port = RvolutionBusiness.CloudServerPort,
                    ServerRuntimeType = UdpMessage.ServerRuntimeType.Cloud
                };
                // The cloud entry is added after the IsAlive call whatever it returned; the
                // callback only sets its version fields.
                yield return VelmeLin.IsAlive(cloud.Ip, cloud.Port, isAliveCompleted =>
                {
                    cloud.ServerVersion = isAliveCompleted.ServerVersion;
                    cloud.UnityVersionRequired = isAliveCompleted.UnityVersionRequired;
                });
                // The cloud entry is keyed by ToString, while network servers below are keyed by
                // Url.
                servers.Add(cloud.ToString(), cloud);
            }
            foreach (var networkAnalyse in _networkAnalysers)
            {
                // Analysers that collected nothing have a null list and are skipped.
                if (networkAnalyse.ServersIP == null)
                {
                    continue;
                }
                
                lock (_lock)
                {
                    foreach (var ipInfoResult in networkAnalyse.ServersIP)
                    {
                        // Repeated replies, compared by ToString, are kept only once.
                        if (_serverIpFound.ContainsKey(ipInfoResult.ToString()) == false)
                        {
                            _serverIpFound.Add(ipInfoResult.ToString(), ipInfoResult);
                        }
                    }
                }
            }

            string configIp;
            bool isFound;
            lock (_lock)
            {
                configIp = RvolutionBusiness.Instance.Configuration.Ip;
                isFound = false;
                foreach (var ipInfoResult in _serverIpFound.Values)
                {
                    // Add requires each Url to be new in servers.
                    servers.Add(ipInfoResult.Url, ipInfoResult);
                    // Records whether the configured server answered the broadcast.
                    if (ipInfoResult.Ip == configIp)
                    {
                        isFound = true;
                    }
                }

                // When the last used server did not answer, it is probed directly. This is skipped
                // for the cloud or when no server name was ever saved.
                if (isFound == false &&
                    RvolutionBusiness.Instance.Configuration.ServerName != "R_cloud" &&
                    RvolutionBusiness.Instance.Configuration.ServerName != null)
                {
                    // The probe uses the broadcast port, not a saved one.
                    var lastServer = new IpInfoResult
                    {
                        Name = RvolutionBusiness.Instance.Configuration.ServerName,
                        Ip = configIp,
                        Port = RvolutionBusiness.BroadcastPort,
                        ServerRuntimeType = RvolutionBusiness.Instance.Configuration.ServerRuntimeType
                    };
                    yield return VelmeLin.IsAlive(lastServer.Ip, lastServer.Port, isAliveCompleted =>
                    {
                        lastServer.ServerVersion = isAliveCompleted.ServerVersion;
                        lastServer.UnityVersionRequired = isAliveCompleted.UnityVersionRequired;
                    });
                    servers.Add(lastServer.Url, lastServer);
                }
            }

            Popup.Fill(servers, null);
            // Analysers are closed once their results are copied, and the next Fill broadcasts
            // again.
            ClearNetworkAnalysers();
        }

        /// <summary>
        /// Priority: last used server (only with internet), then RvolutionNas, then NasLinux or
        /// NasWindows, then any non-cloud server, then the first item. With an empty list nothing
        /// is selected.
        /// </summary>
        public void SelectBestServer()
        {
            // Every popup value must be an IpInfoResult or the cast throws. The original keys are
            // kept so the chosen key maps back to the popup.
            var servers = Popup.Items.ToDictionary(k => k.Key, k => (IpInfoResult)k.Value);

            string key = null;
            if (NoInternetWarnerComponent.Instance.IsInternetActive)
            {
                key = GetLastServerUsed(servers);
            }
            if (key == null)
            {
                key = GetRvolutionNasServer(servers);
            }
            if (key == null)
            {
                key = GetNasServer(servers);
            }
            if (key == null)
            {
                key = GetNonCloudServer(servers);
            }
            if (key == null)
            {
                key = servers.Select(k => k.Key).FirstOrDefault();
            }

            if (key != null)
            {
                Popup.SetSelectedKey(key, true);
            }
        }

        /// <summary>
        /// Matches both IP and runtime type, so a server at the saved address but of another type
        /// does not count as the last one used.
        /// </summary>
        private string GetLastServerUsed(Dictionary<string, IpInfoResult> servers)
        {
            return
                servers.Where(
                    k => k.Value.Ip == RvolutionBusiness.Instance.Configuration.Ip &&
                    k.Value.ServerRuntimeType == RvolutionBusiness.Instance.Configuration.ServerRuntimeType).Select(k => k.Key)
                    .FirstOrDefault();
        }

        private string GetRvolutionNasServer(Dictionary<string, IpInfoResult> servers)
        {
            // FirstOrDefault returns the first match in the dictionary's enumeration order, or
            // null.
            return
                servers.Where(k => k.Value.ServerRuntimeType == UdpMessage.ServerRuntimeType.RvolutionNas).Select(k => k.Key)
                    .FirstOrDefault();
        }

        private string GetNasServer(Dictionary<string, IpInfoResult> servers)
        {
            return
                servers.Where(k => k.Value.ServerRuntimeType == UdpMessage.ServerRuntimeType.NasLinux ||
                    k.Value.ServerRuntimeType == UdpMessage.ServerRuntimeType.NasWindows).Select(k => k.Key).FirstOrDefault();
        }

        private string GetNonCloudServer(Dictionary<string, IpInfoResult> servers)
        {
            // Any non-cloud type counts here, including types not matched by the earlier steps.
            return servers.Where(k => k.Value.ServerRuntimeType != UdpMessage.ServerRuntimeType.Cloud).Select(k => k.Key).FirstOrDefault();
        }

        IEnumerator RefreshServers()
        {
            yield return Fill();
        }

        /// <summary>
        /// Each analyser is closed before the list is emptied, so none is left running.
        /// </summary>
        private void ClearNetworkAnalysers()
        {
            foreach (var networkAnalyse in _networkAnalysers)
            {
                networkAnalyse.Close();
            }
            _networkAnalysers.Clear();
        }
    }
}
