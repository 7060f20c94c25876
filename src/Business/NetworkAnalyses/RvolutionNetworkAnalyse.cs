/*
 * Finds players on the local network over UDP. StartBroadcast clears earlier results, joins the
 * multicast group once, starts an asynchronous receive and then sends an empty datagram to the
 * broadcast address on port 8080. ServerLookup decodes each reply as ASCII JSON and re-arms the
 * receive, so listening continues until Close disposes the client. Replies are keyed by the IPv4
 * address packed into a uint, so a device that answers several times is stored once. _lock guards
 * the dictionary, which is shared between the receive callbacks and readers of PlayerDiscovered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Assets.Scripts.Business.Results;
using JsonFx.Json;
using UnityEngine;

namespace Assets.Scripts.Business.NetworkAnalyses
{
	public class RvolutionNetworkAnalyse
	{
		private const int Port = 8080;
		private readonly IPAddress _address;
		private readonly UdpClient _udpClient;

		private IPEndPoint _ipBroadcastPoint;
		private IPEndPoint _ipClientPoint;
		private readonly object _lock = new object();
		private bool _joinedGroup;
		/// <summary>
		/// Key is the address bytes read as a uint. The first reply for an address wins; later ones
		/// do not update its name or model.
		/// </summary>
		private readonly Dictionary<uint, Player4KInfoResult> _playerDiscovered = new Dictionary<uint, Player4KInfoResult>();

		public Player4KInfoResult[] PlayerDiscovered
		{
			// Returns a snapshot taken under the lock, so callers can enumerate it while replies
			// keep arriving.
			get { lock (_lock) { return _playerDiscovered.Values.ToArray(); } }
		}

		public RvolutionNetworkAnalyse()
		{
			try
			{
				_udpClient = new UdpClient { DontFragment = true };
				_address = IPAddress.Parse("239.255.255.250");
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		public void StartBroadcast()
		{
			try
			{
				lock (_lock)
				{
					_playerDiscovered.Clear();
				}
				_udpClient.MulticastLoopback = true;
				_udpClient.EnableBroadcast = true;
				// The flag keeps a repeated StartBroadcast from joining the same multicast group
				// twice.
				if (!_joinedGroup)
				{
					_udpClient.JoinMulticastGroup(_address);
					_joinedGroup = true;
				}
				_ipBroadcastPoint = new IPEndPoint(IPAddress.Broadcast, Port);
				_udpClient.BeginReceive(ServerLookup, null);

				var bytes = new byte[0]; //Send nothing when asking if you are Rvolution
				_udpClient.Send(bytes, bytes.Length, _ipBroadcastPoint);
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

		private void ServerLookup(IAsyncResult ar)
		{
			string answer = null;
			try
			{
				// EndReceive fills _ipClientPoint with the sender's endpoint.
				var bytes = _udpClient.EndReceive(ar, ref _ipClientPoint);

				answer = Encoding.ASCII.GetString(bytes);
			}
			catch (ObjectDisposedException)
			{
				//app is quitting
				return;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				try
				{
					// The finally block re-arms the receive even after a failed read, so one bad
					// datagram does not stop listening.
					_udpClient.BeginReceive(ServerLookup, null);
				}
				catch (ObjectDisposedException)
				{
					//app is quitting
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			// answer stays null when the read failed, so there is nothing to parse.
			if (answer == null)
			{
				return;
			}

			try
			{
				Debug.Log(answer);

				var result = JsonReader.Deserialize<RvolutionNetworkAnalyseResult>(answer);
				var ip = CleanLocation(result.IpAdress);
				lock (_lock)
				{
					if (!_playerDiscovered.ContainsKey(ip))
					{
						_playerDiscovered.Add(ip, new Player4KInfoResult { Ip = ip, Name = result.FriendlyName, PlayerModel = result.ModelName });
					}
				}
			}
            catch (ObjectDisposedException)
            {
                //app is quitting
            }
            catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private uint CleanLocation(string ipBase)
		{
			return BitConverter.ToUInt32(IPAddress.Parse(ipBase).GetAddressBytes(), 0);
		}
	}
}
