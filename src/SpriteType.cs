/// <summary>
/// Two internal sprite kinds: dots and a sliding bar.
/// </summary>
internal enum SpriteType
{
    Dots,
    SlidingBar
}
