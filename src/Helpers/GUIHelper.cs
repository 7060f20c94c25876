/*
 * Creates UI objects under a parent and loads Resources assets; theme text assets fall back to the
 * Dark theme folder. Each loader builds its path inside try, so a failure is logged with the path
 * reached and returned as null.
 */
using Assets.Scripts.Business;
using System;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    class GUIHelper
    {
        private const string Default = "Dark";

        public static GameObject Instanciate(GameObject prefab, GameObject parent)
        {
            if (prefab == null)
            {
                return null;
            }

            return UnityEngine.Object.Instantiate(prefab, parent.transform);
        }

        /// <summary>
        /// Returns default(T) for a null prefab. Otherwise it parents with SetParent(..., false) to
        /// keep the prefab's local transform, then returns the T component of the new root.
        /// </summary>
        public static T Instanciate<T>(GameObject prefab, GameObject parent)
        {
            if (prefab == null)
            {
                return default(T);
            }

            var result = GameObject.Instantiate(prefab);
            result.transform.SetParent(parent.transform, false);

            return result.GetComponent<T>();
        }

        /// <summary>
        /// Makes an empty UI object with a RectTransform and a CanvasRenderer, keeping local
        /// transform values when it is parented.
        /// </summary>
        public static GameObject Instanciate(GameObject parent)
        {
            GameObject result = new GameObject();
            result.AddComponent<RectTransform>();
            result.AddComponent<CanvasRenderer>();
            result.transform.SetParent(parent.transform, false);

            return result;
        }

        /// <summary>
        /// Resources.Load returns null rather than throwing for a missing asset, so the Dark
        /// fallback relies on the null check. If reading the theme setting throws, the logged path
        /// is still empty.
        /// </summary>
        public static TextAsset GetThemedTextAsset(string textAsset)
        {
            string path = string.Empty;
            try
            {
                path = "Themes/" + RvolutionBusiness.Instance.Settings.Theme + "/ThemeSettings/" + textAsset;
                TextAsset result = Resources.Load<TextAsset>(path);
                if (result == null)
                {
                    path = "Themes/" + Default + "/ThemeSettings/" + textAsset;
                    result = Resources.Load<TextAsset>(path);
                }

                return result;
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }
        }

        public static TextAsset[] GetThemedTextAssets()
        {
            string path = string.Empty;
            try
            {
                path = "Themes/" + RvolutionBusiness.Instance.Settings.Theme + "/ThemeSettings";
                TextAsset[] result = Resources.LoadAll<TextAsset>(path);
                // An empty array also triggers the Dark fallback, since LoadAll returns an empty
                // array for a folder without text assets.
                if (result == null || result.Length == 0)
                {
                    path = "Themes/" + Default + "/ThemeSettings";
                    result = Resources.LoadAll<TextAsset>(path);
                }

                return result;
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }
        }

        public static GameObject GetPrefab(string prefab)
        {
            string path = string.Empty;
            try
            {
                path = "Prefabs/" + prefab;
                return Resources.Load<GameObject>(path);
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }
        }
    }
}
