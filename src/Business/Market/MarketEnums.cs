namespace Assets.Scripts.Business.Market
{
    /// <summary>
    /// Category of the market's left panel; its values are set on the panel's options in the scene.
    /// </summary>
    public enum MarketCategoryMenuEnum
    {
    }

    /// <summary>
    /// Letter filter of the market; its values are set on the filter options in the scene.
    /// </summary>
    public enum MarketFilterLetterEnum
    {
    }
}
