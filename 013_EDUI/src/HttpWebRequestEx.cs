/*
 * Wraps HttpWebRequest for derived request classes. Create builds a request with its method set
 * and default network credentials on any proxy, and SetBody writes a UTF-8 body. GetResponse then
 * sends the request and records the outcome in LastStatusCode, LastMessage, LastException and
 * Response, which it resets at the start of every call. BuildQueryString joins escaped name/value
 * pairs with '&'.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

namespace EDUI
{
    public abstract class HttpWebRequestEx
    {
        #region Public Properties

        public Exception LastException { get; protected set; }

        public string LastMessage { get; protected set; }

        /// <summary>
        /// Stays 0 when no response arrived at all, for example when the connection could not be
        /// made.
        /// </summary>
        public HttpStatusCode LastStatusCode { get; protected set; }

        public HttpWebResponse Response { get; protected set; }

        #endregion

        #region Protected Methods

        protected static HttpWebRequest Create(string uri, string method)
        {
            var request = (HttpWebRequest)(WebRequest.Create(uri));

            request.Method = method;

            if (request.Proxy != null)
            {
                request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            }

            return request;
        }

        protected string GetBody(WebResponse response)
        {
            var body = string.Empty;

            using (var m = new MemoryStream())
            {
                // This is 64 MiB minus one byte. A response whose declared ContentLength is this
                // or larger is not read, so the result is an empty string. An unknown length (-1)
                // is below the limit, so such a body is read in full.
                int estimatedSize = 64 * 1024 * 1024 - 1;

                using (var s = response.GetResponseStream())
                {
                    if (response.ContentLength < estimatedSize)
                        s.CopyTo(m);
                }

                // The whole body is decoded as UTF-8, whatever charset the response declares.
                body = Encoding.UTF8.GetString(m.ToArray());
            }

            return body;
        }

        protected void SetBody(HttpWebRequest request, string body)
        {
            // ContentLength is the encoded byte count, not the character count: "é" is one char
            // but two bytes.
            var buffer = Encoding.UTF8.GetBytes(body);

            request.ContentLength = buffer.Length;
            // Must run before GetResponse, because the request stream can only be written before
            // the request is sent.
            request.GetRequestStream().Write(buffer, 0, buffer.Length);
        }

        protected bool GetResponse(HttpWebRequest request, HttpStatusCode expectedCode)
        {
            try
            {
                // Clears the results of the previous call so stale values never describe this one.
                LastException = null;
                LastMessage = string.Empty;
                LastStatusCode = 0;
                Response = null;

                var elapsed = DateTime.Now;

                Trace.WriteLine(string.Format(">>>> Sending HttpWebRequest [{0}]...", request.RequestUri.ToString()));

                try
                {
                    Response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    Trace.WriteLine("HttpWebRequest.GetResponse() Exception: " + e.Message);

                    LastException = e;
                    // An HTTP error status such as 404 arrives as a WebException that carries the
                    // response, so it is read below like a success. Only when there is no response
                    // does the exception message become LastMessage.
                    Response = e.Response as HttpWebResponse;

                    if (Response == null)
                    {
                        LastMessage = e.Message;
                    }
                }

                if (Response != null)
                {
                    LastStatusCode = Response.StatusCode;
                    // LastMessage holds the response body for any status, not only error text.
                    LastMessage = GetBody(Response);

                    Trace.WriteLine(string.Format(">>>>>> HttpWebRequest >>>>>> [elapsed time: {0}]", DateTime.Now.Subtract(elapsed)));
                    Trace.WriteLine(string.Format("{0} {1}", request.Method, request.RequestUri.ToString()));
                    Trace.WriteLine(string.Format("HTTP/{0} {1} {2}", Response.ProtocolVersion.ToString(2), (int)Response.StatusCode, Response.StatusDescription));
                    Trace.WriteLine(LastMessage);
                    Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
                    // Closed once read, so its connection goes back to the pool (two per server).
                    Response.Close();

                    // True only for the exact expected code, so a 201 when 200 was expected gives
                    // false.
                    return (Response.StatusCode == expectedCode);
                }
            }
            catch (Exception e)
            {
                // Failures outside the WebException handler, such as reading the body, end here.
                // LastStatusCode may already be set.
                LastException = e;
                LastMessage = e.Message;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Takes alternating names and values: ("a","1","b","x y") gives "a=1&amp;b=x%20y". No
        /// arguments give an empty string, and an odd count throws.
        /// </summary>
        protected string BuildQueryString(params string[] data)
        {
            if (data.Length % 2 != 0)
            {
                throw new ArgumentException("Must have a name value pair for the data.");
            }

            var sb = new StringBuilder();

            for (int i = 0; i < data.Length; i += 2)
            {
                sb.Append(string.Format("{0}={1}", Uri.EscapeDataString(data[i]), Uri.EscapeDataString(data[i + 1])));

                if (i < data.Length - 2)
                {
                    sb.Append("&");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Pairs names[i] with values[i] and escapes each with Uri.EscapeDataString. Unequal
        /// lengths throw.
        /// </summary>
        protected string BuildQueryString(string[] names, string[] values)
        {
            if (names.Length != values.Length)
            {
                throw new ArgumentException("Name and values must have the same number of values.");
            }

            var sb = new StringBuilder();

            for (int i = 0; i < names.Length; i++)
            {
                sb.Append(string.Format("{0}={1}", Uri.EscapeDataString(names[i]), Uri.EscapeDataString(values[i])));

                if (i < names.Length - 1)
                {
                    sb.Append("&");
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
