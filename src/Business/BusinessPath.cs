/*
 * Resolves and prepares the folders the app uses under Unity's persistent data path, with
 * backslashes turned into forward slashes. The constructor of the lazily created singleton creates
 * the update, language, request cache, theme, picture, soundtrack and animated-background folders,
 * so the first access to Instance touches the file system. Configuration and previous-state paths
 * are computed as file names only. Helper methods build per-user, per-collection and language
 * paths from these roots without creating them.
 */
namespace Assets.Scripts.Business
{
    using System;
    using System.IO;
    using UnityEngine;

    public class BusinessPath
    {
        private static BusinessPath _instance;
        /// <summary>
        /// Created on first access, which also runs the folder creation in the constructor; the
        /// null check has no locking around it.
        /// </summary>
        public static BusinessPath Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BusinessPath();
                }
                return _instance;
            }
        }

        private string _rvolutionPersistentDataPath;
        public string RvolutionPersistentDataPath
        {
            get
            {
                // Computed once and cached. Replacing backslashes gives a single separator style
                // on Windows too.
                if (_rvolutionPersistentDataPath == null)
                {
                    _rvolutionPersistentDataPath = Application.persistentDataPath.Replace("\\", "/");
                }
                return _rvolutionPersistentDataPath;
            }
        }
        public string PersistentDataPath
        {
            get
            {
                return RvolutionPersistentDataPath;
            }
        }
        public string ConfigurationPath { get; private set; }
        public string PreviousAppStatePath { get; private set; }
        public string UpdatesPath { get; private set; }
        public string LanguagesPath { get; private set; }
        public string RequestCachePath { get; private set; }
        public string MediaMenuRequestCachePath { get; private set; }
        public string ThemesPath { get; private set; }
        public string DownloadedPicturePath { get; private set; }
        public string SoundtrackPath { get; private set; }
        public string AnimatedBackgroundPath { get; private set; }

        private void CreateIfDontExist(string directory)
        {
            // Null or empty paths are skipped, and an existing folder is left as it is.
            if (string.IsNullOrEmpty(directory) == true)
            {
                return;
            }

            if (Directory.Exists(directory) == false)
            {
                Directory.CreateDirectory(directory);
            }
        }

        public BusinessPath()
        {
            CreateIfDontExist(PersistentDataPath);
            UpdatesPath = GetContextualPath("updates");
            CreateIfDontExist(UpdatesPath);
            LanguagesPath = GetContextualPath("Languages");
            CreateIfDontExist(LanguagesPath);
            RequestCachePath = GetContextualPath("RequestCache");
            CreateIfDontExist(RequestCachePath);
            MediaMenuRequestCachePath = GetContextualPath("MediaMenuRequestCache");
            CreateIfDontExist(MediaMenuRequestCachePath);
            ThemesPath = GetContextualPath("Themes");
            CreateIfDontExist(ThemesPath);
            DownloadedPicturePath = GetContextualPath("DownloadedPicture");
            CreateIfDontExist(DownloadedPicturePath);
            SoundtrackPath = GetContextualPath("Soundtracks");
            CreateIfDontExist(SoundtrackPath);
            AnimatedBackgroundPath = GetContextualPath("AnimatedBackgrounds");
            CreateIfDontExist(AnimatedBackgroundPath);
            // These two are file paths, so no directory is created for them.
            ConfigurationPath = GetContextualPath("configuration.dat");
            PreviousAppStatePath = GetContextualPath("PreviousAppState.dat");
        }

        public string GetLanguageFile(string languageFileName)
        {
            return Path.Combine(LanguagesPath, languageFileName);
        }

        public string GetLanguageFileVersionPath()
        {
            return Path.Combine(LanguagesPath, "version.txt");
        }

        public string GetInstallerPath(string packageName)
        {
            return Path.Combine(UpdatesPath, packageName);
        }

        /// <summary>
        /// Empties the folder but keeps it: subfolders are deleted recursively, then the top-level
        /// files. A missing folder is a no-op.
        /// </summary>
        public void DeleteAllFilesInsideFolder(string folder)
        {
            if (Directory.Exists(folder) == true)
            {
                foreach (var directory in Directory.GetDirectories(folder, "*", SearchOption.TopDirectoryOnly))
                {
                    Directory.Delete(directory, true);
                }

                foreach (var file in Directory.GetFiles(folder))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// The per-user folder is named by the auth key in Guid's default hyphenated 36-character
        /// text form and is not created here.
        /// </summary>
        public string GetUserPath(Guid authKey)
        {
            return GetContextualPath(authKey.ToString());
        }

        public string GetCollectionPath(Guid authKey, string collection)
        {
            return Path.Combine(GetUserPath(authKey), collection);
        }

        /// <summary>
        /// The database sits at persistent/authKey/collection/LocalCacheDB.dat, and its folders
        /// must exist before the file is written.
        /// </summary>
        public string GetDatabasePath(Guid authKey, string collection)
        {
            return Path.Combine(GetCollectionPath(authKey, collection), "LocalCacheDB.dat");
        }

        public string GetContextualPath(string name)
        {
            return Path.Combine(PersistentDataPath, name);
        }
        public string SoundtrackCache { get { return Path.Combine(PersistentDataPath, "SoundtracksCache"); } }
        /// <summary>
        /// The tool directories combine with Application.persistentDataPath directly, so unlike the
        /// other paths they keep any backslashes.
        /// </summary>
        public string SoundtrackToolsDirectory { get { return Path.Combine(Application.persistentDataPath, "Tools/FFmpeg"); } }
        public string StreamingToolDirectory { get { return Path.Combine(Application.persistentDataPath, "Tools/Streaming"); } }
        public string StreamingToolFileName { get { return "HandBrakeCLI"; } }
        public string StreamingToolDownloadUrl { get { return "https://downloads.example/Version/Download?application=HandBrakeCLI&platform=OSX"; } }
        public string FFmpegToolFileName { get { return "ffmpeg"; } }
        public string FFprobeToolFileName { get { return "ffprobe"; } }
        public string FFmpegToolDownloadUrl { get { return "https://downloads.example/Version/Download?application=FFmpeg&platform=OSX"; } }
        public string FFprobeToolDownloadUrl { get { return "https://downloads.example/Version/Download?application=FFprobe&platform=OSX"; } }
    }
}
