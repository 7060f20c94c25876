using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    /// <summary>
    /// Permet d'afficher un texte en taille fixe par rapport à une grille prédéfinie. 
    /// </summary>
    [ExecuteInEditMode]
    public class GridElementText : MonoBehaviour
    {
        /// <summary>
        /// Force la mise à jour de l'ui.
        /// </summary>
        public bool ForceUpdate;

        /// <summary>
        /// Utilise les positions en pourcentage si disponible.
        /// </summary>
        public bool UsePercent;

        /// <summary>
        /// Gameobject parent.
        /// </summary>
        public RectTransform Parent;

        /// <summary>
        /// Taille relative en fonction du nombre de lgnes.
        /// </summary>
        public float VerticalCells;

        /// <summary>
        /// Taille en % du montant des cases verticales. (1 = 100% de la case, 0.5 = 50% de la taille de la case)
        /// </summary>
        public float RelativeSizeText;

        /// <summary>
        /// Font size follows the parent height divided into VerticalCells rows.
        /// </summary>
        private float _cellSizeY;
        private Vector2 _lastSize;
        private Text _text;

        private void Start()
        {
            // The Text is fetched before the Parent check so later calls find it once a Parent is
            // set.
            _text = GetComponent<Text>();

            if (Parent == null)
            {
                return;
            }

            Recalculate();
        }

        public void Recalculate()
        {
            Configure();
            ApplyTransformation();
        }

        private void Update()
        {
            if (Parent == null)
                return;

            // Runs only on a parent resize or while ForceUpdate is set.
            if (Parent.rect.size != _lastSize || ForceUpdate)
            {
                Recalculate();
            }
        }

        private void Configure()
        {
            _lastSize = Parent.rect.size;
            // Example: parent height 400 with 20 cells gives 20 per cell.
            _cellSizeY = _lastSize.y / VerticalCells;
        }

        private void ApplyTransformation()
        {
            // Percent mode keeps the authored font size and scales the transform by the ratio of
            // preferred sizes at the target font size.
            if (UsePercent)
            {
                // récupère les positions initiales du texte
                float initialSizeX = LayoutUtility.GetPreferredWidth(_text.rectTransform);
                float initialSizeY = LayoutUtility.GetPreferredHeight(_text.rectTransform);
                int initialFontSize = _text.fontSize;
                _text.fontSize = (int) (_cellSizeY * RelativeSizeText);
                // Forces a layout pass so the preferred sizes below reflect the temporary font
                // size.
                Canvas.ForceUpdateCanvases();
            
                // récupère la position finale du texte
                float modifiedSizeX = LayoutUtility.GetPreferredWidth(_text.rectTransform);
                float modifiedSizeY = LayoutUtility.GetPreferredHeight(_text.rectTransform);
            
                // applique le ratio nécessaire à l'affichage du texte afin d'avoir la taille voulue (en %)
                if (initialSizeX > 0f && initialSizeY > 0f)
                    _text.transform.localScale = new Vector3(modifiedSizeX / initialSizeX, modifiedSizeY / initialSizeY, 1f);
            
                // The original font size is restored, so only the scale carries the change.
                _text.fontSize = initialFontSize;
            }
            else
            {
                _text.transform.localScale = Vector3.one;
                // Récupère la taille de l'élément en fonction du nombre de cases définies
                _text.fontSize = (int) (_cellSizeY * RelativeSizeText);
            }

            Canvas.ForceUpdateCanvases();
        }
    }
}
