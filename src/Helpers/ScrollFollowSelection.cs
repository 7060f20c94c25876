/*
 * Keeps the selected UI element inside a scroll viewport during keyboard or gamepad navigation.
 * Each frame, Update switches the ScrollRect on or off by comparing viewport and content heights,
 * then calls Refresh. Refresh reads the EventSystem's current selection and checks whether it
 * sticks out past the viewport's top or bottom edge, or its right or left edge when Horizontal. If
 * so, it turns the overshoot into a fraction of the scrollable length and passes it to Move, which
 * shifts either the Scrollbar value or the content position. Start first walks up the parents to
 * the nearest Canvas to decide whether corner positions must be scaled.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class ScrollFollowSelection : MonoBehaviour
    {
        public Scrollbar ScrollBar;

        /// <summary>
        /// Both the height test in DisableScrollRect and the Selectable search in Refresh read this
        /// field, so it must be assigned before the first Update.
        /// </summary>
        public RectTransform ScrollContent; //can't autoget because of the update keyboard control

        /// <summary>
        /// This is the viewport; its world corners mark the visible area that the selection's
        /// corners are compared against.
        /// </summary>
        public RectTransform scrollRect;

        /// <summary>
        /// Extra distance, in the units of the corner positions, added when scrolling toward the
        /// top edge (or the right edge when Horizontal).
        /// </summary>
        public int paddingTop;

        /// <summary>
        /// Extra distance subtracted when scrolling toward the bottom edge (or the left edge when
        /// Horizontal).
        /// </summary>
        public int paddingBottom;

        /// <summary>
        /// When true, Refresh also scrolls for a selection that is not a Selectable under
        /// ScrollContent; MoveToBorder then returns false because current is null.
        /// </summary>
        public bool global;

        public bool Horizontal;

        /// <summary>
        /// Refresh adds one to this each frame; it is set to 100 while the mouse is enabled and
        /// reset to 0 on any axis input, and this class never reads it.
        /// </summary>
        public int FrameInactive;

        /// <summary>
        /// Set by GetCanvas: true when the nearest Canvas renders in camera or world space, which
        /// makes GetCornersInWorld multiply corners by 100.
        /// </summary>
        public bool CameraCanvas { get; set; }

        /// <summary>
        /// Holds the last scroll step as a fraction of the scrollable length: positive scrolls
        /// toward the top (or right), negative toward the bottom (or left).
        /// </summary>
        private float _distToGo;

        /// <summary>
        /// When true, the opposite edge is aligned: an item above the viewport ends up with its
        /// bottom on the viewport bottom, so a whole page turns.
        /// </summary>
        public bool IsPageMode; //entière

        /// <summary>
        /// Looked up lazily on this GameObject; when the selection is this object itself, Refresh
        /// does nothing.
        /// </summary>
        private SelectablePartComponent _current;

        private GameObject _selected;

        private float _initDistToGo;

        void Start()
        {
            GetCanvas(gameObject);
        }

        void Update()
        {
            // This runs every frame, so the ScrollRect switches back on as soon as the content
            // grows taller than the viewport.
            DisableScrollRect(GetComponent<ScrollRect>());
            if (NavigationController.Instance.IsMouseEnabled)
            {
                FrameInactive = 100;
            }

            // Any non-zero navigation axis clears the counter, even while the mouse is enabled,
            // because this check runs after the mouse one.
            if (!Mathf.Approximately(Input.GetAxis("Horizontal"), 0) || !Mathf.Approximately(Input.GetAxis("Vertical"), 0))
            {
                FrameInactive = 0;
            }

            Refresh();
            if (ScrollBar)
            {
                // The bar is hidden when its size is 0 or 1 (1 means all content is visible) and
                // shown otherwise.
                ScrollBar.gameObject.SetActive(!Mathf.Approximately(ScrollBar.size, 0) && !Mathf.Approximately(ScrollBar.size, 1));
            }
        }

        public void DisableScrollRect(ScrollRect scrollRectComponent)
        {
            // Horizontal lists leave the ScrollRect as it is, because only heights are compared
            // below.
            if (scrollRectComponent == null || Horizontal)
            {
                return;
            }

            // Example: a viewport 400 high with content 300 high disables dragging; content 500
            // high enables it.
            if (scrollRect.rect.height > ScrollContent.rect.height)
            {
                scrollRectComponent.enabled = false;
            }
            else
            {
                scrollRectComponent.enabled = true;
            }


        }

        public void Refresh()
        {
            FrameInactive++;
            _selected = EventSystem.current.currentSelectedGameObject;

            if (_current == null)
            {
                _current = GetComponent<SelectablePartComponent>();
            }

            GameObject cur = null;
            if (_current != null)
            {
                cur = _current.gameObject;
            }

            // Nothing is done when nothing is selected or when the selection is this object's own
            // part component.
            if (_selected == cur || _selected == null)
                return;

            // The search is limited to Selectables under ScrollContent; a match is needed for
            // MoveToBorder and, unless global, for any scrolling.
            Selectable current = ScrollContent.GetComponentsInChildren<Selectable>().FirstOrDefault(t => t.gameObject == _selected);

            if (!global && current == null)
                return;

            if (!Horizontal)
            {

                // Items with no neighbour above or below snap the bar to an end, and the distance
                // calculation is skipped.
                if (MoveToBorder(current))
                    return;

                Vector3[] sr = GetCornersInWorld(scrollRect);

                // GetWorldCorners order is bottom-left, top-left, top-right, bottom-right, so
                // [1].y is the top edge and [0].y the bottom edge. The 0.1 tolerance below stops
                // tiny float differences from causing a scroll.
                Vector3[] sct = GetCornersInWorld(_selected.GetComponent<RectTransform>());

                //  scroll si l'objet n'est pas visible

                if (sct[1].y > sr[1].y + 0.1f)
                {
                    // Example: the selection's top is 50 above the viewport top, paddingTop is 10,
                    // content is 1000 and viewport is 400, giving (50+10)/600 = 0.1.
                    if (!IsPageMode)
                        _distToGo = (sct[1].y - sr[1].y + paddingTop) / (ScrollContent.rect.height - scrollRect.rect.height);
                    else
                        _distToGo = (sct[0].y - sr[0].y + paddingTop) / (ScrollContent.rect.height - scrollRect.rect.height);
                    Move(_distToGo);

                    _initDistToGo = _distToGo;
                }
                if (sct[0].y < sr[0].y - 0.1f)
                {
                    // The selection lies below the viewport, so the difference is negative and the
                    // bar moves down toward 0.
                    if (!IsPageMode)
                        _distToGo = (sct[0].y - sr[0].y - paddingBottom) / (ScrollContent.rect.height - scrollRect.rect.height);
                    else
                        _distToGo = (sct[1].y - sr[1].y - paddingBottom) / (ScrollContent.rect.height - scrollRect.rect.height);
                    Move(_distToGo);
                    _initDistToGo = _distToGo;
                }
            }
            else
            {
                Vector3[] sr = GetCornersInWorld(scrollRect);

                Vector3[] sct = GetCornersInWorld(_selected.GetComponent<RectTransform>());

                // Corner [2].x is the right edge and [1].x the left edge; the horizontal branch
                // has no MoveToBorder step.
                if (sct[2].x > sr[2].x + 0.1f)
                {
                    if (!IsPageMode)
                        _distToGo = (sct[2].x - sr[2].x + paddingTop) / (ScrollContent.rect.width - scrollRect.rect.width);
                    else
                        _distToGo = (sct[1].x - sr[1].x + paddingTop) / (ScrollContent.rect.width - scrollRect.rect.width);
                    Move(_distToGo);
                    _initDistToGo = _distToGo;
                }
                if (sct[1].x < sr[1].x - 0.1f)
                {
                    if (!IsPageMode)
                        _distToGo = (sct[1].x - sr[1].x - paddingBottom) / (ScrollContent.rect.width - scrollRect.rect.width);
                    else
                        _distToGo = (sct[2].x - sr[2].x - paddingBottom) / (ScrollContent.rect.width - scrollRect.rect.width);
                    Move(_distToGo);
                    _initDistToGo = _distToGo;
                }

            }
        }

        /// <summary>
        /// Does nothing without ScrollBar; value 1 is the top of a vertical bar and 0 the bottom.
        /// </summary>
        bool MoveToBorder(Selectable current)
        {
            // Returns false when there is no bar or the selection is not a Selectable in the
            // content, which lets Refresh compute a distance instead.
            if (current == null || !ScrollBar)
                return false;

            if (current.navigation.selectOnUp == null)
            {
                ScrollBar.value = 1;
                return true;
            }

            // This is reached only when an up neighbour exists, so an item with neither neighbour
            // always goes to value 1.
            if (current.navigation.selectOnDown == null)
            {
                ScrollBar.value = 0;
                return true;
            }

            return false;
        }

        private void Move(float value)
        {
            // With a bar, the fraction is added to its value, which Unity clamps to 0..1. Without
            // one, the content moves by fraction × (content − viewport); for example, 0.1 × 600
            // moves it 60 units down.
            if (ScrollBar)
                ScrollBar.value += _distToGo;
            else
                if (Horizontal)
                    ScrollContent.position = new Vector2(ScrollContent.position.x - value * (ScrollContent.rect.width - scrollRect.rect.width), ScrollContent.position.y);
                else
                    ScrollContent.position = new Vector2(ScrollContent.position.x, ScrollContent.position.y - value * (ScrollContent.rect.height - scrollRect.rect.height));
        }

        private Vector3[] GetCornersInWorld(RectTransform tr)
        {
            Vector3[] corners = new Vector3[4];
            Vector3[] newcorners = new Vector3[4];
            tr.GetWorldCorners(corners);


            // Every axis is scaled, and viewport and selection corners both pass through here, so
            // their differences scale alike; the paddings added afterwards are not scaled.
            if (CameraCanvas)// on a une échelle assez spécial avec les caméra ortho, vu que la camera est à 0 sur la cam ortho et a -1000 d'altitude( pour les tests en mode normal de travail...)
            {
                int incr = 0;
                foreach (Vector3 v3 in corners)
                {
                    newcorners[incr] = new Vector3(v3.x * 100, v3.y * 100, v3.z * 100);
                    incr++;
                }
                return newcorners;
            }
            return corners;
        }

        /// <summary>
        /// The walk stops at the first Canvas found upward; if there is none, CameraCanvas keeps
        /// its previous value.
        /// </summary>
        void GetCanvas(GameObject g)
        {
            if (g.GetComponent<Canvas>() != null)
            {
                Canvas c = g.GetComponent<Canvas>();
                CameraCanvas = c.renderMode != RenderMode.ScreenSpaceOverlay;
            }
            else
            {
                if (g.transform.parent != null)
                    GetCanvas(g.transform.parent.gameObject);
            }
        }
    }
}
