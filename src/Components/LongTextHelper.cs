/*
 * Handles text wider than its parent: it fades the edges through a custom shader and, when
 * AnimationActive is set, scrolls the text left in a loop. Start gives the Text its own material
 * instance built from ShaderUsed. Update compares the scaled text width with the parent width each
 * frame and either animates, pins the text, or centres it and turns the fade off.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class LongTextHelper : MonoBehaviour
    {
        /// <summary>
        /// Scrolling speed in UI units per second.
        /// </summary>
        public float Speed = 100;
        public float FadeOutSize = 150;
        public bool FadeOutActive = true;
        public Shader ShaderUsed;
        public bool AnimationActive = false;

        private RectTransform _parentRect;
        private RectTransform _textRectT;
        private bool _restart;
        private float _animValue;
        private Material _fadeOutMaterial;
        
        /// <summary>
        /// Includes the horizontal local scale, so a scaled text is measured at its displayed
        /// width.
        /// </summary>
        private float TextRectWidth { get { return _textRectT.rect.width * _textRectT.transform.localScale.x; } }

        void Start()
        {
            _parentRect = transform.parent.GetComponent<RectTransform>();
            _textRectT = GetComponent<RectTransform>();
            _restart = true;
            // Each instance gets its own material, so the fade settings of one label do not affect
            // the others.
            _fadeOutMaterial = new Material(ShaderUsed);
            Text text = GetComponent<Text>();
            if (_fadeOutMaterial != null && text != null)
            {
                text.material = _fadeOutMaterial;
            }
        }

        private void Update()
        {
            if (CheckIfOverflow())
            {
                ApplyFadeOut();

                if (AnimationActive)
                {
                    DoAnimation();
                }
                else
                {
                    // Restarting makes a later animation start from the pinned position rather
                    // than resume midway.
                    _restart = true;
                    // Example: with a parent 300 wide and text 500 wide, x is pinned to (500 -
                    // 300) / 2 = 100.
                    _textRectT.anchoredPosition = new Vector2(-(_parentRect.rect.width - TextRectWidth) / 2, 0);
                }
            }
            else
            {
                _textRectT.anchoredPosition = Vector2.zero;
                DeactivateFadeOut();
            }
        }

        private void DoAnimation()
        {
            if (_restart)
            {
                _animValue = -(_parentRect.rect.width - TextRectWidth) / 2;
                _restart = false;
            }

            _animValue -= Time.deltaTime * Speed;

            // Once the text has moved a full width past the start (to -400 in the 300/500
            // example), it wraps to (300 + 500) / 2 = 400 and comes back in from the right.
            if (_animValue < -(_parentRect.rect.width - TextRectWidth) / 2 - TextRectWidth)
            {
                _animValue = (_parentRect.rect.width + TextRectWidth) / 2;
            }

            _textRectT.anchoredPosition = new Vector2(_animValue, 0);
        }

        private void ApplyFadeOut()
        {
            if (FadeOutActive)
            {
                ActivateFadeOut();
            }
            else
            {
                DeactivateFadeOut();
            }
        }

        private void ActivateFadeOut()
        {
            // The shader's fade size is set from FadeOutSize, and setting it to 0 turns the fade
            // off.
            _fadeOutMaterial.SetFloat("_SizeLerp", FadeOutSize);

            Vector3[] v = new Vector3[4];
            _parentRect.GetWorldCorners(v);

            // Index 2 of the world corners is the parent's top-right corner, so the fade ends at
            // the parent's right edge in world x.
            _fadeOutMaterial.SetFloat("_EndLerp", v[2].x);
        }

        private void DeactivateFadeOut()
        {
            _fadeOutMaterial.SetFloat("_SizeLerp", 0);
        }

        private bool CheckIfOverflow()
        {
            return TextRectWidth > _parentRect.rect.width;
        }
    }
}
