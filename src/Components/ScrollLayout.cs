/*
 * Holds pixel sizes, margins and grid counts for a scrolling button layout as plain settable
 * properties, with no logic of its own.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class ScrollLayout
    {
        public Vector2Int ButtonSizeInPixel { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
        public Vector2Int ButtonSpacingInPixel { get; set; }
        public int ColumnNumber { get; set; }
        public int LineNumber { get; set; }
        public int LinePerStage { get; set; }
    }
}
