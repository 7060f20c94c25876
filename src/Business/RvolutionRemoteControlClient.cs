/*
 * Sends remote-control commands to a player as HTTP GET requests. Api builds the base URL from
 * Target and VirtualRemoteModel, so both must be set before Press, which appends the command text.
 * Get runs the request on a worker thread through ThreadedMethod, waits in the coroutine, then
 * reports Success or ErrorTimeout to the optional callback.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business
{
	class RvolutionRemoteControlClient
	{
		/// <summary>
		/// Port 8080 is part of this format; the DolbyVision format uses Target as given.
		/// </summary>
		private const string requestformat = "http://{0}:8080/remoteCmd?id=0&command=";
		private const string requestformatDolbyVision = "http://{0}/cgi-bin/do?cmd=ir_code&ir_code=";

		public static string Api
		{
			get
			{
				switch (VirtualRemoteModel)
				{
					case "RemoteDolbyVision":
						return String.Format(requestformatDolbyVision, Target);
					case "Remote4k":
					case "RemoteHDR":
						return String.Format(requestformat, Target);
				}
				// An unknown model gives null, and null plus the command is just the command,
				// which is then requested as the URL.
				return null;
			}
		}

		public static string Target { get; set; }
		public static string VirtualRemoteModel { get; set; }

		public static IEnumerator Press(string command, int timeout, Action<ErrorCode> onResult = null)
		{
			return Get(Api, command, timeout, onResult);
		}

		public static IEnumerator SendCustomCommand(string url, int timeout)
		{
			return Get(url, timeout, null);
		}

		private static IEnumerator Get(string api, string function, int timeout, Action<ErrorCode> onResult)
		{
			return Get(api + function, timeout, onResult);
		}

		private static IEnumerator Get(string url, int timeout, Action<ErrorCode> onResult)
		{
			var sw = new Stopwatch();
			sw.Start();

			byte[] response = null;
			var resumeComponent = new ThreadedMethod(() =>
			{
				var helper = new WebRequestHelper();
				// timeout is in seconds here; 3 becomes 3000 for the helper.
				response = helper.GetData(url, timeout: timeout*1000);
			});
			yield return resumeComponent.WaitThreadOver();

			sw.Stop();
			if(response == null)
			{
				// A null response is logged as a timeout only once the whole timeout has elapsed;
				// either way it is reported to the caller as a failed request.
				if (sw.Elapsed.TotalSeconds >= timeout)
				{
					Debug.LogWarning("Timeout : " + url);
				}
				else
				{
					Debug.LogWarning(url + " : " + sw.Elapsed + " Error : " + true);
				}
				// Fast failures are also reported as ErrorTimeout, since the code cannot tell them
				// apart.
				if (onResult != null) onResult(ErrorCode.ErrorTimeout);
				yield break;
            }

			Debug.LogWarning(url + " : " + sw.Elapsed + " Error : " + (response == null));
			if (onResult != null) onResult(ErrorCode.Success);
		}
	}
}
