using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.Business.Results;
using UnityEngine;

namespace Assets.Scripts.Business.NetworkAnalyses
{
	public partial class UPnPNetworkAnalyse
	{
		protected readonly IPAddress _address;
		protected readonly UdpClient _udpClient;

		protected IPEndPoint _ipBroadcastPoint;
		protected IPEndPoint _ipClientPoint;
		private readonly object _lock = new object();
		private readonly List<Player4KInfoResult> _playerDiscovered = new List<Player4KInfoResult>();
		public Player4KInfoResult[] PlayerDiscovered
		{
			// Returns a copy, so callers can keep it while the list is cleared or refilled.
			get { return _playerDiscovered.ToArray(); }
		}
		public int Port { get; private set; }

		public UPnPNetworkAnalyse()
		{
			Port = 1900;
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

				lock(_lock)
				{
					_playerDiscovered.Clear();
				}
				
				_udpClient.MulticastLoopback = true;
				_udpClient.EnableBroadcast = true;
				_udpClient.JoinMulticastGroup(_address);
				_ipBroadcastPoint = new IPEndPoint(IPAddress.Broadcast, Port);
				_udpClient.BeginReceive(ServerLookup, null);

				var bytes = GetSearchDeviceRequest(_address, Port, "MediaRenderer");
				_udpClient.Send(bytes, bytes.Length, _ipBroadcastPoint);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private byte[] GetSearchDeviceRequest(IPAddress destination, int port, string deviceType)
		{
			// For "MediaRenderer" the ST line becomes urn:schemas-upnp-org:device:MediaRenderer:1.
			// Under SSDP, MX: 3 asks devices to spread their replies over up to 3 seconds.
			var msgSearch = string.Format("M-SEARCH * HTTP/1.1\r\nHOST: {0}:{1}\r\nST: urn:schemas-upnp-org:device:{2}:1\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\n\r\n", destination, port, deviceType);
            return Encoding.UTF8.GetBytes(msgSearch);
		}

		public void Close()
		{
			try
			{
				_udpClient.Close();
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}

		private uint CleanLocation(string urlBase)
		{
			var location = Regex.Match(urlBase, @"http:\/\/(.*):");
			if (location.Success)
			{
				return BitConverter.ToUInt32(IPAddress.Parse(location.Result("$1")).GetAddressBytes(), 0);
			}

			return 0;
		}
	}
}
