/*
 * Provides the query-string parsing and URL decoding used when normalizing YouTube links:
 * ParseYoutubeQueryString splits a URL's query into key/value pairs and decodes each value through
 * UrlDecode.
 */
using System.Collections.Generic;
using System.Net;
using UnityEngine;

using WebClient = UnityEngine.Networking.UnityWebRequest;

namespace Assets.Scripts.Business.Youtube.YoutubeExtractor
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;

    internal static class HttpHelper
    {
        public static IDictionary<string, string> ParseYoutubeQueryString(string url)
        {
            // Without a '?', the whole string is treated as the query.
            if (url.Contains("?"))
            {
                url = url.Substring(url.IndexOf('?') + 1);
            }

            var result = new Dictionary<string, string>();

            foreach (string item in Regex.Split(url, "&"))
            {
                var sp = Regex.Split(item, "=");

                // Example: "v=abc&t" gives v = abc and t = empty; a part with two '=' signs also
                // gets an empty value, and a repeated key makes Dictionary.Add throw
                // ArgumentException.
                result.Add(sp[0], sp.Length == 2 ? UrlDecode(sp[1]) : string.Empty);
            }

            return result;
        }

        public static string UrlDecode(string url)
        {
            return WebUtility.UrlDecode(url);
        }

        private static string ReadStreamFromResponse(WebResponse response)
        {
            using (Stream responseStream = response.GetResponseStream())
            using (var sr = new StreamReader(responseStream))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
