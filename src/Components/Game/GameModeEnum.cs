namespace Assets.Scripts.Components.Game
{
    /// <summary>
    /// Blind test game modes; the menu passes the mode as its number.
    /// </summary>
    public enum GameModeEnum
    {
        Classic,
        Zen,
        Survival,
        Marathon
    }
}
