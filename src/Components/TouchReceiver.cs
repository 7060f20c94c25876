/*
 * Base for touch-driven UI components. It exposes one Action per touch phase for other code to
 * assign, and Init builds an invisible, full-size image object that serves as this element's
 * raycast target. HasFocus defaults to asking NavigationController whether ParentView has focus.
 */
using System;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class TouchReceiver : MonoBehaviour
    {
        public Action<Touch> OnTouchBegin;
        public Action<Touch> OnTouchEnd;
        public Action<Touch> OnTouchStationary;
        public Action<Touch> onTouchCancelled;
        public Action<Touch> OnFingerOut;
        public Action<Touch> OnTouchMove;

        public bool StopRaycast = false;

        public ViewComponent ParentView;
        public Func<bool> HasFocus;

        public GameObject Collider { get; private set; }
        private Image _colliderImage;
        private bool _isInit = false;
        private bool _receiveRaycasts = true;
        // Use this for initialization
        private void Start()
        {
            Init();
        }

        protected void Init()
        {
            // Subclasses call Init from their own Start, so this guard stops a second call from
            // building another collider.
            if (_isInit)
                return;

            if (HasFocus == null)
                HasFocus = () => { return NavigationController.Instance.HasFocus(ParentView); };

            Collider = GUIHelper.Instanciate(gameObject);
            Collider.transform.SetAsFirstSibling();
            Collider.name = "Touch Collider";
            _colliderImage = Collider.AddComponent<Image>();
            // Alpha 0 keeps the image invisible while it still acts as a raycast target.
            _colliderImage.color = new Color(1f, 1f, 1f, 0f);
            _colliderImage.raycastTarget = _receiveRaycasts;
            var rt = Collider.GetComponent<RectTransform>();
            rt.anchoredPosition = Vector3.zero;
            // A zero sizeDelta with anchors 0..1 makes the rect fill its parent exactly.
            rt.sizeDelta = Vector2.zero;

            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;

            rt.pivot = new Vector2(.5f, .5f);

            // ignoreLayout stops a LayoutGroup on this object from arranging the collider along
            // with the real children.
            if (gameObject.GetComponent<LayoutGroup>() != null)
                Collider.AddComponent<LayoutElement>().ignoreLayout = true;
            Collider.tag = "Collider";
            _isInit = true;
        }

        public void ReceiveRaycasts(bool enable)
        {
            // A call made before Init is stored and applied when the image is created.
            _receiveRaycasts = enable;
            if (_isInit)
                _colliderImage.raycastTarget = _receiveRaycasts;
        }
    }
}
