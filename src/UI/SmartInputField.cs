/*
 * An InputField that postpones its select and submit handling until the Submit button is no longer
 * held. A coroutine polls once per frame, then calls the base method with the original event data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
    public class SmartInputField : InputField
    {
        public override void OnSelect(BaseEventData eventData)
        {
            StartCoroutine(WaitForReleaseCoroutine(base.OnSelect, eventData));
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            StartCoroutine(WaitForReleaseCoroutine(base.OnSubmit, eventData));
        }

        public IEnumerator WaitForReleaseCoroutine(System.Action<BaseEventData> eventMethod, BaseEventData eventData)
        {
            while (Input.GetButton("Submit"))
            {
                yield return null;
            }
            eventMethod(eventData);
        }
    }
}
