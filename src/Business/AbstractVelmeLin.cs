/*
 * Sends requests to the server API and returns either raw bytes or a deserialized object, using a
 * disk cache that also serves as the offline source. The typed Get fills in missing keys and the
 * collection on the request, derives the endpoint name from the request type, and passes the call
 * to the byte Get. The byte Get serializes the request, runs the web call on a worker thread while
 * yielding once per frame, then invokes the callback and stores the response. Cache files are
 * named by the SHA-1 of the endpoint name plus the serialized request, so an identical request
 * reads back the same file.
 */
namespace Assets.Scripts.Business
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Text;
    using Components.StatusMessage;
    using Framework;
    using Helpers;
    using Rvolution.Api.Common.RequestInterfaces;
    using UnityEngine;
    using Debug = UnityEngine.Debug;
    using Object = UnityEngine.Object;

    abstract class AbstractVelmeLin
    {
        /// <summary>
        /// The placeholders take host and port. The local form uses HTTP and the cloud form HTTPS,
        /// and both end with a slash so an endpoint name can be appended directly.
        /// </summary>
        protected const string ApiLocalFormat = "http://{0}:{1}/api/1.2/";
        protected const string ApiCloudFormat = "https://{0}:{1}/api/1.2/";

        /// <summary>
        /// Default API key, copied into any request whose ApiKey is still Guid.Empty.
        /// </summary>
        protected static readonly Guid ApiKey = new Guid("11111111-2222-3333-4444-555555555555");

        public static Guid GetApiKey()
        {
            return ApiKey;
        }

        /// <summary>
        /// Shortcut to the shared business singleton, which supplies the auth key, collection,
        /// configuration and timeout display.
        /// </summary>
        protected static RvolutionBusiness RvolutionBusiness
        {
            get { return RvolutionBusiness.Instance; }
        }

        #region Cache

        /// <summary>
        /// Writes the response to a file named by the SHA-1 of function plus serialized request,
        /// overwriting any earlier copy. Null or empty responses are never written, so a failed
        /// call leaves the last good copy in place.
        /// </summary>
        private static void SaveRequestCache(string pathName, byte[] result, string function)
        {
            if (result == null || result.Length == 0) return;

            var cachepath = BusinessPath.Instance.RequestCachePath;
            // Menu and Media responses go to their own folder; every other endpoint goes to the
            // general request cache.
            if ("Menu".Equals(function)|| "Media".Equals(function))
            {
                cachepath = BusinessPath.Instance.MediaMenuRequestCachePath;
            }
            
            System.IO.File.WriteAllBytes(
                System.IO.Path.Combine(cachepath, Sha1Helper.ComputeSHA1FromUTF8(function + pathName)), result);
        }

        /// <summary>
        /// Looks for the hash in the general cache folder first, then in the Menu/Media folder, and
        /// returns null when neither holds it. Callers must build the hash the same way
        /// SaveRequestCache names files.
        /// </summary>
        private static byte[] GetRequestCache(string hashname)
        {
            if (System.IO.File.Exists(System.IO.Path.Combine(BusinessPath.Instance.RequestCachePath, hashname)))
            {
                return System.IO.File.ReadAllBytes(System.IO.Path.Combine(BusinessPath.Instance.RequestCachePath, hashname));
            }
            if (System.IO.File.Exists(System.IO.Path.Combine(BusinessPath.Instance.MediaMenuRequestCachePath, hashname)))
            {
                return System.IO.File.ReadAllBytes(System.IO.Path.Combine(BusinessPath.Instance.MediaMenuRequestCachePath, hashname));
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Returned when there is nothing to request, so callers still get an enumerator, one that
        /// ends at once.
        /// </summary>
        private static IEnumerator EmptyCoroutine()
        {
            yield break;
        }

        /// <summary>
        /// Fills only fields still at their defaults, so the second call made by the byte Get
        /// changes nothing further. The request must implement IRequest, otherwise the cast gives
        /// null and the first property access throws. The collection is set only for an
        /// ICollectionRequest whose Collection is blank.
        /// </summary>
        private static void CompleteRequestMandatoryInformation(object request)
        {
            var defaultRequest = request as IRequest;

            if (defaultRequest.ApiKey == Guid.Empty)
            {
                defaultRequest.ApiKey = ApiKey;
            }

            if (defaultRequest.AuthKey == Guid.Empty)
            {
                defaultRequest.AuthKey = RvolutionBusiness.AuthKey;
            }

            var collectionRequest = request as ICollectionRequest;

            if (collectionRequest != null && string.IsNullOrWhiteSpace(collectionRequest.Collection))
            {
                collectionRequest.Collection = RvolutionBusiness.Collection;
            }
        }

        /// <summary>
        /// This method is not an iterator: the empty-api check and request completion run at call
        /// time, and only the returned enumerator is deferred. With an empty api, onGet receives
        /// null immediately.
        /// </summary>
        protected static IEnumerator Get<T, TRequest>(string api, TRequest request, Action<T> onGet, int timeout = 20, bool useCache = true, bool displayError = true, bool showLoadingBar = false)
            where T : class
        {
            if (string.IsNullOrEmpty(api))
            {
                if (onGet != null)
                {
                    onGet(null);
                }
                return EmptyCoroutine();
            }

            CompleteRequestMandatoryInformation(request);
            // The endpoint is the request type name with every "Request" removed, so MenuRequest
            // becomes Menu, which is appended to api to form the URL.
            var function = request.GetType().Name.Replace("Request", string.Empty);

            return Get(api, function, request, data =>
            {
                // onGet runs only for non-null data. After a timeout or a failed call, the typed
                // callback is therefore never invoked.
                if (data != null)
                {
                    T result = null;
                    try
                    {
                        var resultAsJson = Encoding.UTF8.GetString(data);
                        Debug.Log(function + " : " + resultAsJson);

                        // When T is string, the raw JSON text is returned without parsing.
                        if (typeof(T) == typeof(string))
                        {
                            result = resultAsJson as T;
                        }
                        else
                        {
                            result = JsonFx.Json.JsonReader.Deserialize<T>(resultAsJson);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A decoding or parsing failure is only logged; onGet still runs below and
                        // receives null.
                        Debug.LogException(ex);
                    }

                    try
                    {
                        if (onGet != null)
                        {
                            onGet(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown by the caller's callback are logged instead of
                        // escaping into the coroutine.
                        Debug.LogException(ex);
                    }
                }
            }, timeout, useCache, displayError, showLoadingBar);
        }

        protected static IEnumerator Get<TRequest>(string api, string function, TRequest request, Action<byte[]> onGet, int timeout,
            bool useCache = true, bool displayError = true, bool showLoadingBar = false)
        {
            var timer = new Stopwatch();
            timer.Start();

            // api must end with a slash, as the two format strings above do.
            var url = api + function;

            CompleteRequestMandatoryInformation(request);

            // The serialized text is both the request body and, together with function, the cache
            // key.
            var serializedRequest = JsonFx.Json.JsonWriter.Serialize(request);
            var data = Encoding.Default.GetBytes(serializedRequest);

            var value = System.IO.File.Exists(@"C:\Users\demo_user\Desktop\test\coucou.txt");

            // In offline mode the cached bytes, or null if there are none, go straight to onGet
            // without contacting the server.
            if (RvolutionBusiness.Configuration.IsOffline || value)
            {
                var cacheResult = GetRequestCache(Sha1Helper.ComputeSHA1FromUTF8(function + serializedRequest));
                onGet(cacheResult);
                yield break;
            }

            Debug.Log(url);

            byte[] result = null;

            var headers = new Dictionary<HttpRequestHeader, string> { { HttpRequestHeader.Accept, "application/json" } };

            // The blocking call runs on a worker thread. result is written there and read here
            // only after the thread has finished.
            var webRequest = new ThreadedMethod(() =>
            {
                var webHelper = new WebRequestHelper();
                if (showLoadingBar)
                {
                    var size = 0L;
                    // OnStart reports the total size, which the progress handler needs in order to
                    // scale the loading bar.
                    webHelper.OnStart += l => size = l;
                    webHelper.OnProgress += l => Assets.Scripts.UI.LoadingBarComponent.Instance.SetLoadingBarValue(l, size);
                }
                // timeout is given in seconds and converted to milliseconds for the web helper.
                result = webHelper.GetData(url, null, data, timeout * 1000, "application/json", headers);
            });

            var waitThreadOver = webRequest.WaitThreadOver();
            // Advancing the wait enumerator one step per frame keeps the main thread running while
            // the request is in flight.
            while (waitThreadOver.MoveNext())
            {
                yield return null;
            }

            timer.Stop();

            // A null result counts as a timeout only once the full timeout has elapsed, for
            // example 20 s. In that case onGet is not called and nothing is cached. A null result
            // before then is passed to onGet.
            if (result == null && timer.Elapsed.TotalSeconds >= timeout)
            {
                Debug.LogWarning("Timeout : " + url);

                if (displayError)
                {
                    RvolutionBusiness.DisplayTimeoutOnCurrentContext();
                }
                yield break;
            }

            Debug.Log(function + " : " + timer.Elapsed + " Error : " + (result == null));

            if (onGet != null)
            {
                onGet(result);
            }

            // Caching happens after the callback, so an exception thrown by onGet here skips it.
            if (useCache)
            {
                SaveRequestCache(serializedRequest, result, function);
            }
        }
    }
}
