/*
 * Finds audio servers on the local network and records which rip codecs they enable. Init starts
 * BroadCast as a coroutine, which broadcasts on the business broadcast port, waits three seconds,
 * and then asks every server reported as RvolutionHifi or RvolutionHifiNas for its MP3, ALAC and
 * FLAC settings. Servers that answer with Success are collected in Serveurs, but the codec flags
 * come only from the first of them. The NAS checks read the same device list that BroadCast fills,
 * so they only see servers once a broadcast has run. SetCodec lets callers change the flags
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using ServerRuntimeType = Rvolution.Api.Common.UdpMessage.ServerRuntimeType;

namespace Assets.Scripts.Helpers
{
    public class RipAudioCodecNasHelper
    {
        /// <summary>
        /// Stays null until BroadCast gets past its wait, then is rebuilt on every run.
        /// </summary>
        public List<IpInfoResult> Serveurs { get; private set; }

        /// <summary>
        /// The codec flags are only ever set to true by BroadCast and never reset there; SetCodec
        /// can turn them on or off.
        /// </summary>
        public bool MP3 { get; set; }
        public bool FLAC { get; set; }
        public bool ALAC { get; set; }
        public bool Initialized { get; private set; }

        /// <summary>
        /// Created empty in the constructor and appended to on every BroadCast run, so it is never
        /// null after construction.
        /// </summary>
        private List<NetworkAnalyse> _networkDevices;

        public bool OneServerIsNAS
        {
            get
            {
                if (_networkDevices == null) return false;

                // True when any device has reported at least one server of type RvolutionHifiNas.
                return _networkDevices.Any(k =>
                    k.ServersIP.Any(z => z.ServerRuntimeType == ServerRuntimeType.RvolutionHifiNas));
            }
        }

        public bool IsServerNAS(string server)
        {
            // Returns false when no device has reported anything yet, for example before BroadCast
            // has started.
            foreach (var item in _networkDevices)
            {
                // A server counts when its name or its IP matches the given string, and only
                // servers reported as RvolutionHifiNas match.
                if (item.ServersIP.Where(k => k.ServerRuntimeType == ServerRuntimeType.RvolutionHifiNas && (k.Name == server || k.Ip == server)).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the active configuration rather than the broadcast results, so it works even if no
        /// broadcast was run.
        /// </summary>
        public bool IsCurrentlyConnectedToRvolutionNasServer()
        {
            return (RvolutionBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.RvolutionHifiNas);
        }

        public RipAudioCodecNasHelper()
        {
            this.Initialized = false;
            this._networkDevices = new List<NetworkAnalyse>();
        }

        public void Init()
        {
            // Init returns immediately; Serveurs and the codec flags are filled in later, and
            // Initialized shows when that has happened.
            Controllers.RootController.Instance.StartCoroutine(BroadCast());
        }

        public IEnumerator BroadCast()
        {
            this._networkDevices.Add(new NetworkAnalyse(RvolutionBusiness.BroadcastPort));

            foreach (var nd in _networkDevices)
            {
                nd.StartBroadcast();
            }

            // ServersIP is read only after this fixed three-second pause.
            yield return new WaitForSeconds(3);


            this.Serveurs = new List<IpInfoResult>();
            // Stays true until the first successful reply, which both limits codec flags to that
            // reply and drives Initialized at the end.
            var firstAnalysis = true;
            foreach (var nd in _networkDevices)
            {
                if (nd.ServersIP != null)
                {
                    foreach (var serverIp in nd.ServersIP)
                    {
                        // Only these two server types are queried; any other server found on the
                        // network is skipped.
                        if (serverIp.ServerRuntimeType == ServerRuntimeType.RvolutionHifi || serverIp.ServerRuntimeType == ServerRuntimeType.RvolutionHifiNas)
                        {
                            CodecRipAudioResult result = null;

                            // The callback stores the reply; if it never fires, result stays null
                            // and the server is skipped below.
                            yield return VelmeLin.GetCodecRipAudio(k => result = k, new List<string> { "MP3", "ALAC", "FLAC" }, serverIp.Ip, serverIp.Port);

                            if (result != null)
                            {
                                if (result.ErrorCode == ErrorCode.Success)
                                {
                                    this.Serveurs.Add(serverIp);
                                    if (firstAnalysis)
                                    {
                                        // Example: the first successful reply lists MP3 and FLAC,
                                        // so MP3 and FLAC become true and ALAC keeps its earlier
                                        // value. Names other than the three codecs are ignored.
                                        foreach (var item in result.CodecsEnabled)
                                        {
                                            switch (item)
                                            {
                                                case "MP3":
                                                    this.MP3 = true;
                                                    break;
                                                case "ALAC":
                                                    this.ALAC = true;
                                                    break;
                                                case "FLAC":
                                                    this.FLAC = true;
                                                    break;
                                            }
                                        }
                                        firstAnalysis = false;
                                    }
                                }
                            }

                        }
                    }

                    // Close is reached only for devices whose ServersIP was not null.
                    nd.Close();
                }
            }

            // This becomes true only if at least one server answered with Success.
            this.Initialized = !firstAnalysis;
        }

        public void SetCodec(string codec, bool status)
        {
            // The match is exact and case-sensitive, so a name such as "mp3" changes nothing.
            switch(codec)
            {
                case "MP3":
                    MP3 = status;
                    break;
                case "ALAC":
                    ALAC = status;
                    break;
                case "FLAC":
                    FLAC = status;
                    break;
            }
        }
    }
}
