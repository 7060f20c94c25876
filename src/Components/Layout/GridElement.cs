using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    /// <summary>
    /// Cet élément s'aligne en mode grille avec son gameobject parent.
    /// Les coordonnées du parent doivent être changés dans le script lui même.
    /// </summary>
    [ExecuteInEditMode]
    public class GridElement : MonoBehaviour
    {
        /// <summary>
        /// Force la mise à jour of the component.
        /// </summary>
        public bool ForceUpdate;

        /// <summary>
        /// Desine la grille sur le plan 2D.
        /// </summary>
        public bool CanDrawGrid;

        /// <summary>
        /// REF au gameobject parent.
        /// </summary>
        public RectTransform Parent;

        /// <summary>
        /// Nombre de cellules horizontales.
        /// </summary>
        public float HorizontalCells;

        /// <summary>
        /// Nombre de cellules verticales.
        /// </summary>
        public float VerticalCells;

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
        public Vector2 RelativeSize;

        /// <summary>
        /// Ignore la scale sur l'axe horizontal. 
        /// </summary>
        public bool IgnoreXAxisScale;

        /// <summary>
        /// Ignore la scale sur l'axe vertical.
        /// </summary>
        public bool IgnoreYAxisScale;
        
        /// <summary>
        /// Permet d'obtenir la taille d'une case en horizontal.
        /// </summary>
        public float CellSizeX
        {
            get
            {
                // Reading the cell size also records the parent size, which keeps Update from
                // seeing a change right after a recalculation.
                _lastSize = Parent.rect.size;
                // With zero cells this gives infinity or NaN, and IsCorrect then leaves the size
                // untouched.
                return _lastSize.x / HorizontalCells;
            }
        }

        /// <summary>
        /// Permet d'obtenir la taille d'une case en vertical.
        /// </summary>
        public float CellSizeY
        {
            get
            {
                _lastSize = Parent.rect.size;
                return _lastSize.y / VerticalCells;
            }
        }

        private Vector2 _lastSize;

        /// <summary>
        /// Without a Parent nothing is computed, here and in every later callback.
        /// </summary>
        private void Awake()
        {
            if (Parent == null)
                return;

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

            // In edit mode the layout is recomputed every frame so inspector edits show at once.
            if (!Application.isPlaying)
            {
                Recalculate();
                return;
            }

            if (CanDrawGrid)
            {
                DrawGrid();
            }

            // In play mode it recomputes only when the parent resized or ForceUpdate is set, which
            // otherwise stays set and recomputes every frame.
            if (Parent.rect.size != _lastSize || ForceUpdate)
            {
                Recalculate();
            }
        }

        private void DrawGrid()
        {
        }

        private void Configure()
        {
            _lastSize = Parent.rect.size;
        }

        private void ApplyTransformation()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            // Starting from the current size keeps an axis unchanged when its scale is ignored.
            float width = rectTransform.sizeDelta.x;
            float height = rectTransform.sizeDelta.y;

            if (!IgnoreXAxisScale)
            {
                // Calcule la taille en fonction de la variable de taille en pourcentage
                width = CellSizeX * RelativeSize.x;
            }

            if (!IgnoreYAxisScale)
            {
                // Example: parent height 600 with 12 vertical cells and RelativeSize.y 2 gives a
                // height of 100.
                height = CellSizeY * RelativeSize.y;
            }

            // Aspect modes are applied after the grid sizing, so the controlling axis wins; the
            // other modes leave both sizes as computed.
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
            
            LayoutElement component = GetComponent<LayoutElement>();
            if (component != null)
            {
                // Layout groups read the minimum size, so it is set even when the sizeDelta write
                // below is skipped.
                component.minWidth = width;
                component.minHeight = height;
            }

            // applique à l'objet la taille calculée
            if (IsCorrect(width) && IsCorrect(height))
            {
                rectTransform.sizeDelta = new Vector2(width, height);
            }
            

            // Si l'on a pas spécifié uniquement la scale, on applique la position relative en x et en y
            if (!ScaleOnly)
            {
                // recup description parent
                Vector3 parentPos = Parent.transform.position;
                // Positions are world positions measured from the parent pivot, with y going down
                // the grid.
                float newPosX;
                float newPosY;

                if (IgnoreXAxis)
                {
                    // Si on doit ignorer l'axe des x on applique la position actuelle elle ne change pas
                    newPosX = transform.position.x;
                }
                else
                {
                    // on modifie la position des x relative à la position du parent et à la taille des cellules
                    // !! cette position demande une largeur d'élement strictement fixe sinon elle sera inexacte !!
                    newPosX = parentPos.x + (RelativePosition.x * CellSizeX * Parent.transform.lossyScale.x);
                }

                if (IgnoreYAxis)
                {
                    // Si on doit ignorer l'axe des y on applique la position actuelle elle ne change pas
                    newPosY = transform.position.y;
                }
                else
                {
                    // on modifie la position des y relative à la position du parent et à la taille des cellules
                    // !! cette position demande une hauteur d'élement strictement fixe sinon elle sera inexacte !!
                    newPosY = parentPos.y - (RelativePosition.y * CellSizeY * Parent.transform.lossyScale.y);
                }

                // Applique la nouvelle position
                if (IsCorrect(newPosX) && IsCorrect(newPosY))
                {
                    transform.position = new Vector2(newPosX, newPosY);
                }
            }
        }

        /// <summary>
        /// Rejects the NaN or infinity produced by dividing by zero cells.
        /// </summary>
        private bool IsCorrect(float value)
        {
            return !float.IsNaN(value) && !float.IsInfinity(value);
        }

        /// <summary>
        /// Calcule la taille utilisée.
        /// </summary>
        /// <returns></returns>
        public Vector2 GetCalculatedSize()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            return rectTransform.sizeDelta;
        }

        /// <summary>
        /// Recomputes when re-enabled because the parent may have resized while the object was
        /// inactive.
        /// </summary>
        private void OnEnable()
        {
            if (Parent == null)
                return;

            Recalculate();
        }
        
        public AspectRatioFitter.AspectMode AspectMode;
    }
}
