/*
 * Binds one on-screen key button to a callback: Init stores the callback, the key value and the
 * label, and each click passes that stored key to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
namespace Assets.Scripts.Components.PinCode
{ 
    public class DigitalKeyComponent : MonoBehaviour
    {
        public Button Button;
        public Text Label;
        private Action<InputEnum> _onPress;
        private InputEnum _key;
       

        public void Init(Action<InputEnum> OnPressAction, InputEnum key, string label )
        {
            _onPress = OnPressAction;
            _key = key;
            Label.text = label;
            // Replacing the whole event drops any listeners set earlier, so repeated Init calls
            // still leave exactly one OnClick listener.
            Button.onClick = new Button.ButtonClickedEvent();
            Button.onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            if (_onPress != null)
            {
                _onPress(_key);
            }
        }

       
    }
}
