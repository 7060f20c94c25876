/*
 * Holds one shared set of delegate slots that other code assigns and invokes to launch, abort and
 * complete media-info work for a media Guid, plus a small container carrying a finished result.
 * Publishers and listeners meet through Instance, so both sides see the same delegates.
 */
using System;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Components.MediaInfo
{
    public class MediaInfoObserver
    {
        static MediaInfoObserver _instance = new MediaInfoObserver();
        private static readonly System.Object threadlock = new System.Object();

        public static MediaInfoObserver Instance
        {
            get
            {
                // The static initializer already creates the instance, so this locked double check
                // only builds one if the field is found empty.
                if (_instance == null)
                {
                    lock (threadlock)
                    {
                        if (_instance == null)
                        {
                            _instance = new MediaInfoObserver();
                        }
                    }
                }
                return _instance;
            }
        }

        //action
        public Action<Guid, string, string, bool> OnLaunchMediaInfo;
        public Action<Guid> OnAbortMediaInfo;
        /// <summary>
        /// Receives the container below, whose IsForced travels with the result.
        /// </summary>
        public Action<MediaInfoResultContainer> OnMediaInfoCompleted;
    }

    public class MediaInfoResultContainer
    {
        public Guid MediaId { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
        public bool IsForced { get; set; }
    }
}
