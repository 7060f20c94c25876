using System.Collections.Generic;

namespace Assets.Scripts.Business.Pictures
{
    /// <summary>
    /// Holds the list of pending downloads.
    /// </summary>
    public class DownloadsListHolder
    {
        public int Count { get; private set; }
        private HashSet<string> _pendingDownloads;

        public DownloadsListHolder()
        {
            _pendingDownloads = new HashSet<string>();
            Count = 0;
        }

        /// <summary>
        /// Registers the download in the pending list and increments the counter.
        /// </summary>
        /// <param name="url">The specific document name(and path) url</param>
        public void RegisterDownload(string url)
        {
            // A duplicate url is held once in the set, but the counter still goes up.
            _pendingDownloads.Add(url);
            Count++;
        }

        /// <summary>
        /// Unregisters the download from the pending list and decrements the counter.
        /// </summary>
        /// <param name="url">The specific document name(and path) url</param>
        public void UnRegisterDownload(string url)
        {
            // The counter goes down even when the url was not present.
            _pendingDownloads.Remove(url);
            Count--;
        }

        /// <summary>
        /// Returns true if the specific document is still pending.
        /// </summary>
        /// <param name="url">The specific document name(and path) url</param>
        /// <returns></returns>
        public bool IsDownloadPending(string url)
        {
            // The match is exact and case sensitive, so two spellings of the same url count as
            // different downloads.
            return _pendingDownloads.Contains(url);
        }
    }
}
