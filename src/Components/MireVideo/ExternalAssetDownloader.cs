/*
 * Downloads a file from a URL to a local path while driving a progress slider. DownloadVideo
 * cancels any running download, asks the server for the size with a HEAD request, then starts an
 * asynchronous download into the destination path plus "tmp" and returns without waiting. Callers
 * wait with WaitUntilDownloadFinished and then check IsCanceled. On success the temporary file is
 * renamed to the destination. Errors and cancellation go through CancelDownload, which deletes the
 * temporary file and marks the download both finished and cancelled, so a waiting caller is
 * released on failure too.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.MireVideo
{
    public class ExternalAssetDownloader : MonoBehaviour
    {
        [SerializeField] private Slider _downloadSlider;

        private bool _downloadTerminated;
        private bool _canceled;
        private WebClient _webClient;
        private string _currentPath;

        public IEnumerator DownloadVideo(string url, string destination)
        {
            // Only one download runs at a time; a previous one is cancelled and its temporary file
            // removed.
            if (_webClient != null)
            {
                CancelDownload();
            }

            try
            {
                var webRequest = WebRequest.Create(url);
                // HEAD fetches only the headers; GetResponse runs synchronously on the calling
                // thread.
                webRequest.Method = "HEAD";

                float fileSize;
                using (var webResponse = webRequest.GetResponse())
                {
                    // A missing Content-Length header makes float.Parse throw, and the catch below
                    // handles it like any request failure.
                    fileSize = float.Parse(webResponse.Headers.Get("Content-Length"));
                }

                _currentPath = destination;
                // The flags are reset only after the HEAD request succeeds, so a failure there
                // leaves them as CancelDownload set them.
                _downloadTerminated = false;
                _canceled = false;
                _webClient = new WebClient();
                _webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(OnDownloadCompleated);
                _webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
                // Data goes into a temporary file beside the destination, so the destination
                // appears only once the download completes.
                _webClient.DownloadFileAsync(new Uri(url), _currentPath + "tmp");
            }
            catch (Exception exception)
            {
                NotifyError("MireVideo.Error", exception.Message);
                yield break;
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs arguments)
        {
            // ProgressPercentage runs from 0 to 100 and is scaled to a fraction, so 45 gives 0.45.
            _downloadSlider.value = arguments.ProgressPercentage / 100f;
        }

        /// <summary>
        /// The error path runs only when the download was not cancelled. A cancelled completion
        /// returns without renaming, since CancelDownload has already cleaned up and marked the
        /// download as finished.
        /// </summary>
        private void OnDownloadCompleated(object sender, System.ComponentModel.AsyncCompletedEventArgs arguments)
        {
            if (arguments.Cancelled)
            {
                return;
            }
            // CancelDownload runs here and again inside NotifyError; the second call finds the
            // client and path already cleared and only sets the flags again.
            if (arguments.Error != null && !arguments.Cancelled)
            {
                CancelDownload();
                NotifyError("MireVideo.Error", arguments.Error.Message);
                return;
            }
            // Relies on _currentPath still holding the destination; CancelDownload clears it.
            File.Move(_currentPath + "tmp", _currentPath);
            // Releases WaitUntilDownloadFinished with _canceled still false.
            _downloadTerminated = true;
        }

        private void NotifyError(string messageType, string error)
        {
            // Shows the notification for messageType and logs the error text.
            NotificatorComponent.Instance.Show(messageType, NotificationType.Error);
            Debug.LogError(error);
            CancelDownload();
        }

        public void CancelDownload()
        {
            if (_webClient != null)
            {
                // CancelAsync raises the completion event with Cancelled set, and
                // OnDownloadCompleated ignores that event.
                _webClient.CancelAsync();
            }
            // The client reference is dropped at once, so a new DownloadVideo can start without
            // waiting for that event.
            _webClient = null;

            if (_currentPath != null && File.Exists(_currentPath + "tmp"))
            {
                File.Delete(_currentPath + "tmp");
            }
            _currentPath = null;

            // Both flags are set so waiters stop and can tell a cancelled or failed download from
            // a finished one.
            _canceled = true;

            _downloadTerminated = true;
        }

        public IEnumerator WaitUntilDownloadFinished()
        {
            // Polls once per frame.
            while (!_downloadTerminated)
            {
                yield return null;
            }
        }

        public bool IsCanceled()
        {
            return _canceled;
        }
    }
}
