/*
 * Locates the main media file inside a DVD or Blu-ray folder structure, labels its container, and
 * classifies a path as a disc folder, an ISO image or a plain single file.
 * GetTechnicalInformationFromAnalyse turns a folder into one file through GetBestFileInStructure.
 * That search tries IFO, VOB, CLPI and M2TS files in that order and takes the largest file of the
 * first kind found. The type checks go from folder layout, to ISO extension and size, to a
 * single-file default. IsBluray and IsDvd merge the folder and ISO variants, and every member is
 * static with no shared state.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    public static class AnalyseHelper
    {
        /// <summary>
        /// When the path is a folder it is swapped for the chosen file, and the container comes
        /// from that search. A folder with no matching file yields null, whose extension is also
        /// null, so the method returns early. For a plain file the container is the upper-cased
        /// extension without its dot, e.g. "movie.mkv" gives "MKV".
        /// </summary>
        public static void GetTechnicalInformationFromAnalyse(string contextualMediaPath, Guid mediaId, bool isForced)
        {
            string container = null;
            if (Directory.Exists(contextualMediaPath))
            {
                contextualMediaPath = GetBestFileInStructure(contextualMediaPath, out container);
            }

            var extension = Path.GetExtension(contextualMediaPath);

            if (String.IsNullOrWhiteSpace(extension))
                return;
            
            if (container == null)
                container = extension.Substring(1).ToUpper();

            // File
            GetMediaInfo(contextualMediaPath, mediaId, container, isForced);
        }

        private static void GetMediaInfo(string contextualMediaPath, Guid mediaId, string container, bool isForced)
        {
            var exist = File.Exists(contextualMediaPath);
        }

        /// <summary>
        /// Each helper in the ?? chain sets container to null before it returns null. The out value
        /// left behind therefore belongs to the helper whose file was returned, or is null when
        /// none matched.
        /// </summary>
        public static string GetBestFileInStructure(string path, out string container)
        {
            var files = new List<string>(DirectoryHelper.GetFiles(path, "*.*", SearchOption.AllDirectories));
            return GetBiggestFileFromIFO(files, out container)
                   ?? GetBiggestFileFromVOB(files, out container)
                   ?? GetBiggestFileFromCLPI(path, files, out container)
                   ?? GetBiggestFileFromM2TS(path, files, out container);
        }

        /// <summary>
        /// Leaves out the IFO and CLPI steps, so the result is a VOB or M2TS stream file rather
        /// than an index file.
        /// </summary>
        public static string GetBestVideoFileInStructure(string path, out string container)
        {
            var files = new List<string>(DirectoryHelper.GetFiles(path, "*.*", SearchOption.AllDirectories));
            return GetBiggestFileFromVOB(files, out container)
                   ?? GetBiggestFileFromM2TS(path, files, out container);
        }

        private static string GetBiggestFileFromVOB(List<string> files, out string container)
        {
            container = null;
            var bestFile = GetFileInfoFromBiggestFileWithExtension(files, ".vob");

            if (bestFile == null)
                return null;

            container = "DVD";
            return bestFile.FullName;
        }

        private static string GetBiggestFileFromCLPI(string filenameAndPath, List<string> files, out string container)
        {
            container = null;
            var bestFile = GetFileInfoFromBiggestFileWithExtension(files, ".clpi");

            if (bestFile == null)
                return null;

            
            // The 3D label depends on a case-sensitive "3D" anywhere in the folder path, not on
            // the file found.
            container = filenameAndPath.Contains("3D") ? "Blu-ray 3D" : "Blu-ray";
            return bestFile.FullName;
        }

        private static string GetBiggestFileFromM2TS(string filenameAndPath, List<string> files, out string container)
        {
            container = null;
            var bestFile = GetFileInfoFromBiggestFileWithExtension(files, ".m2ts");

            if (bestFile == null)
                return null;
            
            container = filenameAndPath.Contains("3D") ? "Blu-ray 3D" : "Blu-ray";
            return bestFile.FullName;
        }

        private static string GetBiggestFileFromIFO(List<string> files, out string container)
        {
            container = null;
            var bestFile = GetFileInfoFromBiggestFileWithExtension(files, ".ifo");

            if (bestFile == null)
                return null;

            // Takes the text before the last underscore of PathHelper's extension-less name and
            // appends "_1.vob", e.g. ...VTS_01_0 becomes ...VTS_01_1.vob. That file is returned
            // instead of the IFO when it exists.
            var ifoFullName = bestFile.FullName;
            var vobFilepath = Assets.Scripts.Framework.PathHelper.GetFileNameWithoutExtension(ifoFullName);
            var lastIndexOf = vobFilepath.LastIndexOf("_", StringComparison.Ordinal);

            var longest = vobFilepath.Substring(0, lastIndexOf);
            longest += "_1.vob";

            if (File.Exists(longest))
                ifoFullName = longest;

            container = "DVD";
            return ifoFullName;
        }

        /// <summary>
        /// Paths containing the upper-case text "BACKUP" are excluded, and the extension test
        /// ignores case. Among the rest, the first file whose length equals the maximum is
        /// returned. With no candidates the predicate never runs and FirstOrDefault returns null,
        /// which callers treat as no match.
        /// </summary>
        private static System.IO.FileInfo GetFileInfoFromBiggestFileWithExtension(List<string> files, string extensionToFind)
        {
            var filteredFiles = files
                .Where(k => !k.Contains("BACKUP"))
                .Where(k => k.EndsWith(extensionToFind, StringComparison.InvariantCultureIgnoreCase))
                .ToList();

            System.IO.FileInfo[] infos = filteredFiles
                .Select(file => new System.IO.FileInfo(file))
                .ToArray();

            return infos.FirstOrDefault(k => k.Length == infos.Max(m => m.Length));
        }

        public static long GetFileSizeInByte(string contextualMediaPath)
        {

            if (Directory.Exists(contextualMediaPath))
                return 0;

            var info = new System.IO.FileInfo(contextualMediaPath);
            return info.Length;
        }

        /// <summary>
        /// Folder layout is checked before the ISO test, and anything matching neither counts as
        /// StandardSingleFile.
        /// </summary>
        public static MediaFileType GetMediaFileType(string contextualMediaPath)
        {
            var mediaFileTypeFromFolder = GetMediaFileTypeFromFolder(contextualMediaPath);
            if (mediaFileTypeFromFolder != MediaFileType.Unknown)
                return mediaFileTypeFromFolder;

            var mediaFileTypeFromIso = GetMediaFileTypeFromIso(contextualMediaPath);
            if (mediaFileTypeFromIso != MediaFileType.Unknown)
                return mediaFileTypeFromIso;

            return MediaFileType.StandardSingleFile;
        }

        public static MediaFileType GetMediaFileTypeFromIso(string contextualMediaPath)
        {
            var info = new System.IO.FileInfo(contextualMediaPath);

            if (!info.Extension.ToLowerInvariant().Contains("iso"))
                return MediaFileType.Unknown;

            // The value is in gibibytes (bytes divided by 1024 three times), so the threshold of 9
            // means about 9.66e9 bytes. E.g. a 25e9-byte image gives about 23.3 and is IsoBluray,
            // while a 4.7e9-byte image gives about 4.4 and is IsoDvd.
            double sizeMega = (((double)info.Length / 1024) / 1024) / 1024;

            if (sizeMega > 9)
                return MediaFileType.IsoBluray;

            return MediaFileType.IsoDvd;
        }

        public static MediaFileType GetMediaFileTypeFromFolder(string contextualMediaPath)
        {
            // File.GetAttributes throws for a path that does not exist, so GetMediaFileType needs
            // an existing file or folder.
            var fileAttribute = File.GetAttributes(contextualMediaPath);

            if ((fileAttribute & FileAttributes.Directory) != FileAttributes.Directory)
                return MediaFileType.Unknown;

            var videoTpePath = Path.Combine(contextualMediaPath, "VIDEO_TS");
            if (Directory.Exists(videoTpePath))
                return MediaFileType.StructureDvd;

            var blurayPath = Path.Combine(contextualMediaPath, "BDMV");
            if (Directory.Exists(blurayPath))
                return MediaFileType.StructureBluray;

            return MediaFileType.Unknown;
        }

        public static bool IsBluray(MediaFileType type)
        {
            return type == MediaFileType.IsoBluray || type == MediaFileType.StructureBluray;
        }

        public static bool IsDvd(MediaFileType type)
        {
            return type == MediaFileType.IsoDvd || type == MediaFileType.StructureDvd;
        }
    }
}
