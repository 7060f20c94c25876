/*
 * Shows a translated empty-list message in the first child Text, which is found in Awake;
 * SetMessage relies on Awake having already run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class IsEmptyComponent : MonoBehaviour
    {
        private Text _emptyMessage;

        private void Awake()
        {
            _emptyMessage = GetComponentInChildren<Text>();
        }

        /// <summary>
        /// Empty virtual hook that subclasses can override.
        /// </summary>
        protected virtual void OnEnable()
        {

        }

        public void SetMessage(string emptyMessage)
        {
            _emptyMessage.text = LocalizationComponent.TranslateText(emptyMessage);            
        }
    }
}
