/*
 * String constants naming a process state, compared by value; FAILED_WITH_ERROR_CODE is a state
 * separate from FAILED.
 */
namespace Assets.Scripts.Business
{
    public class ProcessStatus
    {
        public const string NOT_STARTED = "NOT_STARTED";
        public const string RUNNING = "RUNNING";
        public const string COMPLETED = "COMPLETED";
        public const string FAILED = "FAILED";
        public const string FAILED_WITH_ERROR_CODE = "FAILED_WITH_ERROR_CODE";
    }
}
