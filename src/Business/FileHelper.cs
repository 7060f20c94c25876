/*
 * Finds the configured folder that a media path belongs to, using the folder list captured from
 * settings when the helper is constructed.
 */
using System;
using System.Linq;

using Assets.Scripts.Components;
using Assets.Scripts.Framework;

using Rvolution.Api.Common;

namespace Assets.Scripts.Business
{
    public class FileHelper
    {
        private readonly Folder[] _folders;

        public FileHelper()
        {
            _folders = RvolutionBusiness.Instance.Settings.Folders;
        }

        /// <summary>
        /// Picks the longest configured path that mediaPath starts with (case-sensitive), so
        /// "D:\Films\HD" beats "D:\Films" for "D:\Films\HD\a.mkv". Returns null when nothing
        /// matches or no folders exist.
        /// </summary>
        public Folder GetFolderFor(string mediaPath)
        {
            if(_folders == null || _folders.Length == 0)
            {
                return null;
            }

            var allMatchingFolders = _folders.Where(k => k.Path != null && mediaPath.StartsWith(k.Path));
            var arrayFolder = allMatchingFolders.ToArray();
            return arrayFolder.Where(k2 => k2.Path.Length == arrayFolder.Max(k => k.Path.Length)).FirstOrDefault();
        }
    }
}
