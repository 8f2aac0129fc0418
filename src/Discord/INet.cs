using System;
using System.Net;

namespace Discord
{
    /// <summary>
    /// HTTP requests whose results reach the handler on the main thread. The returned object is
    /// the handle StopHttpRequest takes.
    /// </summary>
    public interface INet
    {
        object MakeHttpPostRequest(string url, string postData, Action<HttpStatusCode, string> resultHandler);

        bool StopHttpRequest(object handler);
    }
}
