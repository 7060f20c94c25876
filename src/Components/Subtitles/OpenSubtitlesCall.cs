/*
 * Builds an XML-RPC methodCall body as a string and sends it with WebRequestHelper, returning the
 * response text. Each parameter is written according to its runtime type. A string[] is read
 * differently depending on the method name. Any exception is logged and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.Subtitles
{
    class OpenSubtitlesCall
    {
        public static string XmlRpcExecMethod(string uri, string methodName, List<object> parameters)
        {
            try
            {
                var wrh = new WebRequestHelper();
                StringBuilder requestStr = new StringBuilder();

                // The method name is written into the XML exactly as given.
                requestStr.Append("<?xml version=\"1.0\"?><methodCall><methodName>" + methodName + "</methodName>");
                requestStr.Append("<params>");

                // With a null or empty list, the body contains an empty params element.
                if (parameters != null && parameters.Count > 0)
                {
                    foreach (var param in parameters)
                    {
                        // Null entries write no param at all, so the positions of the later
                        // parameters move up by one.
                        if (param != null)
                        {
                            // The type checks are separate ifs, but a value matches at most one of
                            // them. Types not listed here, such as long or float, write nothing.
                            if (param is string)
                            {
                                // SecurityElement.Escape replaces the XML special characters with
                                // entities.
                                requestStr.AppendFormat("<param><value><string>{0}</string></value></param>", System.Security.SecurityElement.Escape((string)param));
                            }
                            if (param is bool)
                            {
                                // XML-RPC booleans are written as 1 or 0.
                                requestStr.AppendFormat("<param><value><boolean>{0}</boolean></value></param>", (bool)param == true ? 1 : 0);
                            }
                            if (param is double)
                            {
                                // AppendFormat uses the current culture, so the decimal separator
                                // follows it.
                                requestStr.AppendFormat("<param><value><double>{0}</double></value></param>", param);
                            }
                            if (param is int || param is short)
                            {
                                requestStr.AppendFormat("<param><value><int>{0}</int></value></param>", param);
                            }
                            if (param is DateTime)
                            {
                                // Writes the compact form: year, month and day with no separators,
                                // then T, then the time with colons.
                                requestStr.AppendFormat("<param><value><dateTime.iso8601>{0:yyyy}{0:MM}{0:dd}T{0:hh}:{0:mm}:{0:ss}</dateTime.iso8601></value></param>", (DateTime)param);
                            }
                            if (param is string[])
                            {
                                string[] p = param as string[];

                                // Only the first array entry is sent, as a one-element array.
                                if (methodName == "DownloadSubtitles")
                                {
                                    requestStr.AppendFormat("<param><value><array><data>");
                                    requestStr.AppendFormat("<value><string>{0}</string></value>", p[0]);
                                    requestStr.AppendFormat("</data></array></value></param>");
                                }
                                // The array holds language id, movie hash, byte size, IMDb id,
                                // query, season, episode and tag, in that order. Null entries are
                                // left out of the struct. Entries 0 to 3 are always read; once the
                                // array is longer than four, all eight entries are read.
                                if (methodName == "SearchSubtitles")
                                {
                                    requestStr.AppendFormat("<param><value><array><data><value><struct>");
                                    requestStr.AppendFormat("<member><name>sublanguageid</name>");
                                    requestStr.AppendFormat("<value><string>{0}</string></value></member>", p[0]);
                                    if (p[1] != null)
                                    {
                                        requestStr.AppendFormat("<member><name>moviehash</name>");
                                        requestStr.AppendFormat("<value><string>{0}</string></value></member>", p[1]);
                                    }
                                    if (p[2] != null) //movieByteSize
                                    {
                                        requestStr.AppendFormat("<member><name>moviebytesize</name>");
                                        // The byte size arrives as a string but is sent as an
                                        // XML-RPC double.
                                        requestStr.AppendFormat("<value><double>{0}</double></value></member>", p[2]);
                                    }
                                    if (p[3] != null) // id imdb
                                    {
                                        requestStr.AppendFormat("<member><name>imdbid</name>");
                                        requestStr.AppendFormat("<value><string>{0}</string></value></member>", p[3]);
                                    }
                                    if (p.Length > 4)
                                        if (p[4] != null)
                                        {
                                            requestStr.AppendFormat("<member><name>query</name>");
                                            // Only the query and the tag go through escaping; the
                                            // other members are written as given.
                                            requestStr.AppendFormat("<value><string>{0}</string></value></member>", System.Security.SecurityElement.Escape(p[4]));
                                        }
                                    if (p.Length > 4)
                                        if (p[5] != null)
                                        {
                                            requestStr.AppendFormat("<member><name>season</name>");
                                            requestStr.AppendFormat("<value><string>{0}</string></value></member>", p[5]);
                                        }
                                    if (p.Length > 4)
                                        if (p[6] != null)
                                        {
                                            requestStr.AppendFormat("<member><name>episode</name>");
                                            requestStr.AppendFormat("<value><string>{0}</string></value></member>", p[6]);
                                        }

                                    if (p.Length > 4)
                                        if (p[7] != null)
                                        {
                                            requestStr.AppendFormat("<member><name>tag</name>");
                                            requestStr.AppendFormat("<value><string>{0}</string></value></member>", System.Security.SecurityElement.Escape(p[7]));
                                        }

                                    requestStr.AppendFormat("</struct></value></data></array></value></param>");
                                }

                                // Same shape as DownloadSubtitles: a one-element array holding the
                                // first entry.
                                if (methodName == "CheckMovieHash")
                                {
                                    requestStr.AppendFormat("<param><value><array><data>");
                                    requestStr.AppendFormat("<value><string>{0}</string></value>", p[0]);
                                    requestStr.AppendFormat("</data></array></value></param>");
                                }
                                // Sent as a plain escaped string param rather than an array.
                                if (methodName == "SearchMoviesOnIMDB")
                                {
                                    requestStr.AppendFormat("<param>");
                                    requestStr.AppendFormat("<value><string>{0}</string></value>", System.Security.SecurityElement.Escape(p[0]));
                                    requestStr.AppendFormat("</param>");
                                }
                            }
                        }
                    }
                }

                requestStr.AppendFormat("</params></methodCall>");

                // The request is encoded as UTF-8, the default encoding of an XML document.
                byte[] data = Encoding.UTF8.GetBytes(requestStr.ToString());
                // The body is encoded as UTF-8 and sent to uri; the string returned by
                // GetStringUtf8 is returned unchanged.
                return wrh.GetStringUtf8(uri, "", data);
            }
            catch (Exception ex)
            {
                // Any failure while building or sending the request ends here, so callers get null
                // instead of an exception.
                Debug.LogError("Unable to download Subtitles : " + ex);
                Debug.LogError("Trace : " + ex.StackTrace);
                return null;
            }
        }
    }
}
