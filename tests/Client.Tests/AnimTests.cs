using System.Collections.Generic;
using Assets.Scripts.Components;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A run-time animation reports its progress from start to end, then finishes and removes
    /// itself, so the callers' fades and slides always end on their final values.
    /// </summary>
    [Collection("Frame loop")]
    public class AnimTests
    {
        [Fact]
        public void Anim_RunsFromStartToFinishThenRemovesItself()
        {
            var target = new GameObject("anim target");
            var anim = target.AddComponent<Anim>();
            anim.Duration = 0.05f;
            var events = new List<string>();
            var progresses = new List<float>();
            anim.OnStart = () => events.Add("start");
            anim.OnProgress = p => progresses.Add(p);
            anim.OnFinish = () => events.Add("finish");

            EngineLoop.Run(0.5);

            Assert.Equal(new[] { "start", "finish" }, events);
            Assert.Equal(1f, progresses[progresses.Count - 1]);
            Assert.Equal(progresses.Count - 1, progresses.FindIndex(p => p >= 1f));
            Assert.Null(target.GetComponent<Anim>());
            Object.Destroy(target);
            EngineLoop.RunFrame();
        }
    }
}
