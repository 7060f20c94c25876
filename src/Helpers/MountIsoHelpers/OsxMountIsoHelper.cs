using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers.MacHelpers;
using UnityEngine;

namespace Assets.Scripts.Helpers.MountIsoHelpers
{
    /// <summary>
    /// Mounts disc images with hdiutil, each on a folder of its own under the persistent data
    /// folder. Outside macOS hdiutil is missing and every mount fails.
    /// </summary>
    public class OsxMountIsoHelper : MonoBehaviour
    {
        public static OsxMountIsoHelper Instance { get; private set; }

        private readonly List<string> _mountPoints = new List<string>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The folder an image is mounted on: its name and the start of the SHA-1 of its path,
        /// so two images of the same name in different folders do not meet.
        /// </summary>
        public static string GetMountPointFromIsoPath(string isoPath)
        {
            var name = PathHelper.GetFileNameWithoutExtension(isoPath) + "_" + Sha1Helper.ComputeSHA1FromUTF8(isoPath).Substring(0, 8);
            return Path.Combine(Application.persistentDataPath, "MountedIsos", name);
        }

        /// <summary>
        /// Gives the mount folder, or null when hdiutil failed.
        /// </summary>
        public string MountIso(string isoPath)
        {
            var mountPoint = GetMountPointFromIsoPath(isoPath);
            if (_mountPoints.Contains(mountPoint) && Directory.Exists(mountPoint) && Directory.EnumerateFileSystemEntries(mountPoint).Any())
            {
                return mountPoint;
            }

            Directory.CreateDirectory(mountPoint);
            if (OSXSystemCallsHelper.RunCommand("hdiutil", "attach", "-readonly", "-nobrowse", "-mountpoint", mountPoint, isoPath) == null)
            {
                Directory.Delete(mountPoint);
                return null;
            }

            _mountPoints.Add(mountPoint);
            return mountPoint;
        }

        /// <summary>
        /// Detaches the image mounted on the folder holding this path, if this helper mounted it.
        /// </summary>
        public void UnmountIso(string mountedPath)
        {
            if (mountedPath == null)
            {
                return;
            }

            var mountPoint = _mountPoints.FirstOrDefault(k => mountedPath == k || mountedPath.StartsWith(k + Path.DirectorySeparatorChar));
            if (mountPoint == null)
            {
                return;
            }

            if (OSXSystemCallsHelper.RunCommand("hdiutil", "detach", mountPoint, "-force") != null)
            {
                _mountPoints.Remove(mountPoint);
                if (Directory.Exists(mountPoint) && !Directory.EnumerateFileSystemEntries(mountPoint).Any())
                {
                    Directory.Delete(mountPoint);
                }
            }
        }
    }
}
