using System;
using System.Collections;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Loads the program's views and icons by resource path. A view goes into the popup section
    /// of the application controller (at the root while there is none) and its component is handed
    /// to the callback; a missing asset, or a view without that component, hands back null and the
    /// caller takes its own null branch.
    /// </summary>
    public class Prefabs : MonoBehaviour
    {
        private static Prefabs _instance;

        /// <summary>
        /// The scene's Prefabs object, or one made on first use when the scene holds none.
        /// </summary>
        public static Prefabs Instance
        {
            get
            {
                if (_instance == null)
                {
                    var holder = new GameObject("Prefabs");
                    DontDestroyOnLoad(holder);
                    _instance = holder.AddComponent<Prefabs>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        /// <summary>
        /// Loads the view at path (under Resources) as a popup and hands its T component to
        /// onResult.
        /// </summary>
        public IEnumerator InstanciatePopupComponentWithGrid<T>(string path, Action<T> onResult = null)
        {
            var controller = RvolutionController.Instance;
            return InstanciateAssetBundleView(path, controller != null ? controller.PopupSection : null, onResult);
        }

        /// <summary>
        /// Loads the view at path under parent and hands its T component to onResult.
        /// </summary>
        public IEnumerator InstanciateAssetBundleView<T>(string path, GameObject parent, Action<T> onResult = null)
        {
            T component = default(T);
            var prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogWarning("View not found: " + path);
            }
            else
            {
                var view = parent != null ? Instantiate(prefab, parent.transform) : Instantiate(prefab);
                component = view.GetComponent<T>();
                if (component == null)
                {
                    Debug.LogWarning("View " + path + " has no " + typeof(T).Name);
                    Destroy(view);
                }
            }

            if (onResult != null)
            {
                onResult(component);
            }
            yield break;
        }

        /// <summary>
        /// Loads the sprite at path (under Resources); null when there is none.
        /// </summary>
        public IEnumerator GetSpriteFromBundle(string path, Action<Sprite> onResult)
        {
            var sprite = string.IsNullOrEmpty(path) ? null : Resources.Load<Sprite>(path);
            if (onResult != null)
            {
                onResult(sprite);
            }
            yield break;
        }
    }
}
