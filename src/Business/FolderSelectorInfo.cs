/*
 * Describes one folder selector entry: display name, path, entry type and the FolderInfo behind
 * it. The first two constructors build a FolderInfo from the name and path with network browsing.
 * The third takes an existing FolderInfo and derives the entry type from its FolderInfoType.
 */
using Assets.Scripts.Framework;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Business
{
    public class FolderSelectorInfo
    {
        /// <summary>
        /// The FolderInfo type is always LocalDisk here, whatever selector type is passed.
        /// </summary>
        public FolderSelectorInfo(string name, string path, FolderSelectorEntryType folderSelectorType)
        {
            this.Name = name;
            this.Path = path;
            this.FolderSelectorType = folderSelectorType;
            this.FolderInfo = FolderInfo.Create(name, path, FolderInfoType.LocalDisk, BrowseStorageMethod.Network, null);
        }

        /// <summary>
        /// Same as above, with a caller-chosen FolderInfoType.
        /// </summary>
        public FolderSelectorInfo(string name, string path, FolderSelectorEntryType folderSelectorType, FolderInfoType folderInfoType)
        {
            this.Name = name;
            this.Path = path;
            this.FolderSelectorType = folderSelectorType;
            this.FolderInfo = FolderInfo.Create(name, path, folderInfoType, BrowseStorageMethod.Network, null);
        }
        
        /// <summary>
        /// Name and Path are copied from folderInfo, and a null argument throws
        /// NullReferenceException. Network maps to SharedFolder and Rvolution to RvolutionShare. A
        /// FolderInfoType matched by no case leaves FolderSelectorType at its default value.
        /// </summary>
        public FolderSelectorInfo(FolderInfo folderInfo)
        {
            this.FolderInfo = folderInfo;

            this.Name = folderInfo.Name;
            this.Path = folderInfo.Path;

            switch (folderInfo.FolderInfoType)
            {
                case FolderInfoType.LocalDrives:
                    this.FolderSelectorType = FolderSelectorEntryType.LocalDrives;
                    break;
                case FolderInfoType.Rvolution:
                    this.FolderSelectorType = FolderSelectorEntryType.RvolutionShare;
                    break;
                case FolderInfoType.Device:
                    this.FolderSelectorType = FolderSelectorEntryType.Device;
                    break;
                case FolderInfoType.Network:
                    this.FolderSelectorType = FolderSelectorEntryType.SharedFolder;
                    break;
                case FolderInfoType.Folder:
                    this.FolderSelectorType = FolderSelectorEntryType.Folder;
                    break;
                case FolderInfoType.LocalDisk:
                    this.FolderSelectorType = FolderSelectorEntryType.LocalDisk;
                    break;
            }
        }

        public string Name;
        public string Path;
        public FolderInfo FolderInfo;
        public FolderSelectorEntryType FolderSelectorType;
    }
}
