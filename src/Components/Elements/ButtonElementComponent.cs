/*
 * Binds a UiElement to a Unity Button: Init, run from Start, sets the caption through the base
 * class and makes the button's click run the element's OnClickAction.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class ButtonElementComponent : ElementComponent
    {
        public Button Button;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        public override void Init()
        {
            base.Init();

            if (Button != null && UiElement != null)
            {
                // A fresh event drops any listeners already on the button, so calling Init again
                // does not stack handlers.
                Button.onClick = new Button.ButtonClickedEvent();
                if (UiElement.OnClickAction != null)
                {
                    Button.onClick.AddListener(UiElement.OnClickAction.Invoke);
                }
            }
        }

        public override Selectable MainSelectable
        {
            get
            {
                return Button;
            }
        }
    }
}
