/*
 * Declares tab filters: all entries or only info, warning or error.
 */
namespace Assets.Scripts.Components
{
    public enum TabFilterType
    {
        All,
        Info,
        Warning,
        Error
    }
}
