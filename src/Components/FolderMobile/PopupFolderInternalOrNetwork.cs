/*
 * Shows a popup asking whether a folder is on internal storage or a network share; pressing a
 * choice records it in FolderShareType, invokes OnConfirm so listeners can read it, then destroys
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FolderMobile
{
    internal class PopupFolderInternalOrNetwork : MonoBehaviour
    {
        public bool IsFromGtk { get; set; }
        public Text title;
        public UnityEngine.Events.UnityEvent OnConfirm;
        public UnityEngine.RectTransform popupRectTransform;
        public FolderShareType FolderShareType;

        private float _width;
        private float _height;

        private void Start()
        {
            // Caps the size at 500 by 350, shrinking to 85% of the screen on smaller screens, e.g.
            // a 400-pixel-wide screen gives a width of 340.
            _width = UnityEngine.Screen.width < 500 ? UnityEngine.Screen.width * 0.85f : 500;
            _height = UnityEngine.Screen.height < 350 ? UnityEngine.Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);
        }

        private void Update()
        {
            // Recomputed every frame so the popup follows screen resizes and rotation.
            _width = UnityEngine.Screen.width < 500 ? UnityEngine.Screen.width * 0.85f : 500;
            _height = UnityEngine.Screen.height < 350 ? UnityEngine.Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);

        }
        public void OnInternalPress()
        {
            FolderShareType = FolderShareType.LocalStorage;
            if (OnConfirm != null)
            {
                OnConfirm.Invoke();
            }
            UnityEngine.Object.Destroy(gameObject);
        }
        public void OnExternalPress()
        {
            // The network choice depends on IsFromGtk: SmbShare when set, SmbShareViaUnity
            // otherwise.
            FolderShareType = IsFromGtk ? FolderShareType.SmbShare : FolderShareType.SmbShareViaUnity;

            if (OnConfirm != null)
            {
                OnConfirm.Invoke();
            }

            UnityEngine.Object.Destroy(gameObject);
        }

        public void Destroy()
        {
            Destroy(this.gameObject);
        }
    }
}
