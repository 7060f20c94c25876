/*
 * A Unity singleton that removes duplicate picture downloads. Each request has a key: the URL, the
 * hash with its size, or the thumbnail hash. A download coroutine starts only if that key is not
 * already registered, and every caller then polls once per frame until the key leaves the set.
 * Download coroutines hold a PictureDownloadTask in a using block, which adds the key when created
 * and removes it when disposed. Network fetches and file writes run on worker threads through
 * ThreadedMethod while the coroutine waits. Instance is assigned in Awake, so it is null before
 * the component awakes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Business.Pictures
{
    public class PictureDownloadManager : MonoBehaviour
    {
        private static readonly object Lock = new object();
    	private static readonly object ListLock = new object();
		private static PictureDownloadManager _instance;
		/// <summary>
		/// Keys of downloads in progress. A key stays here from the creation of its
		/// PictureDownloadTask until its Dispose.
		/// </summary>
		private HashSet<string> _picturesDownloading = new HashSet<string>();

		public void RegisterDownload(string url)
		{
			_picturesDownloading.Add(url);
		}

		public void UnRegisterDownload(string url)
		{
			_picturesDownloading.Remove(url);
		}

		public bool IsPictureAlreadyDownloading(string url)
		{
			return _picturesDownloading.Contains(url);
		}

		public static PictureDownloadManager Instance
		{
			get
			{
				lock (Lock)
				{
					return _instance;
				}
			}
		}

		public HashSet<string> PicturesDownloading
		{
			get
			{
				lock (ListLock)
				{
					return _picturesDownloading;
				}
			}
		}

		private void Awake()
		{
			_instance = this;
		}

        /// <summary>
        /// A second caller with the same url only waits and its dest is ignored, so both callers
        /// must expect the same file.
        /// </summary>
        public IEnumerator AskDownloadFromUrl(string url, string dest, bool showLoadingBar = false)
		{
			// StartCoroutine runs the new coroutine up to its first yield at once, so the key is
			// registered before WaitDownloadOverEnumerator first checks it.
			if (!IsPictureAlreadyDownloading(url))
			{
				StartCoroutine(DownloadPictureFromUrl(url, dest, showLoadingBar));
			}

			yield return WaitDownloadOverEnumerator(url);
		}

        public IEnumerator AskDownloadFromRvolutionServer(string hash, int width, int height, string dest, bool showLoadingBar = false)
		{
			// Hash "ab12" at 320x180 gives "ab12_320x180", so each size of the same picture
			// downloads separately.
			var key = string.Format("{0}_{1}x{2}", hash, width, height);
			if (!IsPictureAlreadyDownloading(key))
			{
				StartCoroutine(DownloadPictureFromRvolutionServer(hash, width, height, dest, showLoadingBar));
			}

            yield return WaitDownloadOverEnumerator(key);
		}

		private IEnumerator DownloadPictureFromUrl(string url, string dest, bool showLoadingBar)
		{
			using (new PictureDownloadTask(url))
			{
                byte[] bytes = null;
				// bytes is written on the worker thread and read only after WaitThreadOver
				// completes.
				var resumeComponent = new ThreadedMethod(() =>
				    {
				        var helper = new WebRequestHelper();
				        if (showLoadingBar)
				        {
				            long size = 0;
				            helper.OnStart += l => size = l;
				            // size stays 0 until OnStart reports the total length.
				            helper.OnProgress += l => LoadingBarComponent.Instance.SetLoadingBarValue(l, size);
				        }

				        bytes = helper.GetData(url, timeout:30000);
				    });

				yield return resumeComponent.WaitThreadOver();
				
				// The write happens inside the using block, so the key is removed only once the
				// file is on disk and waiters can read dest.
				yield return WriteBytesInCache(dest, bytes);
			}
		}

		private IEnumerator DownloadPictureFromRvolutionServer(string hash, int width, int height, string dest, bool showLoadingBar)
		{
            byte[] bytes = null;
			var key = string.Format("{0}_{1}x{2}", hash, width, height);
			using (new PictureDownloadTask(key))
			{
				// The callback stores the data; bytes stays null if it is never invoked.
				yield return VelmeLin.GetPictureFromRvolutionServer(hash, width, height, showLoadingBar , data => bytes = data);
				yield return WriteBytesInCache(dest, bytes);
			}
		}

		private IEnumerator WriteBytesInCache(string dest, byte[] bytes)
		{
			string error = null;
			var resumeComponent = new ThreadedMethod(() =>
				{
					// Null bytes from a failed download write nothing and leave any existing file
					// at dest untouched.
					if (bytes != null)
					{
						try
						{
							var directoryName = Path.GetDirectoryName(dest);
							if (!Directory.Exists(directoryName))
							{
								Directory.CreateDirectory(directoryName);
							}

							File.WriteAllBytes(dest, bytes);
						}
						catch (System.Exception e)
						{
							// Only the message is kept; it is logged after the worker thread
							// finishes.
							error = e.Message;
						}
					}
				});

		    yield return resumeComponent.WaitThreadOver();
            
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError(error);
            }
        }

		private IEnumerator WaitDownloadOverEnumerator(string url)
		{
			// Returns at once if the key is not registered; otherwise it yields one frame per
			// check.
			while (IsPictureAlreadyDownloading(url))
			{
				yield return null;
			}
		}

		public IEnumerator AskDownloadFavouriteSceneThumbnail(string thumbnailHash, string dest, bool showLoadingBar = false)
		{
			// Keyed by the bare thumbnail hash, so it shares the set with URL and sized-hash keys.
			if (!IsPictureAlreadyDownloading(thumbnailHash))
			{
				StartCoroutine(DownloadThumbnail(thumbnailHash, dest, showLoadingBar));
			}

			yield return WaitDownloadOverEnumerator(thumbnailHash);
		}

		private IEnumerator DownloadThumbnail(string thumbnailHash, string dest, bool showLoadingBar)
		{
            byte[] bytes = null;
			using (new PictureDownloadTask(thumbnailHash))
			{
				yield return RvolutionCloudClient.GetFavouriteSceneThumbnail(thumbnailHash, showLoadingBar, data => bytes = data);
				yield return WriteBytesInCache(dest, bytes);
			}
		}
	}

	/// <summary>
	/// Registers the key on construction and removes it on Dispose, in PictureDownloadManager's set
	/// or in the holder given. Use it only in a using block so waiters are released.
	/// </summary>
	public class PictureDownloadTask : System.IDisposable
	{
		private string _url;
		private DownloadsListHolder _holder;

		/// <summary>
		/// Needs PictureDownloadManager.Instance to be set, which happens in Awake.
		/// </summary>
		public PictureDownloadTask(string url)
		{
			_url = url;
			PictureDownloadManager.Instance.RegisterDownload(_url);
		}

		public PictureDownloadTask(string url, DownloadsListHolder holder)
		{
			_url = url;
			_holder = holder;
			_holder.RegisterDownload(_url);
		}

		/// <summary>
		/// Removes the key from the holder if one was given, and otherwise from the manager's set.
		/// </summary>
		public void Dispose()
		{
			if (_holder != null)
			{
				_holder.UnRegisterDownload(_url);
				return;
			}
			PictureDownloadManager.Instance.UnRegisterDownload(_url);
		}
	}
}
