using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    /// <summary>
    /// Grid element sized and placed by its handler's grid instead of its own parent.
    /// </summary>
    public class LayoutGridElement : LayoutGridBaseElement
    {
        /// <summary>
        /// N'agit que sur la taille du composant.
        /// </summary>
        public bool ScaleOnly;

        /// <summary>
        /// Position relative en fonction de la taille des cellules.
        /// Point d'origine en haut gauche de la grille. Axes paramétrables avec IgnoreXAxis, IgnoreYAxis .
        /// </summary>
        public Vector2 RelativePosition;

        /// <summary>
        /// Ignore l'axe horizontal pour le calcul de positionnement.
        /// </summary>
        public bool IgnoreXAxis;

        /// <summary>
        /// Ignore l'axe vertical pour le calcul de positionnement.
        /// </summary>
        public bool IgnoreYAxis;

        /// <summary>
        /// Scale relative de l'objet en fonction de la grille, sauf si l'un des paramètres ignore est utilisé.
        /// </summary>
        public Vector2 RelativeScale;

        /// <summary>
        /// Ignore la scale sur l'axe horizontal. 
        /// </summary>
        public bool IgnoreXAxisScale;

        /// <summary>
        /// Ignore la scale sur l'axe vertical.
        /// </summary>
        public bool IgnoreYAxisScale;
        
        public override void Recalculate()
        {
            RectTransform layoutHandlerTransform = Handler.GetComponent<RectTransform>();
            RectTransform transform = GetComponent<RectTransform>();
            // Pivot and anchors go top-left so the position below is the element's top-left corner
            // on the grid.
            transform.pivot = transform.anchorMin = transform.anchorMax = new Vector2(0, 1);

            // Cell size comes from the handler rect; zero cells give non-finite values that
            // IsCorrect rejects.
            float cellSizeX = layoutHandlerTransform.rect.size.x / Handler.HorizontalCells;
            float cellSizeY = layoutHandlerTransform.rect.size.y / Handler.VerticalCells;

            float width = transform.sizeDelta.x;
            float height = transform.sizeDelta.y;

            if (!IgnoreXAxisScale)
            {
                width = cellSizeX * RelativeScale.x;
            }

            if (!IgnoreYAxisScale)
            {
                height = cellSizeY * RelativeScale.y;
            }

            // Applied after grid sizing, so the controlling axis overrides the other.
            switch (AspectMode)
            {
                case AspectRatioFitter.AspectMode.WidthControlsHeight:
                    height = width;
                    break;
                case AspectRatioFitter.AspectMode.HeightControlsWidth:
                    width = height;
                    break;
                case AspectRatioFitter.AspectMode.None:
                    break;
                case AspectRatioFitter.AspectMode.FitInParent:
                    break;
                case AspectRatioFitter.AspectMode.EnvelopeParent:
                    break;
            }

            // applique à l'objet la taille calculée
            if (IsCorrect(width) && IsCorrect(height))
            {
                LayoutElement layoutElement = GetComponent<LayoutElement>();
                // When a layout group controls the element, it is sized through LayoutElement
                // instead of sizeDelta, which the group would overwrite.
                if (layoutElement != null && layoutElement.ignoreLayout == false)
                {
                    if (!IgnoreXAxisScale)
                    {
                        layoutElement.preferredWidth = layoutElement.minWidth = width;
                        // Zero flexible size stops the group from stretching the element beyond
                        // the grid size.
                        layoutElement.flexibleWidth = 0;
                    }

                    if (!IgnoreYAxisScale)
                    {
                        layoutElement.preferredHeight = layoutElement.minHeight = height;
                        layoutElement.flexibleHeight = 0;
                    }
                }
                else
                {
                    transform.sizeDelta = new Vector2(width, height);
                }
            }


            // Si l'on a pas spécifié uniquement la scale, on applique la position relative en x et en y
            if (!ScaleOnly)
            {
                // recup description parent
                Vector3 parentPos = Handler.transform.position;
                float newPosX;
                float newPosY;

                if (IgnoreXAxis)
                {
                    // Si on doit ignorer l'axe des x on applique la position actuelle elle ne change pas
                    newPosX = base.transform.position.x;
                }
                else
                {
                    // on modifie la position des x relative à la position du parent et à la taille des cellules
                    // !! cette position demande une largeur d'élement strictement fixe sinon elle sera inexacte !!
                    newPosX = parentPos.x + (RelativePosition.x * cellSizeX * Handler.transform.lossyScale.x);
                }

                if (IgnoreYAxis)
                {
                    // Si on doit ignorer l'axe des y on applique la position actuelle elle ne change pas
                    newPosY = base.transform.position.y;
                }
                else
                {
                    // on modifie la position des y relative à la position du parent et à la taille des cellules
                    // !! cette position demande une hauteur d'élement strictement fixe sinon elle sera inexacte !!
                    newPosY = parentPos.y - (RelativePosition.y * cellSizeY * Handler.transform.lossyScale.y);
                }

                // Applique la nouvelle position
                if (IsCorrect(newPosX) && IsCorrect(newPosY))
                {
                    base.transform.position = new Vector2(newPosX, newPosY);
                }
            }
        }

        private bool IsCorrect(float value)
        {
            return !float.IsNaN(value) && !float.IsInfinity(value);
        }

        public override void RegisterToHandler()
        {
            // Registering only once keeps the list free of duplicates.
            if (Handler == null || Handler.RegisteredElements.Contains(this))
            {
                return;
            }

            Handler.RegisteredElements.Add(this);
            // Removing before adding keeps a single subscription whatever was there before.
            Handler.LayoutChanged -= Recalculate;
            Handler.LayoutChanged += Recalculate;
        }

        public void OnEnable()
        {
            RegisterToHandler();
        }

        /// <summary>
        /// Calcule la taille utilisée.
        /// </summary>
        /// <returns></returns>
        public Vector2 GetScale()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            return rectTransform.sizeDelta;
        }
        
        public AspectRatioFitter.AspectMode AspectMode;
    }
}
