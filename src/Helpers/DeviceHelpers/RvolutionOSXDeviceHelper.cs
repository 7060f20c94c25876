/*
 * Supplies DeviceHelper's device information from Unity's SystemInfo, with the family fixed as
 * "OSX".
 */
using UnityEngine;

namespace Assets.Scripts.Helpers.DeviceHelpers
{
    public class RvolutionOSXDeviceHelper : DeviceHelper
    {
        #region OVERRIDDEN

        public override string DeviceType
        {
            get { return SystemInfo.deviceModel; }
        }

        public override string DeviceFamily
        {
            get { return "OSX"; }
        }

        public override string OsVersion
        {
            get { return SystemInfo.operatingSystem; }
        }

        #endregion
    }
}
