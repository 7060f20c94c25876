/*
 * Resolves a media path to the file to analyse, then asks the firmware bridge to run MediaInfo on
 * it and reports success through a callback. GetBestMediaPath mounts an .iso path through
 * MountFactoryHelper and, when the result is a directory, picks the best file inside it; that
 * result is what GenerateMediaInfoFile receives. Availability comes from the bridge, and
 * unmounting passes null to MountFactoryHelper.UnmountIso. The result file path is built once
 * under the persistent data path and then cached.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.MountIsoHelpers;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    public class AndroidPlayerMediaInfoHelper : AbstractMediaInfoHelper
    {
        private string _resultFilePath = null;
        public override string ResultFilePath
        {
            get
            {
                if (_resultFilePath == null)
                {
                    string dataPath = Application.persistentDataPath;
                    _resultFilePath = Path.Combine(dataPath, "mediaInfoResult.xml");
                }
                return _resultFilePath;
            }
        }

        public override bool IsMediaInfoAvailable()
        {
            return RvolutionPluginFirmwareBridge.Instance.IsPlayerMediaInfoAvailable();
        }

        public override string GetBestMediaPath(string mediaContextualPath)
        {
            if (mediaContextualPath.EndsWith(".iso", StringComparison.OrdinalIgnoreCase))
            {
                mediaContextualPath = MountFactoryHelper.MountIso(mediaContextualPath);
            }
            if (Directory.Exists(mediaContextualPath))
            {
                string dummy;
                mediaContextualPath = AnalyseHelper.GetBestFileInStructure(mediaContextualPath, out dummy);
            }

            return mediaContextualPath;
        }

        public override IEnumerator GenerateMediaInfoFile(string mediaContextualPath, string bestMediaContextualPath, Action<bool> doesMediaInfoSucceeded)
        {
            string result = string.Empty;
            if (!string.IsNullOrWhiteSpace(bestMediaContextualPath))
            {
                yield return RvolutionPluginFirmwareBridge.Instance.GetMediaInfo(bestMediaContextualPath, k => result = k);

            }
            else
            {
                result = "Failed";
            }

            // Only the literal result "Failed" counts as failure, and a blank path is mapped to
            // it. Any other string, including an empty one, reports success.
            if (result == "Failed")
            {
                Debug.LogError("MediaInfo a échoué");
                File.Delete(ResultFilePath);

                doesMediaInfoSucceeded?.Invoke(false);
                yield break;
            }
            doesMediaInfoSucceeded?.Invoke(true);
        }

        public override void UMountAllIsos()
        {
            MountFactoryHelper.UnmountIso(null);
        }
    }
}
