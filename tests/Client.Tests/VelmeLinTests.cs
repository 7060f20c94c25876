using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Business;
using Newtonsoft.Json.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A server call posts the request as JSON, with the keys filled in, and hands the parsed
    /// reply to its callback; offline, the reply comes from the request cache.
    /// </summary>
    public class VelmeLinTests
    {
        [Fact]
        public void IsAlive_PostsTheRequestAndParsesTheReply_ThenOfflineReadsItFromTheCache()
        {
            RvolutionBusiness.Reset();
            var authKey = Guid.NewGuid();
            RvolutionBusiness.Instance.Configuration.AuthKey = authKey.ToString();
            var port = FreePort();
            var listener = new HttpListener { Prefixes = { $"http://127.0.0.1:{port}/" } };
            listener.Start();
            var served = Task.Run(() =>
            {
                var context = listener.GetContext();
                var json = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.Close(Encoding.UTF8.GetBytes("{\"ErrorCode\":\"Success\",\"ServerVersion\":\"1.2.3\"}"), false);
                return (context.Request.Url.AbsolutePath, JObject.Parse(json));
            });

            var online = Assert.Single(Call(port));
            listener.Stop();
            var (path, body) = served.Result;
            RvolutionBusiness.Instance.Configuration.IsOffline = true;
            var offline = Assert.Single(Call(port));

            Assert.Equal("/api/1.2/IsAlive", path);
            Assert.Equal(AbstractVelmeLin.GetApiKey(), (Guid)body["ApiKey"]);
            Assert.Equal(authKey, (Guid)body["AuthKey"]);
            Assert.Equal((ErrorCode.Success, "1.2.3"), (online.ErrorCode, online.ServerVersion));
            Assert.Equal("1.2.3", offline.ServerVersion);
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }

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
