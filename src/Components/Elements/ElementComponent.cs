/*
 * Base class for components that display a UiElement: Init copies its caption into the optional
 * Caption text, and subclasses override Init and MainSelectable to wire their own control.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class ElementComponent : UnityEngine.MonoBehaviour
    {
        public Text Caption;
        public UiElement UiElement { get; set; }


        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public virtual void Init()
        {
            if (UiElement == null)
            {
                return;
            }

            if (Caption != null)
            {
                Caption.text = UiElement.Caption;
            }
        }

        /// <summary>
        /// Null here; subclasses return the control they wrap.
        /// </summary>
        public virtual Selectable MainSelectable
        {
            get
            {
                return null;
            }
        }
    }
}
