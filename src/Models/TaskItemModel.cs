using Assets.Scripts.Components.Elements;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// One row of the task list, for a client task or a server task.
    /// </summary>
    public class TaskItemModel
    {
        /// <summary>
        /// The task's name; the list shows the text "Task.{Id}".
        /// </summary>
        public string Id { get; set; }

        public string Info { get; set; }

        public int ValueActuel { get; set; }

        /// <summary>
        /// 0 when the task shows no progress.
        /// </summary>
        public int ValueMax { get; set; }

        public bool Canceled { get; set; }

        /// <summary>
        /// An optional button of the row (e.g. cancel).
        /// </summary>
        public UiElement UiElement { get; set; }
    }
}
