/*
 * Carries one mount outcome: an error code, the usable path and an optional release action that
 * Dispose runs. CopyFrom moves that action from the source to this object, so only one holder
 * releases the mount. A null source sets Failed and leaves the other fields untouched.
 */
using Rvolution.Api.Common;
using System;

namespace Assets.Scripts.Helpers.PathHelpers
{
    /// <summary>
    /// Wrapper class used to store mount result.
    /// </summary>
    public class MountResult : IDisposable
    {
        public Action OnDispose;

        public MountErrorCode MountErrorCode { get; set; }

        public void Dispose()
        {
            if (OnDispose != null)
                OnDispose();
        }

        public string MountedPath { get; set; }

        public void CopyFrom(MountResult mounthResult)
        {
            if (mounthResult == null)
            {
                MountErrorCode = MountErrorCode.Failed;
                return;
            }
                
            MountErrorCode = mounthResult.MountErrorCode;
            MountedPath = mounthResult.MountedPath;
            OnDispose = mounthResult.OnDispose;
            mounthResult.OnDispose = null;
        }
    }
}
