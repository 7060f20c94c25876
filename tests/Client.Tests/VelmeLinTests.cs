using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Assets.Scripts.Business;
using Rvolution.Api.Common.Results;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A server call with no server never calls back (the online call and the offline cache are
    /// run by AccountJobTests' offline start through the server stand-in).
    /// </summary>
    public class VelmeLinTests
    {
        [Fact]
        public void IsAlive_WithNoServer_NeverCallsBack()
        {
            RvolutionBusiness.Reset();
            Assert.Empty(Call(FreePort()));
            EngineLoop.Reset();
        }

        /// <summary>Runs VelmeLin.IsAlive as a coroutine in the frame loop until it ends.</summary>
        private static List<IsAliveResult> Call(int port)
        {
            var results = new List<IsAliveResult>();
            var done = false;
            IEnumerator Run()
            {
                yield return VelmeLin.IsAlive("127.0.0.1", port, results.Add);
                done = true;
            }

            new GameObject("caller").AddComponent<Host>().StartCoroutine(Run());
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!done && DateTime.UtcNow < deadline)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(done);
            return results;
        }

        private static int FreePort()
        {
            using var probe = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            probe.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)probe.LocalEndPoint).Port;
        }

        private class Host : MonoBehaviour { }
    }
}
