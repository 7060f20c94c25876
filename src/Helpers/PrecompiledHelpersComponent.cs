/*
 * Attaches the macOS implementations of seven helper components to this game object when it
 * awakes: browsing, path, player, update, device, media info and ISO mounting. Each helper is
 * added with AddComponent, which runs the added component's Awake straight away when the object is
 * active.
 */
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Helpers.DeviceHelpers;
using Assets.Scripts.Helpers.MountIsoHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class PrecompiledHelpersComponent : MonoBehaviour
    {
        /// <summary>
        /// The helpers are added in the order of these calls, not in the order of the methods
        /// below.
        /// </summary>
        void Awake()
        {
            InstantiateBrowsingHelper();
            InstantiatePathHelper();
            InstantiatePlayerHelper();
            InstantiateUpdateHelper();
            InstantiateDeviceHelper();
            InstantiateMediaInfoHelper();
            InstantiateMountIsoHelper();
        }

        private void InstantiateMountIsoHelper()
        {
            gameObject.AddComponent<OsxMountIsoHelper>();
        }
        
        private void InstantiateBrowsingHelper()
        {
            gameObject.AddComponent<OsxBrowsingHelper>();
        }

        private void InstantiatePathHelper()
        {
            gameObject.AddComponent<OsxPathHelper>();
        }

        private void InstantiatePlayerHelper()
        {
            gameObject.AddComponent<OSXPlayerHelper>();
        }

        private void InstantiateUpdateHelper()
        {
            gameObject.AddComponent<OSXUpdateHelper>();
        }

        private void InstantiateDeviceHelper()
        {
            gameObject.AddComponent<RvolutionOSXDeviceHelper>();
        }

        private void InstantiateMediaInfoHelper()
        {
            gameObject.AddComponent<OsxMediaInfoHelper>();
        }
    }
}
