using System.Diagnostics;
using System.Linq;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A client task (here the poster preload) is listed while it runs, then leaves the list and
    /// removes itself.
    /// </summary>
    public class ClientTaskTests
    {
        private sealed class Runner : MonoBehaviour
        {
        }

        [Fact]
        public void PreloadPosters_IsListedWhileItRunsThenRemovesItself()
        {
            var task = StartPreload();

            Assert.Equal(new[] { "PreloadPosters" }, ClientTasksController.Instance.GetAllClientTask().Select(k => k.Id));
            // No library server here: both menu requests fail and the task ends with nothing to load.
            var watch = Stopwatch.StartNew();
            while (ClientTasksController.Instance.Count > 0 && watch.Elapsed.TotalSeconds < 10)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }

            Assert.Equal(0, ClientTasksController.Instance.Count);
            Assert.True(task == null);
            EngineLoop.Reset();
        }

        private static PreloadPostersTask StartPreload()
        {
            RvolutionBusiness.Instance.ThemeSettings = new ThemeSettings { MenuSettings = new MenuSettings[0] };
            var holder = new GameObject("tasks");
            var task = holder.AddComponent<PreloadPostersTask>();
            holder.AddComponent<Runner>().StartCoroutine(task.Run());
            EngineLoop.RunFrame();
            return task;
        }
    }
}
