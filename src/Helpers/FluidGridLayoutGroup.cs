/*
 * Lays out UI children in a grid of fixed-size cells whose column count follows the available
 * width, and slides them to their slots instead of snapping. The layout pass gets the preferred
 * size from the CalculateLayoutInput methods. SetLayoutHorizontal and SetLayoutVertical then
 * compute each child's target on one axis, record current and target positions in oldPosition and
 * newPosition, and put the child back. FixedUpdate raises progress, and UpdateChild interpolates
 * between the two arrays. It then marks the layout dirty so the next pass records fresh positions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class FluidGridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight
        }
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }
        [SerializeField]
        protected Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField]
        protected Axis m_StartAxis = Axis.Horizontal;
        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;
        /// <summary>
        /// Animation fraction from 0 to 1. It is reset to 0 whenever there are more children than
        /// the position arrays hold.
        /// </summary>
        [SerializeField]
        protected float m_Progress;

        public float progress
        {
            get
            {
                return this.m_Progress;
            }
            set
            {
                this.SetProperty<float>(ref this.m_Progress, value);
            }
        }

        public Corner startCorner
        {
            get
            {
                return this.m_StartCorner;
            }
            set
            {
                this.SetProperty<Corner>(ref this.m_StartCorner, value);
            }
        }

        public Axis startAxis
        {
            get
            {
                return this.m_StartAxis;
            }
            set
            {
                this.SetProperty<Axis>(ref this.m_StartAxis, value);
            }
        }

        public Vector2 cellSize
        {
            get
            {
                return this.m_CellSize;
            }
            set
            {
                this.SetProperty<Vector2>(ref this.m_CellSize, value);
            }
        }

        public Vector2 spacing
        {
            get
            {
                return this.m_Spacing;
            }
            set
            {
                this.SetProperty<Vector2>(ref this.m_Spacing, value);
            }
        }

        /// <summary>
        /// Per-child start and target positions, indexed like rectChildren; these arrays grow but
        /// never shrink.
        /// </summary>
        private Vector2[] oldPosition = new Vector2[1];
        private Vector2[] newPosition = new Vector2[1];

        protected FluidGridLayoutGroup()
        {
        }

        // Override Methods for UI Changes
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            this.SetLayoutInputForAxis(this.padding.horizontal + this.cellSize.x, 0f, 1f, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            // The cells per line are floor((width - padding + spacing + 0.001) / (cell +
            // spacing)), at least 1. With width 430, horizontal padding 10, spacing 10 and cell
            // 100, that is floor(3.9) = 3. Seven children then need ceil(7/3) = 3 rows, for a
            // height of vertical padding + 320. The 0.001 stops an exact fit from rounding down a
            // column.
            int elementInLine = Mathf.Max(1, Mathf.FloorToInt(((this.rectTransform.rect.size.x - this.padding.horizontal + this.spacing.x + 0.001f) / (this.cellSize.x + this.spacing.x))));
            int n = Mathf.CeilToInt(this.rectChildren.Count / (float)elementInLine);

            this.SetLayoutInputForAxis(this.padding.vertical + n * this.cellSize.y + (n - 1) * this.spacing.y, 0f, 1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            this.SetCellsAlongAxis(0);
        }

        public override void SetLayoutVertical()
        {
            this.SetCellsAlongAxis(1);
        }

        private void SetCellsAlongAxis(int axis)
        {
            if (this.rectChildren.Count > this.oldPosition.Length)
            {
                this.progress = 0;
                this.oldPosition = new Vector2[this.rectChildren.Count];
                this.newPosition = new Vector2[this.rectChildren.Count];
            }

            int m_ElmtInLine = Mathf.Max(1, Mathf.FloorToInt(((this.rectTransform.rect.size.x - this.padding.horizontal + this.spacing.x + 0.001f) / (this.cellSize.x + this.spacing.x))));
            int nbElmtPerOtherAxis = Mathf.CeilToInt((this.rectChildren.Count / (float)m_ElmtInLine));

            // cellCountX is the number of cells along the axis being laid out, while cellCountY is
            // the line length used to split the child index.
            int cellCountX = (axis == 0 ? m_ElmtInLine : nbElmtPerOtherAxis);
            int cellCountY = (this.startAxis == Axis.Horizontal ? m_ElmtInLine : nbElmtPerOtherAxis);

            // The Corner order acts as bits: odd values mirror the horizontal axis, and values 2
            // and 3 mirror the vertical axis.
            int cornerX = (int)this.startCorner % 2;
            int cornerY = (int)this.startCorner / 2;

            int cornerOnAxis;
            if (axis == 0)
            {
                cornerOnAxis = cornerX;
            }
            else
            {
                cornerOnAxis = cornerY;
            }

            float currentSpace = cellCountX * this.cellSize[axis] + (cellCountX - 1) * this.spacing[axis];
            float startOffset = this.GetStartOffset(axis, currentSpace);

            for (int i = 0; i < this.rectChildren.Count; i++)
            {
                // With startAxis Horizontal and 3 per line, child 4 gets column 4 % 3 = 1 on axis
                // 0 and row 4 / 3 = 1 on axis 1.
                int childPosInAxis = axis != (int)this.startAxis ? i / cellCountY : i % cellCountY;

                if (cornerOnAxis == 1)
                {
                    childPosInAxis = cellCountX - 1 - childPosInAxis;
                }

                // The child is placed only to read its position back. The old position is saved,
                // the target scaled by progress is applied and stored in newPosition, and the old
                // position is restored. As a result, visible movement comes only from UpdateChild.
                this.oldPosition[i][axis] = this.rectChildren[i].anchoredPosition[axis];
                this.SetChildAlongAxis(this.rectChildren[i], axis, ((startOffset + (this.cellSize[axis] + this.spacing[axis]) * childPosInAxis) * this.progress), this.cellSize[axis]);
                this.newPosition[i][axis] = this.rectChildren[i].anchoredPosition[axis];
                this.rectChildren[i].anchoredPosition = this.oldPosition[i];

            }
        }

        private void FixedUpdate()
        {
            if (this.m_Progress < 1)
            {
                // Writes the field directly instead of going through SetProperty. Progress grows
                // by 0.1 per second of fixed time, about ten seconds from 0 to 1.
                this.m_Progress += Time.fixedDeltaTime * 0.1f;
                this.UpdateChild();
            }
            else if (this.progress > 1)
            {
                this.progress = 1;
                this.UpdateChild();
            }
        }

        private void UpdateChild()
        {
            for (int i = 0; i < rectChildren.Count; i++)
            {
                var x = Mathf.Lerp(this.oldPosition[i].x, this.newPosition[i].x, this.progress);
                var y = Mathf.Lerp(this.oldPosition[i].y, this.newPosition[i].y, this.progress);
                this.rectChildren[i].anchoredPosition = new Vector2(x, y);
            }

            this.SetDirty();
        }
    }
}
