/// <summary>
/// Two ways of applying a gradient: global or local.
/// </summary>
public enum GradientMode
{
    Global,
    Local
}
