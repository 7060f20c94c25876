using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.DeviceHelpers;
using Rvolution.Server;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The server stand-in in this test process, over HTTPS on 443, with the client signed in to
    /// the data file's account and collection, online, on this build's device helper:
    /// <c>using var server = StandIn.Start();</c>, then <c>StandIn.Run(coroutine)</c>. The address
    /// is RVOLUTION_TEST_HOST (127.0.0.1 unless set, e.g. 127.0.0.2 for a second run on the
    /// machine). Its certificate is trusted in the current user's root store, which is under the
    /// test run's own home folder (TestEnvironment). Dispose stops it and resets the client and
    /// the frame loop.
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        /// <summary>One certificate for the whole run, made and trusted before the first server starts.</summary>
        private static readonly Lazy<X509Certificate2> Certificate = new Lazy<X509Certificate2>(() =>
        {
            var certificate = StandInServer.CreateCertificate(IPAddress.Parse(Host));
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
            return certificate;
        });

        private readonly StandInServer _server;

        private StandIn(StandInServer server)
        {
            _server = server;
        }

        public static string Host => Environment.GetEnvironmentVariable("RVOLUTION_TEST_HOST") ?? "127.0.0.1";

        /// <summary>The stand-in's state, for a test to set up or look at.</summary>
        public State State => _server.State;

        /// <summary>With httpPort, the plain HTTP port too (8080 is the player's, for the virtual remote).</summary>
        public static StandIn Start(int httpPort = 0)
        {
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
            var state = State.Load();
            var home = Environment.GetEnvironmentVariable("HOME");
            var server = StandInServer.Start(state, 443, httpPort, Path.Combine(home, "stand-in.pem"), IPAddress.Parse(Host), Certificate.Value);

            RvolutionBusiness.Instance.SetServerUrl(Host);
            var configuration = RvolutionBusiness.Instance.Configuration;
            configuration.Ip = Host;
            configuration.Port = 443;
            configuration.Email = state.Account.Email;
            configuration.AuthKey = state.Account.AuthKey.ToString();
            configuration.LastCollectionUsed = state.Collections[0].Id;
            // What the scene holds and the calls read: the device helper, and the internet warner,
            // which says online; disabled, it never starts its own check of the public sites.
            var scene = new GameObject("stand-in scene");
            scene.AddComponent<RvolutionOSXDeviceHelper>();
            scene.AddComponent<NoInternetWarnerComponent>().enabled = false;
            return new StandIn(server);
        }

        /// <summary>
        /// The start's scene (Start.Scene.Load), its controller's internet warner switched off
        /// before it wakes, so that no test checks the public sites. A test signed in behind the
        /// licence step takes the start's sign-in view back (its controller then finds none),
        /// unless it runs the sign-in (signIn).
        /// </summary>
        public static RootController LoadScene(bool signIn = false)
        {
            var root = global::Start.Scene.Load();
            if (!signIn)
            {
                Resources.SetPrefab("ContextualViews/Auth/AuthView", null);
            }
            var prefab = (GameObject)typeof(RootController).GetField("_rvolutionControllerPrefab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(root);
            prefab.GetComponentInChildren<NoInternetWarnerComponent>(true).enabled = false;
            return root;
        }

        /// <summary>Runs a client coroutine in the frame loop until it ends (at most the given seconds).</summary>
        public static void Run(IEnumerator routine, double seconds = 30)
        {
            var done = false;
            IEnumerator RunToEnd()
            {
                yield return routine;
                done = true;
            }

            new GameObject("stand-in caller").AddComponent<Runner>().StartCoroutine(RunToEnd());
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!done && DateTime.UtcNow < deadline)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(done, "the coroutine did not end in " + seconds + " s");
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds), and asserts that it does.</summary>
        public static void Until(Func<bool> condition, double seconds = 30)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(condition(), "not reached in " + seconds + " s");
        }

        public void Dispose()
        {
            _server.Dispose();
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }

        private class Runner : MonoBehaviour
        {
        }
    }
}
