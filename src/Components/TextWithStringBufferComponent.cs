/*
 * A UI Text whose SetText also asks the serialized StringBuffer, when one is assigned, to refresh
 * after storing the new text.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    [RequireComponent(typeof(StringBuffer))]
    public class TextWithStringBufferComponent : Text
    {
        [SerializeField]
        private StringBuffer _stringBuffer;

        public void SetText(string newText)
        {
            this.text = newText;
            _stringBuffer?.Refresh();
        }
    }
}
