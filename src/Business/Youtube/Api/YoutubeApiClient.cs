/*
 * Sends search requests to the YouTube Data API and hands the parsed reply to a callback from a
 * Unity coroutine. SearchRequest fills a YoutubeSearchRequest. The generic Get derives the
 * endpoint name and wraps the callback with UTF-8 decoding and JSON parsing. The byte-level Get
 * builds the address with MakeRequest and downloads it inside a ThreadedMethod, and the download
 * starts only once the returned IEnumerator is stepped.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Text;
using Assets.Scripts.Business.Youtube.Api.Requests;
using Assets.Scripts.Business.Youtube.Api.Results;
using UnityEngine;
using JsonFx.Json;
using System.Diagnostics;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Business.Youtube.Api
{
public static class YoutubeApiClient
{
	//---------------------------------------------------------------------------------------
	//  USEFULL TOPIC REFERENCES
	//---------------------------------------------------------------------------------------
	public const string MovieTopicId = "/m/02vxn";
	public const string TvShowTopicId = "/m/0f2f9";
	public const string EntertainmentTopicId = "/m/02jjt";
	public const string MusicTopicID = "/m/04rlf";

    /// <summary>
    /// Request a Youtube search
    /// </summary>
    /// <param name="nbResults">Number of results </param>
    public static IEnumerator SearchRequest(string query, string topic, int nbResults, Action<YoutubeSearchResult> onResult)
    {
        // Waits up to 120 seconds instead of the default 20. The result count is sent as text, and
        // the relevance language is read from the settings at call time.
        return Get<YoutubeSearchResult, YoutubeSearchRequest>(_api, new YoutubeSearchRequest
        {
            part = "snippet",
            key = _apiKey,
            q = query,
            maxResults = nbResults.ToString(),
            type = "video",
            order = "relevance",
            topicId = topic,
            relevanceLanguage = RvolutionBusiness.Instance.Settings.Language
        }, onResult, 120);
    }

    /// <summary>
    /// Returned when no base address is set, so callers still have an IEnumerator to yield on.
    /// </summary>
    static IEnumerator EmptyCoroutine()
    {
        yield break;
    }

    private static IEnumerator Get<T, TRequest>(string api, TRequest request, Action<T> onGet, int timeout = 20)where T : class
    {
        // With an empty base address, onGet receives null at once, before any coroutine step runs.
        if (string.IsNullOrEmpty(api))
        {
            if (onGet != null)
            {
                onGet(null);
            }
            return EmptyCoroutine();
        }

		// The endpoint name comes from the request type: YoutubeSearchRequest loses Youtube, then
		// Request, and is lowercased to search.
		string function = request.GetType().Name.Replace("Youtube", string.Empty);

		function = function.Replace("Request", string.Empty).ToLowerInvariant();
		return Get(api, function, request, delegate(byte[] data)
		{
			// A null download is dropped here, so onGet is not called at all. A decoding or
			// parsing error is logged and onGet then receives null.
			if (data != null)
			{
				T v = null;
				try
				{
					string str = Encoding.UTF8.GetString(data);

					UnityEngine.Debug.Log(function + " : " + str);
					if (typeof(T) == typeof(string))
					{
						v = str as T;
					}
					else
					{
						v = JsonReader.Deserialize<T>(str);
					}
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogException(ex);
				}
				// Exceptions thrown by the caller's callback are logged so they do not escape the
				// coroutine.
				try
				{
					if (onGet != null)
					{
						onGet(v);
					}
				}
				catch (Exception ex2)
				{
					UnityEngine.Debug.LogException(ex2);
				}
			}
		}, timeout);
    }

    private static IEnumerator Get<TRequest>(string api, string function, TRequest request, Action<byte[]> onGet, int timeout)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        string requestAdress = MakeRequest(api, function, request);
        byte[] buffer = null;
        ThreadedMethod threadMethod = new ThreadedMethod(delegate
        {
            WebRequestHelper helper = new WebRequestHelper();

            // The timeout is given in seconds and multiplied by 1000 for the helper. buffer is
            // captured by the closure and read only after WaitThreadOver has been yielded.
            buffer = helper.GetData(requestAdress, null, null, timeout * 1000, null, null);
        });
        yield return threadMethod.WaitThreadOver();
        stopwatch.Stop();
        // A null buffer once the full timeout has passed ends the coroutine without calling onGet.
        // Any other outcome, including a null buffer before the timeout, is passed on.
        if (buffer == null && stopwatch.Elapsed.TotalSeconds >= timeout)
        {
            UnityEngine.Debug.LogWarning("Timeout : " + api + function);
            yield break;
        }
        else
        {
            UnityEngine.Debug.LogWarning(function + " : " + stopwatch.Elapsed + " Error : " + (buffer == null));
        }
        if (onGet != null)
        {
            onGet(buffer);
        }
        yield break;
    }

    /// <summary>
    /// Each public property of TRequest whose value is non-null and has non-empty text becomes an
    /// escaped name=value pair, the first prefixed with ? and the rest with &amp;. For part=snippet
    /// and maxResults=5 this gives api + function + ?part=snippet&amp;maxResults=5, in the order
    /// reflection returns the properties. If no property qualifies, the result is just api +
    /// function.
    /// </summary>
    private static string MakeRequest<TRequest>(string api, string function, TRequest request)
    {
        StringBuilder stringBuilder = new StringBuilder();

        bool isFirstElt = true;
        foreach (PropertyInfo propertyInfo in typeof(TRequest).GetProperties())
        {
            object value = propertyInfo.GetValue(request, null);
            if (value != null)
            {
                string valueText = value.ToString();
                if (!string.IsNullOrEmpty(valueText))
                {
                    stringBuilder.AppendFormat("{0}{1}={2}", isFirstElt ? "?" : "&", WWW.EscapeURL(propertyInfo.Name), WWW.EscapeURL(valueText));

                    if (isFirstElt)
                    {
                        isFirstElt = false;
                    }
                }
            }
        }
        var queryParameters = stringBuilder.ToString();
        if (string.IsNullOrEmpty(queryParameters))
        {
            return api + function;
        }
        return string.Format("{0}{1}{2}", api, function, queryParameters);
    }

    static string _api = "https://www.googleapis.com/youtube/v3/";
    private static string _apiKey = "YOUR_API_KEY";
}
}
