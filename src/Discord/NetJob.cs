/*
 * Performs one HTTP GET or POST for Net as a ThreadedJob and hands the status and body to a
 * callback. A Make call stores the request data and starts the job. ThreadFunction builds the
 * request, reads the whole response as UTF-8 and keeps the status and the Set-Cookie header.
 * OnFinished then gives the cookies back to Net for the URL's host and calls the handler. Any
 * exception is logged as a warning instead of thrown, and the handler then receives
 * HttpStatusCode.Unused and a null body.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Discord
{
    public class NetJob : ThreadedJob
    {
        public NetJob( Action<HttpStatusCode, string> resultHandler, Net net)
        {
            this.resultHandler = resultHandler;
            this.net = net;
        }

        public void MakeGETRequest( string url )
        {
            this.url = url;
            this.isGetRequest = true;

            this.Start();
        }

        public void MakePOSTRequest( string url, string cookies, string postData )
        {
            this.url = url;
            this.isGetRequest = false;
            this.postData = postData;
            this.cookies = cookies;

            this.Start();
        }

        private HttpWebRequest PrepareGETRequest()
        {
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(this.url);
            webRequest.Timeout = this.requestTimeout;
            webRequest.Method = "GET";

            return webRequest;
        }

        private HttpWebRequest PreparePOSTRequest()
        {
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(this.url);

            // Stored cookies become Cookie objects scoped to the request host.
            if (!String.IsNullOrEmpty(this.cookies))
            {
                webRequest.CookieContainer = new CookieContainer();
                // Reads name=value pairs from a Set-Cookie string and skips each cookie's
                // attributes, an expires date's comma included, up to the next comma. For
                // "a=1; expires=Wed, 1 Jan 2031 00:00:00 GMT,b=2" it yields a=1 and b=2.
                const string pattern = "(?<name>[^=;,\\s]+)=(?<val>[^;,]*)(;\\s*([Ee]xpires=[^;,]*,)?[^;,]*)*,?";
                var matches = Regex.Matches(this.cookies, pattern);
                foreach (Match match in matches)
                {
                    var name = match.Groups["name"].ToString();
                    var value = match.Groups["val"].ToString();

                    var cookie = new Cookie(name, value) { Domain = webRequest.RequestUri.Host };

                    webRequest.CookieContainer.Add(cookie);
                }
            }

            webRequest.Timeout = this.requestTimeout;
            webRequest.ContentType = "application/x-www-form-urlencoded";

            webRequest.Method = "POST";
            // ContentLength is the UTF-8 byte count, which differs from the string length for
            // non-ASCII text, and it must be set before the body is written.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
            webRequest.ContentLength = byteArray.Length;

            // The body is sent while the request is being prepared, so a write failure also lands
            // in ThreadFunction's catch.
            using (var requestStream = webRequest.GetRequestStream())
            {
                requestStream.Write(byteArray, 0, byteArray.Length);
            }

            return webRequest;
        }

        protected override void ThreadFunction()
        {
            base.ThreadFunction();

            try
            {
                HttpWebRequest webRequest = this.isGetRequest ? this.PrepareGETRequest() : this.PreparePOSTRequest();

                // GetResponse throws a WebException for error statuses such as 404 or 500, so
                // those go to the catch and are not stored.
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                var stream = webResponse.GetResponseStream();
                using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    this.responseData = reader.ReadToEnd();
                }

                this.responseStatus = webResponse.StatusCode;
                // The field that held the outgoing cookies now takes the response header, which is
                // null when there is none. If an exception comes first, the field still holds the
                // cookies that were sent, and OnFinished stores them back.
                this.cookies = webResponse.Headers.Get("Set-Cookie");
            }
            catch( System.Exception e )
            {
                Log.Warning("[NetJob] " + e.Message);
            }
        }

        protected override void OnFinished()
        {
            base.OnFinished();

            if( !String.IsNullOrEmpty(this.cookies) )
            {
                net.SetCookies(new Uri(url).Host, this.cookies);
            }

            if(this.resultHandler != null)
            {
                resultHandler(this.responseStatus, this.responseData);
            }
        }

        private string url;
        private string postData;
        private string cookies;
        private string responseData;
        private readonly Net net;
        private Action<HttpStatusCode, string> resultHandler;
        private bool isGetRequest = true;

        private int requestTimeout = 120 * 1000; // 2 minutes
        /// <summary>
        /// Stays Unused when the request fails, which HttpRpcClient treats as a non-OK reply.
        /// </summary>
        private HttpStatusCode responseStatus = HttpStatusCode.Unused;
    }
}
