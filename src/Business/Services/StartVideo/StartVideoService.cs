/*
 * Tracks the media handed off for playback and whether Unity is paused for it; SetMedia(null)
 * clears both. StopPlayBack presses BACK on the local player up to nbTries times, stopping early
 * once SetMedia(null) has been called. It then reports whether any media is still running.
 */
using System;
using System.Collections;
using System.Threading;

namespace Assets.Scripts.Business.Services.StartVideo
{
	public static class StartVideoService
	{
		public static string MediaToDisplay { get; private set; }
		public static bool UnityIsPaused { get; private set; }

		public static void SetMedia(string mediaToDisplay)
		{
			MediaToDisplay = mediaToDisplay;
            UnityIsPaused = mediaToDisplay != null;
		}

		public static bool IsVideoAlreadyRunning()
		{
			// An empty string counts as not running here, although SetMedia("") still sets
			// UnityIsPaused.
			return !String.IsNullOrEmpty(MediaToDisplay);
		}

        public static bool IsSameVideoRunning(string uiMediaPath)
	    {
	        return uiMediaPath != null && uiMediaPath.Equals(MediaToDisplay);
	    }

		public static IEnumerator StopPlayBack(int nbTries, Action<bool> onResult)
		{
			int tries = 0;
			while (UnityIsPaused && tries < nbTries)
			{
				// Only Target is set; VirtualRemoteModel must already select a model, or Api is
				// null.
				RvolutionRemoteControlClient.Target = "127.0.0.1";
                var enumerator = RvolutionRemoteControlClient.Press("BACK", 3, null);
                while (enumerator.MoveNext())
                {
                    yield return null;
                }

				// Blocks the thread running the coroutine for one second between presses.
				Thread.Sleep(1000);
				tries++;
			}

            if (onResult != null)
            {
                onResult(!IsVideoAlreadyRunning());
            }
		}
	}
}
