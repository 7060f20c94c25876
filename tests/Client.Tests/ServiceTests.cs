/*
 * Starts a Service, destroys it and runs one frame. It then starts a second Service on a new
 * GameObject and posts an empty JSON body to /Name on port 8080. The nested Service exposes
 * AbstractService's Init through Begin and answers a NameRequest with its GameObject's name, so
 * the reply shows which instance holds the port.
 */
using System.Collections;
using System.Net.Http;
using Assets.Scripts.Components.Service;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The local HTTP service: a service started after the first one was destroyed answers on the
    /// port.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void Service_StartedAfterTheFirstIsDestroyed_AnswersOnThePort()
        {
            EngineLoop.Reset();
            var first = new GameObject("first").AddComponent<Service>();
            StandIn.Run(first.Begin());
            // Unity applies Destroy only at the end of a frame, so RunFrame is needed before the
            // second service starts.
            Object.Destroy(first.gameObject);
            EngineLoop.RunFrame();

            var second = new GameObject("second").AddComponent<Service>();
            StandIn.Run(second.Begin());
            using var client = new HttpClient();
            var answer = client.PostAsync("http://127.0.0.1:8080/Name", new StringContent("{}")).Result.Content.ReadAsStringAsync().Result;
            // The second service is destroyed too, so later tests find the port free.
            Object.Destroy(second.gameObject);
            EngineLoop.RunFrame();

            Assert.Equal("second", answer);
        }

        public class NameRequest
        {
        }

        private class Service : AbstractService
        {
            public IEnumerator Begin()
            {
                return Init();
            }

            public string On(NameRequest request)
            {
                return name;
            }
        }
    }
}
