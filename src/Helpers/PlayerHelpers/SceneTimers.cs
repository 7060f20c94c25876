/*
 * Fixed start and end of a scene in seconds; nothing here checks that the end comes after the
 * start.
 */
namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class SceneTimers
    {
        public int BeginInSeconds { get; private set; }

        public int EndInSeconds { get; private set; }

        public SceneTimers(int beginInSeconds, int endInSeconds)
        {
            BeginInSeconds = beginInSeconds;
            EndInSeconds = endInSeconds;
        }
    }
}
