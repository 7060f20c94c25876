using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// Layout of every menu of the current theme, built by ThemeSettingsComponent from the files in
    /// Resources/Layout, plus the fixed synopsis picture sizes.
    /// </summary>
    public class ThemeSettings
    {
        /// <summary>
        /// Theme name, e.g. "Dark"; it names the folder of the theme's resources.
        /// </summary>
        public string AssetsPackageName { get; set; }

        /// <summary>
        /// One entry per menu code.
        /// </summary>
        public MenuSettings[] MenuSettings { get; set; }

        public SynopsisSettings MovieSynopsisSettings { get; set; }

        public SynopsisSettings TVEpisodeSynopsisSettings { get; set; }
    }

    /// <summary>
    /// Layout of one menu. Sizes "in cell" count cells of the screen grid (ScreenGridCellSubDivision
    /// cells across the 1920 by 1080 reference screen); the "in pixel" sizes derive from them.
    /// </summary>
    public class MenuSettings
    {
        private const float ReferenceWidth = 1920f;
        private const float ReferenceHeight = 1080f;

        public MenuCode MenuCode { get; set; }

        /// <summary>
        /// Layout type of the menu, e.g. "Showcase", "Scroll" or "Search".
        /// </summary>
        public string MenuLayoutType { get; set; }

        public string ButtonPrefabName { get; set; }

        public string SelectionBorderPrefab { get; set; }

        /// <summary>
        /// "Front" or "Back" of the button.
        /// </summary>
        public string SelectionBorderPosition { get; set; }

        public Thickness SelectionBorderMargin { get; set; }

        /// <summary>
        /// Number of cells across and down the screen, e.g. 48 by 48.
        /// </summary>
        public Vector2Int ScreenGridCellSubDivision { get; set; }

        public Vector2Int ButtonSizeInCell { get; set; }

        public Vector2 ButtonSpacingInCell { get; set; }

        /// <summary>
        /// Margins in cells: x top, y right, z bottom, w left.
        /// </summary>
        public Vector4 MarginTRBLInCell { get; set; }

        /// <summary>
        /// Size at which the button pictures are requested.
        /// </summary>
        public Vector2Int TextureSizeInPixel { get; set; }

        public float ZoomUnselected { get; set; }

        public float ZoomSelected { get; set; }

        public bool ForceTitleVisible { get; set; }

        /// <summary>
        /// Set only for the scroll layouts.
        /// </summary>
        public ScrollMenuSettings ScrollMenuSettings { get; set; }

        /// <summary>
        /// E.g. 4 by 6 cells of a 48 by 48 grid give 160 by 135 pixels.
        /// </summary>
        public Vector2Int ButtonSizeInPixel
        {
            get { return new Vector2Int(ToPixelX(ButtonSizeInCell.x), ToPixelY(ButtonSizeInCell.y)); }
        }

        public Vector2Int ButtonSpacingInPixel
        {
            get { return new Vector2Int(ToPixelX(ButtonSpacingInCell.x), ToPixelY(ButtonSpacingInCell.y)); }
        }

        public int TopMarginInPixel
        {
            get { return ToPixelY(MarginTRBLInCell.x); }
        }

        public int RightMarginInPixel
        {
            get { return ToPixelX(MarginTRBLInCell.y); }
        }

        public int BottomMarginInPixel
        {
            get { return ToPixelY(MarginTRBLInCell.z); }
        }

        public int LeftMarginInPixel
        {
            get { return ToPixelX(MarginTRBLInCell.w); }
        }

        /// <summary>
        /// A grid of no cells gives 0 pixels.
        /// </summary>
        private int ToPixelX(float cells)
        {
            return ScreenGridCellSubDivision.x == 0 ? 0 : Mathf.RoundToInt(cells * ReferenceWidth / ScreenGridCellSubDivision.x);
        }

        private int ToPixelY(float cells)
        {
            return ScreenGridCellSubDivision.y == 0 ? 0 : Mathf.RoundToInt(cells * ReferenceHeight / ScreenGridCellSubDivision.y);
        }
    }

    /// <summary>
    /// Where the scrolling content of a scroll layout sits, in cells of the screen grid.
    /// </summary>
    public class ScrollMenuSettings
    {
        public Vector2Int ScrollContentGridPositionInCell { get; set; }

        public Vector2Int ScrollContentGridSizeInCell { get; set; }

        /// <summary>
        /// E.g. "Center".
        /// </summary>
        public string VerticalAlignment { get; set; }
    }

    /// <summary>
    /// Picture sizes, in pixels, of a synopsis.
    /// </summary>
    public class SynopsisSettings
    {
        public int PosterWidth { get; set; }

        public int PosterHeight { get; set; }

        public int BackgroundWidth { get; set; }

        public int BackgroundHeight { get; set; }
    }

    /// <summary>
    /// Widths of the four sides of a border.
    /// </summary>
    public class Thickness
    {
        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public float Left { get; set; }
    }

    /// <summary>
    /// Layout properties read from a layout definition; each name is the property's name in the
    /// layout file.
    /// </summary>
    public enum MenuSettingsPropertyEnum
    {
        ScreenGridCellSubDivision,
        ButtonSizeInCell,
        ButtonSpacingInCell,
        MarginTRBLInCell,
        TextureSizeInPixel,
        ZoomRange,
        SelectionBorderPosition,
        ForceTitleVisible,
        SelectionBorderMarginTRBL,
        ScrollContentGridPositionInCell,
        ScrollContentGridSizeInCell,
        VerticalAlignment
    }
}
