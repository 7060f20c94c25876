// Stands in for the maker's separate API library (Rvolution.Api.Common): the few types with logic,
// written from what their callers in src/ expect.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rvolution.Api.Common.Results
{
    /// <summary>
    /// One entry of a folder browser: a device, share, drive or folder, with how to browse it.
    /// </summary>
    public class FolderInfo
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string DisplayName { get; set; }
        public string Workgroup { get; set; }
        public FolderInfoType FolderInfoType { get; set; }
        public BrowseStorageMethod BrowseStorageMethod { get; set; }
        public DeviceTypeEnum DeviceTypeEnum { get; set; }

        /// <summary>
        /// Builds an entry; the display name starts as the name, callers overwrite it where a
        /// friendlier one is known.
        /// </summary>
        public static FolderInfo Create(string name, string path, FolderInfoType folderInfoType, BrowseStorageMethod browseStorageMethod, string workgroup = null)
        {
            return new FolderInfo
            {
                Name = name,
                Path = path,
                DisplayName = name,
                Workgroup = workgroup,
                FolderInfoType = folderInfoType,
                BrowseStorageMethod = browseStorageMethod,
            };
        }
    }
}

namespace Rvolution.Api.Common.Helpers
{
    /// <summary>
    /// Names the cloud servers a client of a given version may be attributed to, in the order
    /// they are tried.
    /// </summary>
    public class CloudServerAttributionHelper
    {
        /// <summary>
        /// The one cloud host this run is given (RVOLUTION_CLOUD, 127.0.0.1 when unset), whatever
        /// the cloud's version: the maker's servers can't be had here.
        /// </summary>
        public List<string> GetCloudServersUrlList(Version cloudVersion)
        {
            return new List<string> { Environment.GetEnvironmentVariable("RVOLUTION_CLOUD") ?? "127.0.0.1" };
        }
    }
}

namespace Rvolution.Api.Common
{
    /// <summary>
    /// A network share of this machine: its name, the local folder it exposes and its type
    /// (0 is a plain disk share).
    /// </summary>
    public class Share
    {
        public string NetName { get; set; }
        public string LocalPath { get; set; }
        public int ShareType { get; set; }
    }

    /// <summary>
    /// The shares of this machine, to map a local folder to its network (UNC) path. Shares are
    /// listed by the Windows share API, which this stand-in does not have: the list starts empty,
    /// so no folder maps to a share and callers take their no-share branch.
    /// </summary>
    public class ShareCollection
    {
        private readonly List<Share> _shares = new List<Share>();

        /// <summary>
        /// The share whose local folder holds the path (the deepest one), or null.
        /// </summary>
        public Share PathToShare(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var full = path.TrimEnd('\\', '/');
            return _shares
                .Where(k => !string.IsNullOrEmpty(k.LocalPath) && (full.Equals(k.LocalPath.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase)
                    || full.StartsWith(k.LocalPath.TrimEnd('\\', '/') + "\\", StringComparison.OrdinalIgnoreCase)))
                .OrderByDescending(k => k.LocalPath.Length)
                .FirstOrDefault();
        }

        /// <summary>
        /// \\machine\share\rest for a path under a share, or null when no share holds it.
        /// </summary>
        public string PathToUnc(string path)
        {
            var share = PathToShare(path);
            if (share == null)
            {
                return null;
            }

            var rest = path.TrimEnd('\\', '/').Substring(share.LocalPath.TrimEnd('\\', '/').Length).TrimStart('\\');
            var unc = @"\\" + Environment.MachineName + @"\" + share.NetName;
            return rest.Length == 0 ? unc : unc + @"\" + rest;
        }
    }
}

namespace Rvolution.Api.Common
{
    public partial class Button
    {
        /// <summary>
        /// Copies every value of the other button into this one, so a refreshed button from the
        /// server updates the instance the menus hold.
        /// </summary>
        public void FillFrom(Button other)
        {
            if (other == null)
            {
                return;
            }

            foreach (var property in typeof(Button).GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    property.SetValue(this, property.GetValue(other));
                }
            }
        }
    }
}
