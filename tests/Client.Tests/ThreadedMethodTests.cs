using System;
using System.Threading;
using Assets.Scripts.Helpers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Work run on its own thread with a timeout (the internet check's HEAD requests): the timeout
    /// marks it timed out and not running, and does not bring the process down on .NET; work that
    /// ends first is not.
    /// </summary>
    public class ThreadedMethodTests
    {
        [Fact]
        public void TimeOut_MarksTheWorkTimedOut()
        {
            var method = new ThreadedMethod(() => Thread.Sleep(300), TimeSpan.FromMilliseconds(50));

            Thread.Sleep(150);

            Assert.True(method.HasTimedOut);
            Assert.False(method.IsRunning());
            Assert.True(method.Join(TimeSpan.FromSeconds(2)));
        }

        [Fact]
        public void WorkEndedBeforeItsTimeout_IsNotMarkedTimedOutLater()
        {
            var method = new ThreadedMethod(() => { }, TimeSpan.FromMilliseconds(100));

            Assert.True(method.Join(TimeSpan.FromSeconds(2)));
            Thread.Sleep(300);

            Assert.False(method.HasTimedOut);
        }
    }
}
