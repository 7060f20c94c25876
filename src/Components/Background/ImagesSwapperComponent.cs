/*
 * Shows one of two picture slots, A and B, and swaps them. A new image goes into the inactive
 * slot, which is made visible while the active one is hidden, and then the slot index flips. The
 * fade methods are virtual, so a subclass can change how a picture appears. Despite their names,
 * the base fades set the final alpha in one step. The component also applies a quiz effect
 * material with an adjustable strength to the shown picture.
 */
using System.Collections;
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Background
{
    public class ImagesSwapperComponent : MonoBehaviour
    {
        [SerializeField] private Sprite _defaultSpriteIfNull;
        [SerializeField] private bool Sliced;

        [SerializeField] private GraphicSwapperElement _imageElementA = null; //< first picture
        [SerializeField] private GraphicSwapperElement _imageElementB = null; //< second picture

        /// <summary>
        /// A value of 1 means slot B is active. Any other value means slot A is active. Start sets
        /// it to 1.
        /// </summary>
        private int _slot; //< current active picture slot index
        private Material _quizzMaterial;
        protected Coroutine _fadeInCoroutine;
        protected Coroutine _fadeOutCoroutine;

        protected GraphicSwapperElement GetActiveGraphicElement
        {
            get { return _slot == 1 ? _imageElementB : _imageElementA; }
        }

        protected GraphicSwapperElement GetInactiveGraphicElement
        {
            get { return _slot == 1 ? _imageElementA : _imageElementB; }
        }

        /// <summary>
        /// first text configuration
        /// </summary>
        void Start()
        {
            _slot = 1;
            // If either slot is unassigned, both pictures keep their editor colours and image
            // type.
            if (_imageElementA == null || _imageElementB == null) return;

            Color zero = new Color(0, 0, 0, 0);
            _imageElementB.Picture.color = zero;
            _imageElementA.Picture.color = zero;

            // Both slots always share the same image type.
            _imageElementA.Picture.type = _imageElementB.Picture.type = Sliced ? Image.Type.Sliced : Image.Type.Simple;
        }

        public void SwitchSlot()
        {
            _slot = (_slot == 1 ? 2 : 1);
        }

        public void ResetBackgroundsToDefault()
        {
            // SetImage is virtual, so on a BackgroundsSwapperComponent these calls also stop the
            // video.
            SetImage("None", null);
            SetImage("None", null);
        }

        /// <summary>
        /// set new image with id name
        /// </summary>
        /// <param name="name"> id  </param>
        /// <param name="source"> new image texture  </param>
        public virtual void SetImage(string name, Sprite source)
        {
            // The new picture goes into the inactive slot. The fades below swap visibility, then
            // the slot flips so the new picture becomes the active one.
            GraphicSwapperElement active = GetActiveGraphicElement;
            GraphicSwapperElement inactive = GetInactiveGraphicElement;

            if (active == null || inactive == null) return;
            //on annule si on charge à nouveau la même chose que le background
            if (name == active.Name) return;

            inactive.Name = name;
            // A null sprite falls back to the serialized default sprite.
            inactive.Picture.sprite = source ?? _defaultSpriteIfNull;
            // Clears any video or quiz material left on this slot from an earlier use.
            inactive.Picture.material = null;

            FadeIn(inactive.Picture);
            FadeOut(active.Picture);

            _slot = (_slot == 1 ? 2 : 1);
        }

        public virtual void FadeIn(Image target)
        {
            if (_fadeInCoroutine != null)
            {
                StopCoroutine(_fadeInCoroutine);
            }
            int myInt = 1;
            if (this is BackgroundsSwapperComponent)
            {
                // For the video swapper, the picture becomes visible when it has a sprite or when
                // no video path is set. A sprite-less picture while a video path is set stays at
                // alpha 0. Unity objects convert to bool, so a missing sprite counts as false.
                myInt = target?.sprite || string.IsNullOrEmpty((this as BackgroundsSwapperComponent)?.CurrentPlayingVideoPath) ? 1 : 0;
            }
            else
            {
                // Other swappers show the picture only when it has a sprite.
                myInt = target?.sprite ? 1 : 0;
            }
            _fadeInCoroutine = StartCoroutine(FadeCoroutine(target, 0, myInt));

        }

        public virtual  void FadeOut(Image target)
        {
            if (_fadeOutCoroutine != null)
            {
                StopCoroutine(_fadeOutCoroutine);
            }
            _fadeOutCoroutine = StartCoroutine(FadeCoroutine(target, 1, 0));
        }

        /// <summary>
        /// Only alphaEnd is used. It is applied immediately with a white colour, and the coroutine
        /// ends in the same frame.
        /// </summary>
        private IEnumerator FadeCoroutine(Image target, float alphaStart, float alphaEnd)
        {
            if (target == null)
            {
                yield break;
            }
            Image image = target.gameObject.GetComponent<Image>();
            image.color = new Color(1, 1, 1, alphaEnd);
            yield break;
        }

        /// <summary>
        /// Picks the quiz effect material from Resources/Materials; it is put on the picture shown
        /// by the next SetFactorEffect. An unknown effect leaves the picture plain.
        /// </summary>
        public void SetQuizzMaterial(string effectName)
        {
            var material = Resources.Load<Material>("Materials/" + effectName);
            // Copies the loaded material so that SetFloat changes this instance and not the shared
            // asset.
            _quizzMaterial = material == null ? null : new Material(material);
        }

        /// <summary>
        /// Applies the quiz material to the shown picture with this strength, 1 for the full
        /// effect and 0 for none.
        /// </summary>
        public void SetFactorEffect(float factor)
        {
            GraphicSwapperElement active = GetActiveGraphicElement;
            if (active == null || _quizzMaterial == null) return;
            active.Picture.material = _quizzMaterial;
            // The strength goes to the shader property "_Factor". The picture keeps this material
            // until SetImage or ResetMaterials replaces it.
            _quizzMaterial.SetFloat("_Factor", factor);
        }

        public void ResetMaterials()
        {
            GraphicSwapperElement active = GetActiveGraphicElement;
            GraphicSwapperElement inactive = GetInactiveGraphicElement;
            if (active == null || inactive == null) return;
            active.Picture.material = null;
            inactive.Picture.material = null;
        }
    }
}
