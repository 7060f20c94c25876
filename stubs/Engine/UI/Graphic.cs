// Stands in for Unity's UI package (com.unity.ugui, UnityEngine.UI): the graphics Text, Image and
// RawImage. They hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Something the UI draws: a colour and a material.</summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material { get; set; }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>A text label. Its preferred size is estimated from the characters and the font size.</summary>
    public class Text : Graphic, ILayoutElement
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; }

        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in text.Split('\n'))
                {
                    widest = Mathf.Max(widest, line.Length * fontSize * 0.5f);
                }
                return widest;
            }
        }

        public virtual float preferredHeight
        {
            get { return text.Split('\n').Length * fontSize * 1.15f; }
        }

        float ILayoutElement.minWidth { get { return 0f; } }
        float ILayoutElement.minHeight { get { return 0f; } }
        float ILayoutElement.preferredWidth { get { return preferredWidth; } }
        float ILayoutElement.preferredHeight { get { return preferredHeight; } }
        int ILayoutElement.layoutPriority { get { return 0; } }
    }

    /// <summary>A sprite, with its fill settings.</summary>
    public class Image : Graphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1
        }

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public bool preserveAspect { get; set; }

        private float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>A texture with a uv rectangle.</summary>
    public class RawImage : Graphic
    {
        public Texture texture { get; set; }

        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
