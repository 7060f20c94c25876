using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    /// <summary>
    /// Shows the model caption once at Start; with no model the text is left unchanged.
    /// </summary>
    public class LabelComponent : UnityEngine.MonoBehaviour
    {
        public Text Caption;
        public UiElement UiElement { get; set; }


        // Use this for initialization
        void Start()
        {
            if (UiElement == null)
            {
                return;
            }

            Caption.text = UiElement.Caption;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
