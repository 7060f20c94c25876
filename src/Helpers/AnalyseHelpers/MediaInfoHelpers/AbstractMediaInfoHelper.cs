using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Helpers.MountIsoHelpers;
using Assets.Scripts.Business;

namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    /// <summary>
    /// Gère toutes les spécificités OS concernant les analyses d'images disque via MediaInfo
    /// </summary>
    public abstract class AbstractMediaInfoHelper : MonoBehaviour
    {
        /// <summary>
        /// The last instance to wake up wins. Only one platform helper is meant to be active in a
        /// scene.
        /// </summary>
        public static AbstractMediaInfoHelper Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }
        /// <summary>
        /// The key is the mount point or drive and the value is the image path. Only ISOs mounted
        /// through GetBestMediaPath are recorded.
        /// </summary>
        protected Dictionary<string, string> MountedIsos = new Dictionary<string, string>();

        /// <summary>
        /// Chemin du fichier de sortie function de l'OS
        /// </summary>
        public abstract string ResultFilePath { get; }

        /// <summary>
        /// Génère le fichier de sortie mediainfo function de l'OS
        /// Gère le montage d'image disque involontaire
        /// </summary>
        /// <param name="mediaContextualPath">Media d'entrée</param>
        /// <returns></returns>
        public abstract IEnumerator GenerateMediaInfoFile(string mediaContextualPath, string bestMediaContextualPath, Action<bool> doesMediaInfoSucceeded);

        /// <summary>
        /// ISO images are mounted and folders are reduced to their best file. The output is what
        /// should be analysed.
        /// </summary>
        public abstract string GetBestMediaPath(string mediaContextualPath);
        public abstract void UMountAllIsos();

        public abstract bool IsMediaInfoAvailable();
    }
}
