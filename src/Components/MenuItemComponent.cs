using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// One entry of the context menu, added to a copy of the entry prefab: shows Label in the
    /// prefab's text and calls OnClick when the prefab's button is clicked.
    /// </summary>
    public class MenuItemComponent : MonoBehaviour
    {
        public string Label;
        public Action OnClick;

        private void Start()
        {
            var text = GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = Label;
            }

            var button = GetComponentInChildren<Button>();
            if (button != null)
            {
                button.onClick.AddListener(() => OnClick?.Invoke());
            }
        }
    }
}
