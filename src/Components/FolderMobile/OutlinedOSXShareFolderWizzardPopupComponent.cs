/*
 * Popup that, when validated, raises OnConfirm and then destroys its own game object; going back
 * destroys it without raising anything.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components.FolderMobile
{
    public class OutlinedOSXShareFolderWizzardPopupComponent : MonoBehaviour
    {
        public event Action OnConfirm;
        
        public void OnValidatePress()
        {
            OnConfirm();
            Destroy(gameObject);
        }

        public void OnBack()
        {
            Destroy(gameObject);
        }
    }
}
