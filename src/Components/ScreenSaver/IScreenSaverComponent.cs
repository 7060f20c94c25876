/*
 * Declares a screen saver contract exposing its lifecycle state and Kill, plus three states.
 */
namespace Assets.Scripts.Components.ScreenSaver
{
    public interface IScreenSaverComponent
    {
        ScreenSaverState State { get; }
        void Kill();
    }

    public enum ScreenSaverState
    {
        Initialized,
        Killing,
        Killed
    }
}
