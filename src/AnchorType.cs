/// <summary>
/// Lists the four sides a value can anchor to: left, right, bottom and top.
/// </summary>
public enum AnchorType
{
    Left,
    Right,
    Bottom,
    Top
}
