using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;

namespace Assets.Scripts.Business.Pictures
{
    /// <summary>
    /// This class manages every picture download. It lets other classes not use DataComponent.
    /// </summary>
    public class RvolutionPictureDownloadManager : MonoBehaviour
    {
        /// <summary>
        /// This holder allows to know how much pending downloads there is, and if a specific picture is in this download queue.
        /// </summary>
        private DownloadsListHolder _pendingDownloads;

        /// <summary>
        /// Lock used when we want to access the current instance.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// Lock used when we want to access the pending list.
        /// </summary>
        private static readonly object ListLock = new object();

        /// <summary>
        /// Set in Start, so Instance returns null until this component's Start has run.
        /// </summary>
        private static RvolutionPictureDownloadManager _instance;

        public static RvolutionPictureDownloadManager Instance
        {
            get
            {
                lock (Lock)
                {
                    return _instance;
                }
            }
        }

        public DownloadsListHolder PendingDownloads
        {
            get
            {
                // The lock guards only the read of the reference. Calls made afterwards on the
                // holder run outside it.
                lock (ListLock)
                {
                    return _pendingDownloads;
                }
            }
        }

        public int DownloadCount
        {
            // Counts register calls, not distinct keys, so it can differ from the number of keys
            // held.
            get { return PendingDownloads.Count; }
        }

        /// <summary>
        /// At Start, initialize the instance to this and initializes the pending downloads list and the download counter. 
        /// </summary>
        private void Start()
        {
            _instance = this;
            // Created in Start, so callers that run before Start will find PendingDownloads null.
            _pendingDownloads = new DownloadsListHolder();
        }

        /// <summary>
        /// Resets the manager by re-instantiation the pendingDownloads list.
        /// </summary>
        public void ResetManager()
        {
            // Swaps in an empty holder. Waiters on earlier keys then see them as not pending and
            // stop waiting.
            _pendingDownloads = new DownloadsListHolder();
        }

        /// <summary>
        /// This enumerator lets you ask for a picture from url.
        /// If there is already a download for this url, just wait.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dest">Destination filename</param>
        /// <param name="showLoadingBar">Show loading bar ?</param>
        /// <returns></returns>
        public IEnumerator AskDownloadFromUrl(string url, string dest, bool showLoadingBar = false)
        {
            // A second caller for the same key starts no new download and only waits on the first
            // one.
            if (!PendingDownloads.IsDownloadPending(url))
            {
                // Not yielded on, so the wait below is what holds the caller back until the key
                // leaves the pending set.
                StartCoroutine(DownloadPictureFromUrl(url, dest, showLoadingBar));
            }
            yield return WaitDownloadOverEnumerator(url);
        }

        /// <summary>
        /// This enumerator lets you ask for a picture from rvolution server.
        /// If there is already a download for this url, just wait.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="dest">Destination filename</param>
        /// <param name="showLoadingBar">Show loading bar ?</param>
        /// <returns></returns>
        public IEnumerator AskDownloadFromRvolutionServer(string hash, int width, int height, string dest, bool showLoadingBar = false)
        {
            // This key must match the one built in DownloadPictureFromRvolutionServer. For example,
            // hash "ab", 128 by 64 gives "ab_128x64".
            var url = string.Format("{0}_{1}x{2}", hash, width, height);
            if (!PendingDownloads.IsDownloadPending(url))
            {
                StartCoroutine(DownloadPictureFromRvolutionServer(hash, width, height, dest, showLoadingBar));
            }
            yield return WaitDownloadOverEnumerator(url);
        }

        /// <summary>
        /// Download a picture from an url.
        /// Writes its bytes in the destination file(if is not null).
        /// Show a loading bar if wanted when waiting for the picture.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dest">Destination filename</param>
        /// <param name="showLoadingBar">Show loading bar -> LoadingBarComponent</param>
        /// <returns></returns>
        ///
        private IEnumerator DownloadPictureFromUrl(string url, string dest, bool showLoadingBar)
        {
            // The key given here is the same url that the Ask method checks and waits on.
            using (new PictureDownloadTask(url, PendingDownloads))
            {
                byte[] bytes = null;

                var c = new ThreadedMethod(() =>
                     {
                         var webRequest = new WebRequestHelper();
                         if (showLoadingBar)
                         {
                             long size = 0;
                             webRequest.OnStart += (l => size = l);
                             // The total size comes from OnStart, so progress values reported
                             // before it are set against zero.
                             webRequest.OnProgress += (l => LoadingBarComponent.Instance.SetLoadingBarValue(l,size));
                         }
                         // This runs on a worker thread. Bytes stay null if GetData gives nothing,
                         // and then no file is written.
                         bytes = webRequest.GetData(url);
                     });

                yield return c.WaitThreadOver();

                // This is still inside the using block, so the key stays pending until the file is
                // written.
                yield return WriteBytesInCache(dest, bytes);
            }
        }

        private IEnumerator DownloadPictureFromRvolutionServer(string hash, int width, int height, string dest, bool showLoadingBar)
        {
            byte[] bytes = null;
            // The key format must stay identical to the one in AskDownloadFromRvolutionServer, or
            // waiters never see it.
            using (new PictureDownloadTask(string.Format("{0}_{1}x{2}", hash, width, height), PendingDownloads))
            {
                yield return VelmeLin.GetPictureFromRvolutionServer(hash, width, height, showLoadingBar, data => bytes = data);

                yield return WriteBytesInCache(dest, bytes);

            }
        }

        /// <summary>
        /// Null bytes write nothing and log nothing. A failed write is logged but not thrown, so
        /// callers cannot tell success from failure.
        /// </summary>
        private IEnumerator WriteBytesInCache(string dest, byte[] bytes)
        {
            string error = null;
            var w = new ThreadedMethod(() =>
            {
                if (bytes != null)
                {
                    try
                    {
                        var path = Path.GetDirectoryName(dest);
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        // Overwrites any existing file at dest.
                        File.WriteAllBytes(dest, bytes);
                    }
                    catch (System.Exception ex)
                    {
                        // Only the message is kept. It is logged on the main thread once the
                        // worker thread is over.
                        error = ex.Message;
                    }
                }
            });

            yield return w.WaitThreadOver();

            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError(error);
            }
        }

        /// <summary>
        /// Wait until the download for the parameter url is over.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private IEnumerator WaitDownloadOverEnumerator(string url)
        {
            // Polls once per frame. This never ends if the key stays in the pending set.
            while (PendingDownloads.IsDownloadPending(url))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Downloads the favourite scene thumbnail from download server.
        /// </summary>
        /// <param name="thumbnailHash">The download server identifier</param>
        /// <param name="dest">The filename destination of the picture</param>
        /// <param name="showLoadingBar">Indicate if a loading bar has to be shown while downloading</param>
        /// <returns></returns>
        public IEnumerator AskDownloadFavouriteSceneThumbnail(string thumbnailHash, string dest, bool showLoadingBar = false)
        {
            // Thumbnails use the bare hash as their key, so they share the key space with plain
            // urls.
            if (!PendingDownloads.IsDownloadPending(thumbnailHash))
            {
                StartCoroutine(DownloadThumbnail(thumbnailHash, dest, showLoadingBar));
            }
            yield return WaitDownloadOverEnumerator(thumbnailHash);
        }

        /// <summary>
        /// Get the bytes of the thumbnail from the download server, and sends it to RvolutionPictureDownloadManager.WriteBytesInCache
        /// </summary>
        /// <param name="thumbnailHash">The download server Identifier</param>
        /// <param name="dest">The filename destination of the picture</param>
        /// <param name="showLoadingBar">Indicate if a loading bar has to be shown while downloading</param>
        /// <returns></returns>
        private IEnumerator DownloadThumbnail(string thumbnailHash, string dest, bool showLoadingBar)
        {
            byte[] bytes = null;
            using (new PictureDownloadTask(thumbnailHash, PendingDownloads))
            {
                // The write happens inside the using block, so waiters resume only after the file
                // is on disk.
                yield return RvolutionCloudClient.GetFavouriteSceneThumbnail(thumbnailHash, showLoadingBar, data => bytes = data);
                yield return WriteBytesInCache(dest, bytes);
            }
        }
    }
}
