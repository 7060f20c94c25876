using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// Keeps the client tasks that are running, for the task list and the task counters.
    /// </summary>
    public class ClientTasksController
    {
        private static ClientTasksController _instance;

        private readonly List<ClientTask> _tasks = new List<ClientTask>();

        public static ClientTasksController Instance
        {
            get { return _instance ?? (_instance = new ClientTasksController()); }
        }

        /// <summary>
        /// Set when a task starts, ends or is cancelled; the task list clears it when it refreshes.
        /// </summary>
        public bool NeedRefresh { get; set; }

        /// <summary>
        /// Running tasks; a task whose component was destroyed with its object no longer counts.
        /// </summary>
        public int Count
        {
            get
            {
                Prune();
                return _tasks.Count;
            }
        }

        /// <summary>
        /// Forgets every task, e.g. the ones of an application controller that was replaced.
        /// </summary>
        public static void ResetTaskController()
        {
            Instance._tasks.Clear();
            Instance.NeedRefresh = true;
        }

        public void Add(ClientTask task)
        {
            if (!_tasks.Contains(task))
            {
                _tasks.Add(task);
            }
            NeedRefresh = true;
        }

        public void Remove(ClientTask task)
        {
            _tasks.Remove(task);
            NeedRefresh = true;
        }

        public List<TaskItemModel> GetAllClientTask()
        {
            Prune();
            return _tasks.Select(k => k.TaskItemModel).Where(k => k != null).ToList();
        }

        public void CancelInternalScanIfNecessary()
        {
            Prune();
            foreach (var scan in _tasks.OfType<InternalScanTask>().ToList())
            {
                scan.Cancel();
            }
        }

        private void Prune()
        {
            _tasks.RemoveAll(k => k == null);
        }
    }
}
