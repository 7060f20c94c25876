/*
 * Exposes the public instance methods named "On" that a derived class declares as HTTP endpoints,
 * keyed by the type name of their first parameter when that name ends in "Request". Init collects
 * these methods by reflection and then starts an HttpServer with OnMessage as its handler.
 * OnMessage maps the URL path to a method, deserializes the JSON body into that method's parameter
 * type, invokes the method and encodes its return value. Coroutines go through a lock-guarded
 * queue that StartCoroutinesInQueue drains onto RootController, and StartCoroutineAndWait blocks
 * its caller until its queued coroutine has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts.Components.Service.Swagger;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework.HttpServer;
using Assets.Scripts.Helpers;
using JsonFx.Json;
using UnityEngine;

namespace Assets.Scripts.Components.Service
{
    public class AbstractService : MonoBehaviour
    {
        private readonly object _lockCoroutineQueue = new object();
        /// <summary>
        /// Maps a request type name, such as "PlayRequest", to the handler method that takes it, so
        /// a URL path can be resolved to a method with one lookup.
        /// </summary>
        private readonly Dictionary<string, MethodInfo> _invoke = new Dictionary<string, MethodInfo>();
        private HttpServer _httpServer;
        private Queue<IEnumerator> _coroutineQueue;
        
        protected IEnumerator Init()
        {
            // DeclaredOnly limits the scan to methods declared on the concrete derived type, so
            // inherited public methods are never registered.
            var methods = GetType().GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);

            foreach (var method in methods)
            {
                if (method.Name == "On")
                {
                    var requestObject = method.GetParameters().FirstOrDefault();
                    if (requestObject != null && requestObject.ParameterType.Name.EndsWith("Request"))
                    {
                        var requestName = requestObject.ParameterType.Name;
                        // When several "On" overloads share a parameter type name, only the first
                        // one enumerated is kept, and Add cannot throw on a duplicate key.
                        if (!_invoke.ContainsKey(requestName))
                        {
                            _invoke.Add(requestName, method);
                        }
                    }
                }
            }

            _httpServer = new HttpServer();
            // Init does not finish until the server start has been waited on, so callers that
            // yield on Init get a running server.
            yield return _httpServer.Start(OnMessage).WaitThreadOver();
        }

        /// <summary>
        /// The server is stopped with this object, so that its port is free for the next Init.
        /// </summary>
        private void OnDestroy()
        {
            if (_httpServer != null)
            {
                _httpServer.Stop();
            }
        }
        
        private byte[] OnMessage(Uri uri, string data)
        {
            // The leading slash is dropped and the suffix added, so the path "/Play" looks up
            // "PlayRequest" and "/" looks up "Request".
            var methodName = uri.LocalPath.Substring(1) + "Request";
            if (!_invoke.ContainsKey(methodName))
                throw new HttpException(404, "API call not found");

            var method = _invoke[methodName];
            // JsonFx builds an instance of the handler's first parameter type from the request
            // body text.
            var input = JsonReader.Deserialize(data, method.GetParameters().First().ParameterType);
            var result = _invoke[methodName].Invoke(this, new[] {input});

            // A string result is sent as raw UTF-8 without JSON quoting, a null result gives a
            // null body, and any other result is JSON-serialized.
            if (result is string)
                return Encoding.UTF8.GetBytes(result as string);
            if (result == null)
                return null;

            // Sinon on serialize en JSON
            var strResult = JsonWriter.Serialize(result);
            return Encoding.UTF8.GetBytes(strResult);
        }
        
        #region Queue

        public void AddCoroutine(IEnumerator coroutine)
        {
            lock (_lockCoroutineQueue)
            {
                // The queue is created lazily inside the lock, so the first producer and a
                // concurrent drain cannot both create it.
                if (_coroutineQueue == null)
                {
                    _coroutineQueue = new Queue<IEnumerator>();
                }

                _coroutineQueue.Enqueue(coroutine);
            }
        }

        protected void StartCoroutinesInQueue()
        {
            // The lock is held for the whole drain, so nothing can be enqueued in the middle of
            // it, and all queued coroutines start in FIFO order in one call.
            lock (_lockCoroutineQueue)
            {
                if (_coroutineQueue == null || _coroutineQueue.Count <= 0) return;


                while (_coroutineQueue.Count > 0)
                {
                    var coroutine = _coroutineQueue.Dequeue();
                    RootController.Instance.StartCoroutine(coroutine);
                }
            }
        }
        
        protected void StartCoroutineAndWait(IEnumerator action)
        {
            // RunAction sets this event in its finally block, so the wait below also ends if the
            // wrapped coroutine throws.
            AutoResetEvent mre = new AutoResetEvent(false);
            AddCoroutine(RunAction(mre, action));
            mre.WaitOne();
        }

        private IEnumerator RunAction(AutoResetEvent evt, IEnumerator action)
        {
            try
            {
                // The inner enumerator is stepped by hand and each value it yields is passed on,
                // so Unity still handles its waits while the finally block runs once it stops.
                while (action.MoveNext())
                {
                    yield return action.Current;
                }
            }
            finally
            {
                evt.Set();
            }
        }

        #endregion
    }
}
