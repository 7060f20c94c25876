/*
 * One off-screen grid of buttons that StageDirectorComponent captures into a shared render
 * texture, which the stage then pushes to its actor buttons' images. Init must run before Start,
 * because Start lays out the grid from the menu settings that Init stores. The dirty and
 * major-dirty flags tell the director what to capture next. Major dirty also clears IsReady until
 * a capture finishes, and WaitStageToBeReady waits for that. GetUVRectFromModel turns a model's
 * place in Models into its cell of the texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Stage
{
    [RequireComponent(typeof(GridLayoutGroup))]
    [RequireComponent(typeof(CanvasGroup))]
    public class StageComponent : MonoBehaviour
    {
        private GridLayoutGroup _gridLayout;
        public CanvasGroup CanvasGroup;
        /// <summary>
        /// Checked by the director before capturing a plain-dirty stage; Start defaults it to
        /// always true when unset.
        /// </summary>
        public Func<bool> IsReadyToRender;
        
        public List<ModelButtonComponent> Models = new List<ModelButtonComponent>();

        private RenderTexture _renderTexture;

        public RenderTexture RenderTexture
        {
            get => _renderTexture;
            // Setting the texture also points every actor button's image at it, so ActorButtons
            // must be assigned first.
            set
            {
                _renderTexture = value;
                
                foreach (var actorButtonComponent in ActorButtons)
                {
                    actorButtonComponent.Image.texture = value;
                }
            }
        }
        
        /// <summary>
        /// Time.time of the last finished capture; the director captures lower values first.
        /// </summary>
        public float LastRefreshTime { get; set; }
        public ActorButtonComponent[] ActorButtons { get; set; }
        public Canvas Canvas;

        public bool IsReady { get; set; }

        private bool _isMajorDirty;
        private bool _isDirty;

        private MenuSettings _menuSettings;
        private RectTransform _rectTransform;

        void Start()
        {
            _gridLayout = GetComponent<GridLayoutGroup>();
            _rectTransform = GetComponent<RectTransform>();
            CanvasGroup = GetComponent<CanvasGroup>();
            // The stage may have no Canvas; the director binds its camera only when one exists.
            Canvas = GetComponent<Canvas>();
            
            // Reads _menuSettings, so Init must have run before this.
            ApplyMenuSettings();

            if (IsReadyToRender == null)
                IsReadyToRender = () => true;
        }

        public void Init(MenuSettings menusettings, Func<bool> isReadyToRenderFunc)
        {
            _menuSettings = menusettings;
            IsReadyToRender = isReadyToRenderFunc;

            // Init can run before Start, so the group is fetched here too. Alpha 0 keeps the stage
            // hidden until the director shows it for a capture.
            if (CanvasGroup == null)
                CanvasGroup = GetComponent<CanvasGroup>();
            CanvasGroup.alpha = 0;
        }
        
        private void ApplyMenuSettings()
        {
            // Column count divides the frame width by the button width.
            var horizontalButtonNumber = Mathf.FloorToInt(StageDirectorComponent.FRAME_SIZE_WIDTH / _menuSettings.ButtonSizeInPixel.x);
            var verticalButtonNumber = Mathf.FloorToInt(StageDirectorComponent.FRAME_SIZE_WIDTH / _menuSettings.ButtonSizeInPixel.y);

            _gridLayout.cellSize = _menuSettings.ButtonSizeInPixel;
            _gridLayout.spacing = Vector2.zero;
            // Example: 480-pixel-wide buttons give 4, the same per-row count that
            // GetUVRectFromIndex uses.
            _gridLayout.constraintCount = horizontalButtonNumber;
        }

        /// <summary>
        /// Set this stage dirty to update next
        /// </summary>
        public void SetDirty(bool isMajorDirty = false)
        {
            _isDirty = true;
            // The OR keeps a pending major flag when a plain SetDirty follows it.
            _isMajorDirty |= isMajorDirty;

            if (_isMajorDirty)
            {
                IsReady = false;
            }
        }

        /// <summary>
        /// Called by the director when a capture starts.
        /// </summary>
        public void SetUndirty()
        {
            _isDirty = false;
            _isMajorDirty = false;
        }
        
        public bool IsDirty()
        {
            return _isDirty || _isMajorDirty;
        }
        
        public bool IsMajorDirty()
        {
            return _isMajorDirty;
        }

        public void SetRelatedMenuVisible(bool visible)
        {
            // Treats the first actor button's menu as the stage's menu; without buttons or a menu,
            // nothing happens.
            if (ActorButtons == null || !ActorButtons.Any() || ActorButtons[0].ParentMenu == null)
                return;
            
            var button = ActorButtons[0];

            if (visible)
            { 
                button.ParentMenu.FadeInCoroutine();
                return;
            }
            
            button.ParentMenu.FadeOutCoroutine();
        }

        /// <summary>
        /// Yields each frame until the director's EndRenderAtlas sets IsReady.
        /// </summary>
        public IEnumerator WaitStageToBeReady()
        {
            while (!IsReady)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Uses the model's position in Models, matched by reference, as the grid index; a model
        /// not in the list gets an empty rect at the origin.
        /// </summary>
        public Rect GetUVRectFromModel(ModelButtonComponent model, MenuSettings menuSettings)
        {
            for (int i = 0; i < Models.Count; i++)
            {
                if (Models[i] == model)
                {
                    return StageDirectorComponent.GetUVRectFromIndex(i, menuSettings);
                }
            }

            return new Rect(0, 0, 0, 0);
        }
    }
}
