/// <summary>
/// Three tween modes: manual, from, or to.
/// </summary>
public enum TweenMethod
{
    Manual,
    From,
    To
}
