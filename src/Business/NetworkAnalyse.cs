/*
 * Discovers servers on the local network over UDP. StartBroadcast clears earlier results, arms an
 * asynchronous receive and sends an ASCII greeting to the broadcast address on Port. ServerLookup
 * handles each reply: it parses the JSON payload into a ServerInfo, records it with the sender's
 * IP in the shared list under _lock, and re-arms the receive. Replies therefore keep accumulating
 * until Close disposes the client. ServersIP returns a new array copied from the list, and the
 * static IsCompatible compares a found server's version strings against the client's requirements.
 */
using Assets.Scripts.Business.Results;
using Rvolution.Api.Common.UdpMessage;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
// ReSharper disable InconsistentlySynchronizedField

namespace Assets.Scripts.Business
{
    public class NetworkAnalyse
    {
        private readonly UdpClient _udpClient;
        private IPEndPoint _ipBroadcastPoint;
        private IPEndPoint _ipClientPoint;
        private readonly object _lock = new object();
        private readonly List<IpInfoResult> _serversIP = new List<IpInfoResult>();

        public IpInfoResult[] ServersIP => _serversIP.ToArray();
        public int Port { get; private set; }

        /// <summary>
        /// If creating the client fails, the exception is only logged and _udpClient stays null;
        /// the later calls then throw inside their own try blocks, which log the error.
        /// </summary>
        public NetworkAnalyse(int port)
        {
            Port = port;
            try
            {
                _udpClient = new UdpClient { DontFragment = true };
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public void StartBroadcast()
        {
            try
            {
                lock (_lock)
                {
                    _serversIP.Clear();
                }
                _udpClient.EnableBroadcast = true;
                _ipBroadcastPoint = new IPEndPoint(IPAddress.Broadcast, Port);
                // The receive is armed before the greeting is sent, so a reply arriving right
                // after the send has a pending receive to land in.
                _udpClient.BeginReceive(ServerLookup, null);
                byte[] sendBytes = Encoding.ASCII.GetBytes("Rvolution Unity Client");
                _udpClient.Send(sendBytes, sendBytes.Length, _ipBroadcastPoint);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void Close()
        {
            try
            {
                _udpClient.Close();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// The client check runs first: with UnityVersion.Version at 1.2 and unityVersionRequired
        /// at 1.3, the result is UpdateUnityNeeded even if the server is also below
        /// UnityVersion.ServerVersionRequired. A null argument gives UpdateServerNeeded, and a
        /// string that Version cannot parse throws.
        /// </summary>
        public static Compatibility IsCompatible(string versionServer, string unityVersionRequired)
        {
            if (unityVersionRequired == null || versionServer == null)
                return Compatibility.UpdateServerNeeded;

            var serverVersion = new Version(versionServer);
            var unityVersion = new Version(UnityVersion.Version);
            var serverVersionNeeded = new Version(UnityVersion.ServerVersionRequired);
            var unityVersionNeeded = new Version(unityVersionRequired);

            if (unityVersion < unityVersionNeeded)
                return Compatibility.UpdateUnityNeeded;

            if (serverVersion < serverVersionNeeded)
                return Compatibility.UpdateServerNeeded;

            return Compatibility.Ok;
        }

        private void ServerLookup(IAsyncResult ar)
        {
            try
            {
                lock (_lock)
                {
                    // EndReceive writes the reply's sender into _ipClientPoint, and that address
                    // becomes the stored server IP.
                    byte[] bytes = _udpClient.EndReceive(ar, ref _ipClientPoint);
                    string returnData = Encoding.ASCII.GetString(bytes);
                    try
                    {
                        var serverInfo = JsonFx.Json.JsonReader.Deserialize<ServerInfo>(returnData);
                        // A reported port of 0 falls back to Port: with Port 5000, a reply
                        // carrying 0 is stored as 5000 and one carrying 8080 is stored as 8080.
                        // Repeated replies from the same server are each added again.
                        var ipFound = new IpInfoResult
                        {
                            ServerVersion = serverInfo.Version,
                            UnityVersionRequired = serverInfo.UnityVersionRequired,
                            Ip = _ipClientPoint.Address.ToString(),
                            Port = serverInfo.Port != 0 ? serverInfo.Port : Port,
                            Name = serverInfo.Name,
                            ServerRuntimeType = serverInfo.ServerRuntimeType,
                        };
                        _serversIP.Add(ipFound);
                        Debug.Log("Server: " + serverInfo.Name);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Error (" + _ipClientPoint.Address + ") => " + ex);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // The finally block still runs after this return; its BeginReceive on the closed
                // client throws, and the exception is swallowed there.
                return;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            finally
            {
                try
                {
                    // Re-arming here keeps the listener going after both parsed and malformed
                    // replies.
                    _udpClient.BeginReceive(ServerLookup, null);
                }
                catch
                {
                    //_udpClient is closed
                }
            }

        }
    }
}
