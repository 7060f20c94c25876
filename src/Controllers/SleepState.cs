/*
 * Declares six sleep states covering sleeping, awake and the transitions between them.
 */
namespace Assets.Scripts.Controllers
{
    public enum SleepState
    {
        Sleeping,
        FallingAsleep,
        NearlySleeping,
        Awaking,
        Awake,
        NearlyAwake
    }
}
