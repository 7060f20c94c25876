using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Models.Popups
{
    /// <summary>
    /// A popup made in code: the visible button actions of ActionElements, then one button per item.
    /// It is shown by a one-tab MultiActionPopup on a game object of its own, destroyed when the
    /// popup closes.
    /// </summary>
    public class ActionPopup
    {
        private readonly MultiActionPopup _popup;

        public ActionPopup()
        {
            _popup = new GameObject("ActionPopup").AddComponent<MultiActionPopup>();
            _popup.OnPopupClose = new UnityEvent();
            _popup.OnPopupClose.AddListener(() => UnityEngine.Object.Destroy(_popup.gameObject));
        }

        public List<UiElement> ActionElements { get; set; }

        /// <summary>
        /// The choices, keyed by the value passed to SelectedValueChanged.
        /// </summary>
        public Dictionary<string, object> Items
        {
            get { return _popup.Items; }
        }

        public string SelectedKey
        {
            get { return _popup.SelectedKey; }
        }

        public object SelectedValue
        {
            get { return _popup.SelectedValue; }
        }

        /// <summary>
        /// Text showing the translated selected value; none when null.
        /// </summary>
        public Text SelectedValueTarget
        {
            get { return _popup.SelectedValueTarget; }
            set { _popup.SelectedValueTarget = value; }
        }

        public bool LookforTextInChildren
        {
            get { return _popup.LookforTextInChildren; }
            set { _popup.LookforTextInChildren = value; }
        }

        public event Action<string> SelectedValueChanged
        {
            add { _popup.SelectedValueChanged += value; }
            remove { _popup.SelectedValueChanged -= value; }
        }

        /// <summary>
        /// Null items leave the popup with actions only; the title heads the popup.
        /// </summary>
        public void Fill(Dictionary<string, object> items, string title)
        {
            _popup.Fill(items, title);
        }

        public void SetSelectedKey(string key, bool hasToTriggerEvent = true)
        {
            _popup.SetSelectedKey(key, hasToTriggerEvent);
        }

        public void SetDefaultSelectedKey()
        {
            _popup.SetDefaultSelectedKey();
        }

        public void Show(bool destroyOnCancel = true)
        {
            _popup.MultiActionTabs = new[]
            {
                new MultiActionTab
                {
                    Header = _popup.Title,
                    ActionElements = ActionElements?.ToArray(),
                    IsChoicesVisible = true,
                    IsDefaultTab = true
                }
            };
            _popup.Show(destroyOnCancel);
        }

        public void Close()
        {
            _popup.Close();
        }

        /// <summary>
        /// Ends once the popup is closed, by an action, a choice or Close.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            return _popup.WaitForClose();
        }
    }
}
