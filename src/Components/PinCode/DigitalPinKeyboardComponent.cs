/*
 * Sets up the on-screen digit keys in array order. The first key gets key_1 and each next key the
 * following InputEnum value, all sharing OnKeyPress as their callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Business;
using System;

namespace Assets.Scripts.Components.PinCode
{
    public class DigitalPinKeyboardComponent : MonoBehaviour
    {

        public DigitalKeyComponent[] DigitalKeys;

         public Action<InputEnum> OnKeyPress;

        void Start()
        {
            InputEnum key = InputEnum.key_1;
            for (int i=0; i < DigitalKeys.Length;i++)
            {
                // OnKeyPress is read once here, so it must be assigned before Start runs. Each key
                // keeps the text of its child named "Label".
                DigitalKeys[i].Init(OnKeyPress, key, DigitalKeys[i].transform.Find("Label").GetComponent<Text>().text);
                key++;
            }
        }

        private void Update()
        {
        }

    }
}
