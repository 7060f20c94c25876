/*
 * Represents one row of a scroll grid, whose object can be rebound to another row number through
 * SetIndex. Each refresh takes that row's slice of the menu ordering and rebinds a fixed set of
 * model and actor buttons to it. Actor buttons display regions of a shared stage render texture,
 * so after binding a coroutine delayed by one frame refreshes the visuals, hides unused slots and
 * marks the stage dirty. LoadPoster fetches posters once scrolling slows and applies them only if
 * the row still shows the line it was asked for.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class ButtonLineComponent : MonoBehaviour
    {
        #region Fields

        private StageComponent _stage;

        private ScrollRectComponent _parent;

        private RectTransform _rectTransform;

        public ModelButtonComponent[] ModelButtons;

        public ActorButtonComponent[] ActorButtons;

        private ScrollLayout _scrollLayout;

        /// <summary>
        /// This row's slice of CurrentOrdering, at most ColumnNumber buttons and possibly fewer on
        /// the last row.
        /// </summary>
        private Button[] _buttons;

        /// <summary>
        /// Picture coroutine of the latest Refresh; stopped when the row refreshes again or is
        /// destroyed.
        /// </summary>
        private StoppableCoroutine _loadPostersCoroutine;
        #endregion


        public Button[] GetButtonModels
        {
            get
            {
                return _buttons;
            }
        }

        public int GetButtonCount
        {
            get
            {
                // Zero until the first Refresh has filled the slice.
                return (_buttons != null) ? _buttons.Length : 0;
            }
        }

        public int LineIndex
        {
            get;
            private set;
        }
        #region Init

        /// <summary>
        /// References are stored before SetIndex because Refresh reads the parent and the layout.
        /// Refresh's picture coroutine waits one frame, so the actor setup below finishes before
        /// any visuals are applied.
        /// </summary>
        public void Init(int index, ScrollLayout scrollLayout, ActorButtonComponent[] actors, ModelButtonComponent[] models, ScrollRectComponent parent, StageComponent stage)
        {
            _rectTransform = gameObject.GetComponent<RectTransform>();
            _parent = parent;
            _stage = stage;
            _scrollLayout = scrollLayout;
            ModelButtons = models;
            ActorButtons = actors;

            SetIndex(index);

            // A top-left anchor and pivot make the row's position measure downward from the
            // container's top edge.
            GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            GetComponent<RectTransform>().pivot = new Vector2(0, 1);

            for (int i = 0; i < ActorButtons.Length; ++i)
            {
                ActorButtons[i].transform.SetParent(gameObject.transform);
                ActorButtons[i].gameObject.name = "ActorButton_" + i.ToString();
                RectTransform rect = ActorButtons[i].GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0, 0.5f);
                rect.anchorMax = new Vector2(0, 0.5f);
                rect.pivot = new Vector2(0.5f, 0.5f);
                rect.sizeDelta = _scrollLayout.ButtonSizeInPixel;
                // With a centred pivot, each x is the slot's left edge plus half a width: size 200
                // and spacing 20 put slot 2 at 440 + 100 = 540.
                rect.anchoredPosition = new Vector2(((_scrollLayout.ButtonSizeInPixel.x + _scrollLayout.ButtonSpacingInPixel.x) * i) + _scrollLayout.ButtonSizeInPixel.x / 2, 0);

                ActorButtons[i].ParentMenu = _parent.ScrollMenuParent;
            }
        }

        public void SetIndex(int index)
        {
            LineIndex = index;
            Refresh();
        }
        #endregion

        #region Refresh

        public void Refresh()
        {
            gameObject.name = "Line_" + LineIndex.ToString();
            SetPosition();
            _buttons = _parent.ScrollMenuParent.CurrentOrdering.Skip(LineIndex * _scrollLayout.ColumnNumber).Take(_scrollLayout.ColumnNumber).ToArray();
            this.UpdateButtonModel(_buttons);
            // Stops the previous picture load so visuals for an old slice cannot land after the
            // new binding.
            _loadPostersCoroutine?.Stop();
            StartCoroutine(LoadAllpictures(_buttons));
        }

        private void OnDestroy()
        {
            _loadPostersCoroutine?.Stop();
        }

        private IEnumerator LoadAllpictures(Button[] buttons)
        {
            // Stored so Refresh and OnDestroy can stop it; LoadAllpictures only waits for it to
            // finish.
            _loadPostersCoroutine = this.StartStoppableCoroutine(SetPicture(buttons));
            yield return _loadPostersCoroutine.WaitFor();
        }

        private void SetPosition()
        {
            // Y is negative because rows go down from the top: a top margin of 10, height 300 and
            // spacing 20 put row 2 at -(10 + 640) = -650. Width covers ColumnNumber buttons and
            // one gap fewer, for example 5 × 200 + 4 × 20 = 1080.
            _rectTransform.anchoredPosition = new Vector2(_scrollLayout.LeftMargin, -(_scrollLayout.TopMargin + ((_scrollLayout.ButtonSizeInPixel.y + _scrollLayout.ButtonSpacingInPixel.y) * LineIndex)));
            _rectTransform.sizeDelta = new Vector2(_scrollLayout.ButtonSizeInPixel.x * _scrollLayout.ColumnNumber + (_scrollLayout.ColumnNumber - 1) * _scrollLayout.ButtonSpacingInPixel.x, _scrollLayout.ButtonSizeInPixel.y);
        }

        private void UpdateButtonModel(Button[] buttons)
        {
            // ModelButtons and ActorButtons must hold at least as many entries as this slice.
            for (int i = 0; i < buttons.Length; ++i)
            {
                ModelButtons[i].Init(_stage, buttons[i], _parent.MenuSettings);
                ActorButtons[i].Button = buttons[i];
            }
        }

        private IEnumerator SetPicture(Button[] buttons)
        {
            // Waits one frame before touching any visuals.
            yield return null;
            for (int i = 0; i < ActorButtons.Length; ++i)
            {
                if (i < buttons.Length)
                {
                    if (!ActorButtons[i].gameObject.activeSelf)
                    {
                        ActorButtons[i].gameObject.SetActive(true);
                    }
                    ModelButtons[i].InitVisual();
                    ActorButtons[i].SetTexture(_stage.RenderTexture, _stage.GetUVRectFromModel(ModelButtons[i], ActorButtons[i].MenuSettings));
                    ActorButtons[i].Refresh();
                    ActorButtons[i].SetActive(true);

                    if (ModelButtons[i].Button.Icon != null)
                    {
                        // Uses only a sprite already cached at the menu's texture size; LoadPoster
                        // is what fetches posters and fills that cache.
                        Sprite sprite = RvolutionController.Instance.GetSpriteFromBuffer(ModelButtons[i].Button.Icon, ModelButtons[i].MenuSettings.TextureSizeInPixel.x, ModelButtons[i].MenuSettings.TextureSizeInPixel.y);
                        ModelButtons[i].SetTexture(sprite);
                    }
                    else
                    {
                        ModelButtons[i].SetTexture(null);
                    }
                    ModelButtons[i].RefreshVisual();
                }
                else
                {
                    // Slots past the slice, as on a short last row, are unbound and hidden.
                    ActorButtons[i].Button = null;
                    ActorButtons[i].SetActive(false);
                }

            }
            // Marks the stage dirty so the shared render texture is redrawn with the new bindings.
            _stage.SetDirty(true);
        }

        /// <summary>
        /// targetLine is the row the caller wanted; because the row can be rebound while waiting,
        /// the fetched sprite is still cached but applied only if LineIndex still matches.
        /// </summary>
        public IEnumerator LoadPoster(ModelButtonComponent buttonComponent, Guid buttonId, int targetLine)
        {
            //Posters are loaded when scrollspeed is done
            yield return new WaitUntil(() =>
            {
                return Math.Abs(_parent.ScrollRect.velocity.y) < 40;
            });

            if (buttonComponent.Button.Icon != null)
            {
                yield return RvolutionBusiness.Instance.GetSprite(buttonComponent.Button.Icon, PictureTypeEnum.Poster, _parent.MenuSettings.TextureSizeInPixel.x, _parent.MenuSettings.TextureSizeInPixel.y, (result) =>
                {
                    if (result != null)
                    {
                        RvolutionController.Instance.AddSpriteToBuffer(buttonComponent.Button.Icon, result, _parent.MenuSettings.TextureSizeInPixel.x, _parent.MenuSettings.TextureSizeInPixel.y);
                        if (targetLine == LineIndex)
                        {
                            buttonComponent.SetTexture(result);
                            buttonComponent.RefreshVisual();
                        }
                    }
                }, false);
            }
        }
        #endregion

        #region Selection
        public int SelectButton(int indexInLine)
        {
            // Clamp keeps the index inside this row: with 3 buttons, index 5 gives 2. On an empty
            // row the upper bound is -1, so a non-negative index returns -1 and nothing is
            // selected.
            indexInLine = Mathf.Clamp(indexInLine, 0, _buttons.Length - 1);
            if (indexInLine >= 0)
            {
                ActorButtons[indexInLine].Select();
            }
            return indexInLine;
        }
        #endregion
    }
}
