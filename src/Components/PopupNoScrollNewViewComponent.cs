/*
 * Sizes a popup frame to the screen and raises a UnityEvent when the popup is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class PopupNoScrollNewViewComponent : MonoBehaviour
    {
        public GameObject Content;
        public float Width = 500;
        public float Height = 350;
        public bool AutoResize = true;
        public Text title;
        public RectTransform popupRectTransform;

        public UnityEvent onDestroy;

        private float _width;
        private float _height;

        private void Start()
        {
            // The screen size is compared with the literals 500 and 350, not with Width and
            // Height. A 400 px wide screen gives a width of 340, while any screen at least 500 px
            // wide gets Width.
            this._width = Screen.width < 500 ? Screen.width * 0.85f : Width;
            this._height = Screen.height < 350 ? Screen.height * 0.85f : Height;
            this.popupRectTransform.sizeDelta = new Vector2(this._width, this._height);
        }

        private void Update()
        {
            // With AutoResize on, the same sizing repeats every frame so the popup follows screen
            // size changes.
            if (this.AutoResize)
            {
                this._width = Screen.width < 500 ? Screen.width*0.85f : Width;
                this._height = Screen.height < 350 ? Screen.height * 0.85f : Height;

                this.popupRectTransform.sizeDelta = new Vector2(this._width, this._height);
            }
        }

        public void Destroy()
        {
            // The single argument makes this the static Object.Destroy, not a recursive call to
            // this method.
            Destroy(this.gameObject);
        }

        private void OnDestroy()
        {
            // Listeners run however the object is destroyed, whether through Destroy or along with
            // a destroyed parent.
            this.onDestroy?.Invoke();
        }
    }
}
