using UnityEngine;

namespace Assets.Scripts.Components.TaskList
{
    /// <summary>
    /// The task loader of the touch top bar, held by TouchTopBarComponent; it has no behaviour of
    /// its own in this code.
    /// </summary>
    public class TaskLoaderComponent : MonoBehaviour
    {
    }
}
