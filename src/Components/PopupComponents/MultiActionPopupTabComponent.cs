/*
 * Displays one tab of a multi-action popup. Init gives the tab its data and its owning popup.
 * Start then sets the outline background, removes a tab that was never initialised, loads the icon
 * from an asset bundle in a coroutine, and makes a click ask the popup to select this tab. The
 * popup calls SetTabActive to show or hide the highlight.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PopupComponents
{
    public class MultiActionPopupTabComponent : MonoBehaviour
    {
        public MultiActionTab TabData { get; private set; }

        public Button OnClickButton;

        public Image IconImage;
        public Image TabBackground;
        private bool _isInit;
        private MultiActionPopup _parent;
        
        /// <summary>
        /// This must run before Unity calls Start on this object, normally right after
        /// instantiation; otherwise Start destroys the tab.
        /// </summary>
        public void Init(MultiActionTab multiActionTab, MultiActionPopup parent)
        {
            TabData = multiActionTab;
            _parent = parent;
            _isInit = true;
        }


        void Start()
        {
            TabBackground.sprite =
                Resources.Load<Sprite>(
                    "ContextualViews/PopupWindows/Buttons/Outline/outline-circle-selector-full");

            // A tab that was never given data is removed. Destroy takes effect after this frame,
            // so Start returns at once.
            if (!_isInit)
            {
                Destroy(gameObject);
                return;
            }

            StartCoroutine(LoadSprite());


            OnClickButton.onClick.AddListener(() => _parent.SetSelectedTab(this));
        }

        /// <summary>
        /// Waits for the bundle lookup to return its callback. If no sprite comes back, the icon
        /// already on the prefab is kept.
        /// </summary>
        private IEnumerator LoadSprite()
        {
            Sprite s = null;

            yield return
                RvolutionBusiness.Instance.GetSpriteFromBundle(TabData.Icon, sprite => { s = sprite; });

            if (s != null)
            {
                IconImage.sprite = s;
            }
        }

        /// <summary>
        /// An active tab shows the outline background with a black icon. An inactive tab hides the
        /// outline and shows a white icon.
        /// </summary>
        public void SetTabActive(bool isActive)
        {
            if (isActive)
            {
                TabBackground.enabled = true;
                IconImage.color = Color.black;
            }
            else
            {
                TabBackground.enabled = false;
                IconImage.color = Color.white;
            }
        }
    }
}
