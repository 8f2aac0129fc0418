// Stand-in for the Facebook SDK for Unity: the callback delegates and result types FB hands back.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    // "in" lets a method taking IResult stand where an IGraphResult/IShareResult callback is expected.
    public delegate void FacebookDelegate<in T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string UserId { get; set; }
        public DateTime ExpirationTime { get; set; }
    }

    // One result type for every call: an error text, or a dictionary that is also the raw JSON.
    internal class Result : ILoginResult, IGraphResult, IShareResult, IAccessTokenRefreshResult
    {
        public Result(Dictionary<string, object> dict, string error = null)
        {
            Error = error;
            ResultDictionary = dict;
            RawResult = JsonSerializer.Serialize(dict);
        }

        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public AccessToken AccessToken { get; set; }

        public override string ToString()
        {
            return "Result: error=" + (Error ?? "null") + " raw=" + RawResult;
        }
    }
}
