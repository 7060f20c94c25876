using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class PopupNoScrollViewComponent : MonoBehaviour
    {
        /// <summary>
        /// Resize caps this at 0.85, so the default of about 83.3 always ends up as 85% of the
        /// model's size.
        /// </summary>
        public float WidthPercentage = 50f / 0.6f;
        public float HeightPercentage = 50f / 0.6f;
        public bool AutoResize = true;

        public GameObject Content;
        public Text title;

        public RectTransform popupRectTransform;
        public UnityEvent onDestroy;

        public RectTransform _resizeModel;

        private float _width;
        private float _height;

        private float _maxWidth;
        private float _maxHeight;


        // Start is called before the first frame update
        private void Start()
        {
            // if no resize model, use the parent's rect transform
            if (_resizeModel == null)
            {
                // The parent must have a RectTransform, or every later Resize will fail.
                _resizeModel = transform.parent.GetComponent<RectTransform>();
            }

            Resize();
        }

        // Use after start because of awake and start order where awake is applied to every component and only triggers start on every component after awake is finished
        // Update is on a per frame basis so it is not recommended
        private void Update()
        {
            if (AutoResize)
            {
                Resize();
            }
        }

        private void Resize()
        {
            _maxWidth = _resizeModel.rect.width;
            _maxHeight = _resizeModel.rect.height;

            // if the width percentage is greater than 85% (85/100), then set it to 85% (85/100) otherwise use the set width percentage
            var newWidth = _maxWidth * (Mathf.Min(WidthPercentage, 0.85f));
            var newHeight = _maxHeight * (Mathf.Min(HeightPercentage, 0.85f));

            // The size is written only when it changes, so calling this every frame is cheap.
            if (newWidth != _width || newHeight != _height)
            {
                _width = newWidth;
                _height = newHeight;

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
            // onDestroy is assigned in the inspector and can be null when the component is created
            // from code.
            if (onDestroy != null)
            {
                onDestroy.Invoke();
            }
        }
    }
}
