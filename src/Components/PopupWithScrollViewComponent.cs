using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Uses a fixed pixel size and falls back to 85% of a screen edge only when the screen is
    /// smaller than the fixed default.
    /// </summary>
    public class PopupWithScrollViewComponent : MonoBehaviour
    {
        public float Width = 500;
        public float Height = 350;
        public bool AutoResize = true;

        public GameObject Content;
        public Text title;

        public RectTransform popupRectTransform;
        public UnityEvent onDestroy;
        public GameObject BackButton;


        private float _width;
        private float _height;


        // Start is called before the first frame update
        private void Start()
        {
            if (BackButton != null)
            {
                BackButton.SetActive(false);
            }
        }

        // Use after start because of awake and start order where awake is applied to every component and only triggers start on every component after awake is finished
        // Update is on a per frame basis so it is not recommended
        private void Update()
        {
            if (AutoResize)
            {
                // The threshold is the literal 500 and 350, not Width and Height, so changing
                // those fields doesn't move the fallback point.
                _width = Screen.width < 500 ? Screen.width * 0.85f : Width;
                _height = Screen.height < 350 ? Screen.height * 0.85f : Height;

                popupRectTransform.sizeDelta = new Vector2(_width, _height);
            }
        }

        // called at the end of the close button animation
        public void Destroy()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (onDestroy != null)
            {
                onDestroy.Invoke();
            }
        }
    }
}
