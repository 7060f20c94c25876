/*
 * Places a tooltip popup beside a target UI element and turns its arrow toward that element. The
 * placement is recomputed every frame, so the popup follows the target. Start first works out
 * whether the target sits under a canvas that is not screen-space overlay, then places the popup.
 * For a tooltip in a sequence, its view's focus events show it, then hide it and pass focus to
 * NextElement, so the tooltips appear one after another. SequenceElement is a plain holder that
 * describes one step of such a sequence.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers.ToolTips;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Tooltip
{
    /// <summary>
    /// Input for TooltipSequenceComponent.DisplaySequence: the tooltip id that sets the text, the
    /// object to anchor to, and the side to show on.
    /// </summary>
    public class SequenceElement
    {
        public Tooltips Tooltip { get; set; }
        public GameObject Target { get; set;}
        public TooltipPosition Position { get; set; }
    }

    public class TooltipComponent : MonoBehaviour
    {
        /// <summary>
        /// Read again from GameObjectTarget on each UpdatePosition call, so a new target takes
        /// effect on the next frame.
        /// </summary>
        private RectTransform _targetRect;
        /// <summary>
        /// Only the camera-canvas branch of UpdatePosition uses this.
        /// </summary>
        private Vector3 _targetPos;
        public Image LogoImage;
        public Text TooltipText;
        public RectTransform Arrow;
        public RectTransform PopupRectTransform;
        public GameObject GameObjectTarget;
        public ViewComponent view;
        public TooltipPosition Position;
        public bool IsPartOfSequence;
        /// <summary>
        /// The next tooltip in a chain; its view gets focus when this one's view loses focus. It is
        /// null for the last element.
        /// </summary>
        public TooltipComponent NextElement;
        public GameObject ClickArea;

        void Start()
        {
            // GameObjectTarget may be null. In that case no rect is found and UpdatePosition only
            // orients the arrow.
            if(GameObjectTarget != null)
                _targetRect = GameObjectTarget.GetComponent<RectTransform>();
            // GetCanvas has to run before UpdatePosition, because CameraCanvas picks which
            // placement branch runs.
            GetCanvas(GameObjectTarget);
            UpdatePosition();

            if (IsPartOfSequence)
            {
                view.OnFocusIn.AddListener(() => SetVisible(true));

                // Chaining: this hides the current tooltip, then focuses the next view, whose
                // OnFocusIn listener shows the next tooltip.
                view.OnFocusOut.AddListener(() =>
                {
                    SetVisible(false);
                    if (NextElement != null)
                        NextElement.view.FocusIn();
                });
            }
            else
            {
                // A standalone tooltip removes this object's Image component; only tooltips in a
                // sequence keep it.
                Destroy(GetComponent<Image>());
            }
        }

        void Update()
        {
            UpdatePosition();
        }


        private void UpdatePosition()
        {
            if(GameObjectTarget != null)
                _targetRect = GameObjectTarget.GetComponent<RectTransform>();
            // The arrow is anchored to the popup edge that faces the target and turned to point at
            // it. For example, DOWN puts the popup below the target, so the arrow sits on the top
            // edge, turned 180 degrees and raised by a quarter of its height.
            switch (Position)
            {
                case TooltipPosition.DOWN:
                    Arrow.rotation = Quaternion.AngleAxis(180, Vector3.back);
                    Arrow.anchorMin = new Vector2(.5f, 1);
                    Arrow.anchorMax = new Vector2(.5f, 1);
                    Arrow.anchoredPosition = new Vector3(0, Arrow.sizeDelta.y / 4, 0);
                    break;
                case TooltipPosition.UP:
                    Arrow.rotation = Quaternion.AngleAxis(0, Vector3.back);
                    Arrow.anchorMin = new Vector2(.5f, 0);
                    Arrow.anchorMax = new Vector2(.5f, 0);
                    Arrow.anchoredPosition = new Vector3(0, -Arrow.sizeDelta.y / 4, 0);
                    break;
                case TooltipPosition.LEFT:
                    Arrow.rotation = Quaternion.AngleAxis(-90, Vector3.back);
                    Arrow.anchorMin = new Vector2(1, 0.5f);
                    Arrow.anchorMax = new Vector2(1, 0.5f);
                    Arrow.anchoredPosition = new Vector3(Arrow.sizeDelta.x / 4, 0, 0);
                    break;
                case TooltipPosition.RIGHT:
                    Arrow.rotation = Quaternion.AngleAxis(90, Vector3.back);
                    Arrow.anchorMin = new Vector2(0, .5f);
                    Arrow.anchorMax = new Vector2(0, .5f);
                    Arrow.anchoredPosition = new Vector3(-Arrow.sizeDelta.x / 4, 0, 0);
                    break;
            }
            // Without a target rect, the popup keeps its current position.
            if (_targetRect != null)
            {
                if (CameraCanvas)
                {
                    // Watch the names: height holds half the popup's x size and width holds half
                    // its y size. They are used that way below, with width in the UP/DOWN offsets
                    // and height in the LEFT/RIGHT offsets.
                    float height = PopupRectTransform.sizeDelta.x * .5f, width = PopupRectTransform.sizeDelta.y * .5f;
                    float targetWidth = Arrow.sizeDelta.x * .75f, targetHeight = Arrow.sizeDelta.y * .75f;
                    _targetPos = _targetRect.localPosition;
                    switch (Position)
                    {
                        case TooltipPosition.UP:
                            // Example: target at y=100 and 40 high, popup 60 high, arrow 20 high.
                            // That gives 100 + 30 + 20 + 15 = 165, which leaves three quarters of
                            // the arrow's height as a gap.
                            PopupRectTransform.transform.localPosition = new Vector3(_targetPos.x, _targetRect.localPosition.y + width + _targetRect.sizeDelta.y * .5f + targetHeight);
                            break;
                        case TooltipPosition.DOWN:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetPos.x, _targetRect.localPosition.y - width - _targetRect.sizeDelta.y * .5f - targetHeight);
                            break;
                        case TooltipPosition.LEFT:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetRect.localPosition.x - height - _targetRect.sizeDelta.x * .5f - targetWidth, _targetPos.y);
                            break;
                        case TooltipPosition.RIGHT:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetRect.localPosition.x + height + _targetRect.sizeDelta.x * .5f + targetWidth, _targetPos.y);
                            break;
                    }
                    // Scales the local position from a 1920x1080 reference to the current screen.
                    // For example, x=200 on a screen 960 wide becomes 100.
                    PopupRectTransform.transform.localPosition = new Vector3(PopupRectTransform.transform.localPosition.x * Screen.width / 1920, PopupRectTransform.transform.localPosition.y * Screen.height / 1080);
                }
                else
                {
                    // For an overlay canvas, world positions are used directly. The offsets are
                    // the same: half the popup, plus half the target, plus three quarters of the
                    // arrow.
                    switch (Position)
                    {
                        case TooltipPosition.UP:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x,
                                                                _targetRect.position.y + PopupRectTransform.sizeDelta.y / 2 + _targetRect.sizeDelta.y * .5f + Arrow.sizeDelta.y * .75f,
                                                                                                                                                          _targetRect.position.z);
                            break;
                        case TooltipPosition.DOWN:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x,
                                                                _targetRect.position.y - PopupRectTransform.sizeDelta.y * .5f - _targetRect.sizeDelta.y * .5f - Arrow.sizeDelta.y * .75f,
                                                                                                                                                          _targetRect.position.z);
                            break;
                        case TooltipPosition.LEFT:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x - PopupRectTransform.sizeDelta.x / 2 - _targetRect.sizeDelta.x / 2 - Arrow.sizeDelta.x * .75f,
                                _targetRect.position.y,
                                _targetRect.position.z);
                            break;
                        case TooltipPosition.RIGHT:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x + PopupRectTransform.sizeDelta.x / 2 + _targetRect.sizeDelta.x / 2 + Arrow.sizeDelta.x * .75f,
                                _targetRect.position.y,
                                _targetRect.position.z);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles each direct child of the popup and the click area; the popup object itself stays
        /// active. ClickArea must be assigned.
        /// </summary>
        public void SetVisible(bool visible)
        {
            foreach (Transform child in PopupRectTransform.gameObject.transform)
            {
                child.gameObject.SetActive(visible);
            }

            ClickArea.SetActive(visible);
        }

        /// <summary>
        /// Returns a new four-element array filled by RectTransform.GetWorldCorners.
        /// </summary>
        Vector3[] GetCornersInWorld(RectTransform transform)
        {
            Vector3[] array = new Vector3[4];
            transform.GetWorldCorners(array);
            return array;
        }

        /// <summary>
        /// Walks up from g to the first object, g included, that has a Canvas. CameraCanvas becomes
        /// true unless that canvas uses ScreenSpaceOverlay. If no canvas is found, CameraCanvas
        /// keeps its previous value, which is false by default.
        /// </summary>
        private void GetCanvas(GameObject g)
        {
            if (g == null)
                return;
            Canvas tempCanvas = null;
            if (g.GetComponent<Canvas>() != null)
            {
                tempCanvas = g.GetComponent<Canvas>();
                CameraCanvas = tempCanvas.renderMode != RenderMode.ScreenSpaceOverlay;
            }
            else if (g.transform.parent != null)
            {
                GetCanvas(g.transform.parent.gameObject);
            }
        }

        /// <summary>
        /// Chooses the branch in UpdatePosition: true uses localPosition with screen scaling, false
        /// uses world position.
        /// </summary>
        public bool CameraCanvas { get; set; }
    }
}
