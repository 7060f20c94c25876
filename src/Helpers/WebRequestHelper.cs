using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Helper allowing to execute simple web request, Get data a string or data.
    /// </summary>
    public class WebRequestHelper
    {
        /// <summary>
        /// Static, so it replaces the process-wide certificate callback the first time this type is
        /// used, accepting only certificates with no policy errors.
        /// </summary>
        static WebRequestHelper()
        {
            ServicePointManager.ServerCertificateValidationCallback =
                    delegate(Object ob, X509Certificate cert, X509Chain chain, SslPolicyErrors errors)
                    { return errors == SslPolicyErrors.None; };
        }

        private HttpWebRequest _webRequest;

        /// <summary>
        /// Retourne le contenu de l'url sous forme de string
        /// </summary>
        /// <param name="url">URL à réccupérer</param>
        /// <param name="userAgent"></param>
        /// <param name="data">datas à poster</param>
        /// <param name="timeout">temps maximum de la requette</param>
        /// <param name="contentType">Content type de la requette</param>
        /// <param name="httpRequestHeader">Dictionnaire de valeurs spécifiques à la requete</param>
        /// <returns>La chaîne résultat</returns>
        public string GetStringUtf8(string url, string userAgent = null, byte[] data = null, int timeout = 30000, string contentType = null, Dictionary<HttpRequestHeader, string> httpRequestHeader = null)
        {
            byte[] buffer = GetData(url, userAgent, data, timeout, contentType, httpRequestHeader);
            if (buffer == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// Retourne le contenu de l'url
        /// </summary>
        /// <param name="data">datas à poster</param>
        /// <param name="url">URL à récupérer</param>
        /// <param name="userAgent"></param>
        /// <param name="timeout">temps maximum de la requette</param>
        /// <param name="contentType">Content type de la requette</param>
        /// <param name="httpRequestHeader">Dictionnaire de valeurs spécifiques à la requete</param>
        /// <returns>Tableau d'octet résultat</returns>
        public byte[] GetData(string url, string userAgent = null, byte[] data = null, int timeout = 30000, string contentType = null, Dictionary<HttpRequestHeader, string> httpRequestHeader = null)
        {
            // A null url gives null, while a malformed one throws from the Uri constructor.
            if (url == null)
                return null;

            Uri uri = new Uri(url);
            _webRequest = (HttpWebRequest)WebRequest.Create(uri);

            if (!string.IsNullOrEmpty(userAgent)) _webRequest.UserAgent = userAgent;
            if (httpRequestHeader != null)
            {
                foreach (KeyValuePair<HttpRequestHeader, string> header in httpRequestHeader)
                {
                    // Accept is the only header applied; other keys in the dictionary are skipped.
                    switch (header.Key)
                    {
                        case HttpRequestHeader.Accept:
                            _webRequest.Accept = header.Value;
                            break;
                    }
                }
            }
            _webRequest.Timeout = timeout;

            // Any data switches the request to POST; the body is written before the response is
            // requested, outside the try, so failures here throw to the caller.
            if (data != null)
            {
                _webRequest.Method = "POST";
                _webRequest.ContentType = contentType;
                _webRequest.ContentLength = data.Length;
                using (Stream stream = _webRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            try
            {
                using (WebResponse response = _webRequest.GetResponse())
                {
                    Stream responseStream = response.GetResponseStream();
                    return ReadFully(responseStream, response.ContentLength);
                }
            }
            catch (Exception ex)
            {
                // Network and HTTP errors are logged and turned into a null result.
                Debug.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Aborts the current request.
        /// </summary>
        public void Abort()
        {
            if (_webRequest != null)
                _webRequest.Abort();
        }

        /// <summary>
        /// Event invoked on start of request with the size of the file. 
        /// Also Happen On ReadFully call so use it only for basic request
        /// </summary>
        public event Action<long> OnStart;

        /// <summary>
        /// Event invoke on progress of reading with the size of the requested actual size of the file. 
        /// Also Happen On ReadFully call so use it only for basic request
        /// </summary>
        public event Action<long> OnProgress;


        /// <summary>
        /// Reads the whole stream, starting from the expected length and doubling when full. A
        /// length under 1 means unknown, so 32 KB is used.
        /// </summary>
        public byte[] ReadFully(Stream stream, long initialLength)
        {
            if (OnStart != null)
                OnStart(initialLength);

            if (initialLength < 1)
            {
                initialLength = 32768;
            }

            byte[] buffer = new byte[initialLength];
            int read = 0;
            int chunk;

            while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
            {
                read += chunk;
                if (OnProgress != null)
                    OnProgress(read);

                // A full buffer may be the exact end; reading one more byte tells whether to grow.
                // When the length was right the buffer comes back without a copy.
                if (read == buffer.Length)
                {
                    int nextByte = stream.ReadByte();
                    if (nextByte == -1)
                    {
                        return buffer;
                    }

                    byte[] newBuffer = new byte[buffer.Length * 2];
                    Array.Copy(buffer, newBuffer, buffer.Length);
                    // The probe byte is already consumed, so it is stored before reading on.
                    newBuffer[read] = (byte)nextByte;
                    buffer = newBuffer;
                    read++;
                }
            }
            // Trims to the bytes actually read, e.g. 40000 bytes into a 65536 buffer gives 40000.
            byte[] ret = new byte[read];
            Array.Copy(buffer, ret, read);

            return ret;
        }
    }
}
