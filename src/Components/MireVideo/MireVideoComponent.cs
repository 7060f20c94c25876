/*
 * Declares private state fields for a video component and exposes a static URL prefix through
 * GetPrefix.
 */
using Assets.Scripts.Business.MireVideo;
using Assets.Scripts.Components.MediaInfo;
using System;
using UnityEngine;

namespace Assets.Scripts.Components.MireVideo
{
    public class MireVideoComponent : MonoBehaviour
    {
        string _path;
        MireVideoElement _rootElement;

        bool _applicationFocusLost = false;

        MediaInfoResultContainer _lastMediaInfoResult;
        bool _isLastMediaInfoProcessTerminated = false;
        Guid _lastMediaId = Guid.Empty;

        /// <summary>
        /// Static, so every caller of GetPrefix gets the same value.
        /// </summary>
        private static string _prefix = "https://mediastorage.example/";

        public static string GetPrefix()
        {
            return _prefix;
        }
    }
}
