/*
 * Auth-sequence step for clearing cached mire video files: DoWork resets the context's connect
 * error and then waits on CheckMireFiles, which ends at once. The private methods form a per-file
 * check. The element tree under _rootMireVideoElement is flattened into a dictionary keyed by
 * name. A local file with no matching name is deleted. A file with a match is deleted when its
 * creation time is older than the Last-Modified header returned by a HEAD request to the server
 * copy. GetMessage returns an empty string.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Components.MireVideo;
using Assets.Scripts.Business.MireVideo;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    internal class MireVideoClearCacheAuthStep : IAuthStep
    {
        /// <summary>
        /// Root of the element tree that ConstructDictionnary walks; it must be non-null before a
        /// file check runs, since the walk reads its Name.
        /// </summary>
        private MireVideoElement _rootMireVideoElement;

        /// <summary>
        /// Elements keyed by Name; the first element seen with a name is kept and later ones with
        /// the same name are skipped.
        /// </summary>
        private Dictionary<string, MireVideoElement> _mireVideoElements = new Dictionary<string, MireVideoElement>();

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;

            yield return CheckMireFiles();
        }

        private IEnumerator CheckMireFiles()
        {
            yield break;
        }

        private IEnumerator CheckIfLocalFileIsOutdatedOrDeleted(string file)
        {
            var fileInfo = new FileInfo(file);
            // The whole tree is walked again on every call, but names already present are skipped,
            // so repeated calls add nothing new.
            ConstructDictionnary(fileInfo.Name, _rootMireVideoElement);

            MireVideoElement element = null;

            if (_mireVideoElements.ContainsKey(fileInfo.Name))
            {
                element = _mireVideoElements[fileInfo.Name];
            }

            if (element != null)
            {
                CheckDateLastModification(element, fileInfo);
            }
            else
            {
                DeleteMireFile(fileInfo.FullName);
            }

            yield return null;
        }

        private void CheckDateLastModification(MireVideoElement element, FileInfo fileInfo)
        {
            // The server copy's address joins the MireVideoComponent prefix with the element's
            // Path; HEAD asks for headers only.
            var request = System.Net.WebRequest.Create(System.IO.Path.Combine(MireVideoComponent.GetPrefix(), element.Path));
            request.Method = "HEAD";

            using (var response = request.GetResponse())
            {
                var lastModifiedString = response.Headers.Get("Last-Modified");

                // Parses the HTTP date form (day name, day, month, year, time, literal GMT) as
                // UTC; a missing header or any other format makes ParseExact throw, and nothing in
                // this method catches it.
                var lastDateModificationServer = System.DateTime.ParseExact(
                    lastModifiedString,
                    "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                    System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat,
                    System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);

                // The file's creation time, not its last write time, is compared; a negative
                // result means the local copy predates the server change.
                if (System.DateTime.Compare(File.GetCreationTimeUtc(fileInfo.FullName), lastDateModificationServer) < 0)
                {
                    DeleteMireFile(fileInfo.FullName);
                }
            }
        }

        private void ConstructDictionnary(string fileName, MireVideoElement source)
        {
            if (!_mireVideoElements.ContainsKey(source.Name))
            {
                _mireVideoElements.Add(source.Name, source);
            }

            if (source.Children != null && source.Children.Any())
            {
                foreach (var sc in source.Children)
                {
                    ConstructDictionnary(fileName, sc);
                }
            }
        }

        /// <summary>
        /// Delete failures are logged and not rethrown, so the caller carries on.
        /// </summary>
        private void DeleteMireFile(string filename)
        {
            try
            {
                File.Delete(filename);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return "";
        }
    }
}
