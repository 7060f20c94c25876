/*
 * Base Unity component that reports the running device's type, family and OS version through
 * abstract properties and answers simple capability questions. The last instance to wake is
 * exposed as Instance.
 */
using Assets.Scripts.Components;
using UnityEngine;

namespace Assets.Scripts.Helpers.DeviceHelpers
{
    public abstract class DeviceHelper : MonoBehaviour
    {
        public static DeviceHelper Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public abstract string DeviceType { get; }
        public abstract string DeviceFamily { get; }
        public abstract string OsVersion { get; }

        /// <summary>
        /// Rejects only a zero width or height. Any other size, including negative values, counts
        /// as supported unless a subclass overrides this.
        /// </summary>
        public virtual bool IsPictureSupported(int width, int height)
        {
            if (width == 0 || height == 0)
                return false;

            return true;
        }

        public virtual int? FileLimit { get; }
    }
}
