/*
 * Sends queued invocations to a server by HTTP POST on a timer and feeds each reply back into the
 * base client's Receive. Send only queues. Update, hooked to Core's update event after injection,
 * counts down the period. When the period is due and no request is in flight, it splits the queue
 * into allowed and not allowed invocations, posts only the allowed ones and waits. ResultHandler
 * then clears the in-flight marker, dispatches or reports the reply, and reports the not allowed
 * invocations as warnings. At most one request is outstanding at a time, and the server's session
 * id travels in the URL's beSessionID query parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;
using UnityDI;

namespace Discord
{
    public class HttpRpcClient : AbstractRpcClient, IDependent
    {

        /// <summary>
        /// Period is counted down by Time.deltaTime, so it is in seconds; SilenceMode stops all
        /// sending while Send still queues.
        /// </summary>
        [Serializable]
        public new class Config : AbstractRpcClient.Config
        {
            [SerializeField]
            private bool silenceMode;

            [SerializeField]
            private string url;

            [SerializeField]
            private int period;

            public bool SilenceMode
            {
                get { return this.silenceMode; }
            }

            public string Url
            {
                get { return this.url; }
            }

            public int Period
            {
                get { return this.period; }
            }
        }

        public HttpRpcClient(
            Config config,
            IDictionary<string, object> components,
            RpcProtocol rpcProtocol)
            : base(config, components, rpcProtocol)
        {
            this.url = config.Url;
            this.heartbeatPeriod = config.Period;

            this.silenceMode = config.SilenceMode;
        }
        
        /// <summary>
        /// Hooks Core's update and stop events once dependencies are set; nothing is sent before
        /// this runs.
        /// </summary>
        public void OnInjected()
        {
            core.onUpdate += this.Update;
            core.onStop += this.Stop;
        }

        protected override void Send(Invocation invocation, bool immediately)
        {
            this.invocationList.Add(invocation);
            if( immediately )
            {
                // Zero makes the next Update due, unless a request is still in flight or silence
                // mode is on.
                this.timeForNextSend = 0f;
            }
        }

        protected override void OnChangeSessionInfo()
        {
            base.OnChangeSessionInfo();

            // Rebuilds the URL from its current query, so other parameters survive and only
            // beSessionID is set or removed: a query "x=1" with session "s" becomes
            // "x=1&beSessionID=s".
            var uriBuilder = new UriBuilder(this.url);
            var queryParameters = this.ParseQueryString(uriBuilder.Query);
            if (this.sessionId != null)
            {
                queryParameters["beSessionID"] = this.sessionId;
            }
            else
            {
                queryParameters.Remove("beSessionID");
            }
            uriBuilder.Query = this.CreateQueryString(queryParameters);
            this.url = uriBuilder.ToString();
        }

        private void Update()
        {
            var deltaTime = UnityEngine.Time.deltaTime;
            if (this.IsNeedSendInvocations(deltaTime))
            {
                this.SendInvocations();
            }
        }

        private void Stop()
        {
            // Only the in-flight request is aborted; queued invocations stay in the list.
            this.net.StopHttpRequest(this.heartbeatRequest);
        }

        private bool IsNeedSendInvocations(float deltaTime)
        {
            // While a request is pending the countdown pauses, so the period counts from when the
            // reply arrives.
            if (this.heartbeatRequest != null)
            {
                return false;
            }

            this.timeForNextSend -= deltaTime;

            // In silence mode the timer keeps falling below zero and nothing is ever sent.
            if (this.silenceMode || this.timeForNextSend > 0f)
            {
                return false;
            }
            // The timer restarts even when the queue is empty. With period 5, an item queued one
            // second after an empty check waits about four seconds unless it is sent immediately.
            this.timeForNextSend = this.heartbeatPeriod;
            return this.invocationList.Any();
        }

        private void SendInvocations()
        {
            // Allowed invocations go to sentInvocationList so ResultHandler can report them if the
            // reply fails; the rest wait in notAllowedInvocations for a warning after the reply.
            foreach (Invocation invocation in this.invocationList)
            {
                if (this.IsAllowed(invocation))
                {
                    this.sentInvocationList.Add(invocation);
                }
                else
                {
                    this.notAllowedInvocations.Add(invocation);
                }
            }
            this.invocationList.Clear();

            // Only allowed invocations are serialized; if none were allowed, an empty batch is
            // still posted.
            string rpcMessage = this.rpcProtocol.ToMessage(this.sentInvocationList, this.components);
            Log.Info("[OUTPUT] {0}", rpcMessage);
            this.heartbeatRequest = this.net.MakeHttpPostRequest(this.url, rpcMessage, this.ResultHandler);
        }

        private void ResultHandler(System.Net.HttpStatusCode responseCode, string responseData)
        {
            // Clearing the handle lets IsNeedSendInvocations resume the countdown.
            this.heartbeatRequest = null;
            if (responseCode == System.Net.HttpStatusCode.OK)
            {
                this.Receive(responseData);
            }
            else
            {
                // Any non-OK status reports every sent invocation as an error. This includes the
                // Unused status NetJob leaves after a failed request.
                this.NotifyError(this.sentInvocationList, ErrorArguments.ERROR, "ServerInternalError");
            }

            this.sentInvocationList.Clear();
            // Not allowed invocations are reported only here, after the reply.
            if (this.notAllowedInvocations.Count > 0)
            {
                this.NotifyError(this.notAllowedInvocations, ErrorArguments.WARNING, "NotAllowedComponent");
                this.notAllowedInvocations.Clear();
            }
        }

        private void NotifyError(List<Invocation> errorInvocations, string errorLevel, string errorName)
        {
            foreach (Invocation invocation in errorInvocations)
            {
                this.system.Error(new ErrorArguments
                {
                    errorLevel = errorLevel,
                    errorName = errorName,
                    invocation = invocation
                });
            }
        }

        private bool silenceMode;
        private List<Invocation> invocationList = new List<Invocation>();
        private List<Invocation> sentInvocationList = new List<Invocation>();
        private List<Invocation> notAllowedInvocations = new List<Invocation>();

        private string url;
        private readonly int heartbeatPeriod;

        private float timeForNextSend;
        private object heartbeatRequest;

        [Dependency]
        protected Core core;
        [Dependency]
        protected INet net;

        /// <summary>
        /// UriBuilder.Query begins with '?', which the key trim removes, so "?a=1&amp;b=2" gives
        /// a=1 and b=2. Pairs without exactly one '=', such as "flag" or "a=b=c", are dropped, and
        /// nothing is decoded.
        /// </summary>
        private NameValueCollection ParseQueryString(string queryString)
        {
            var result = new NameValueCollection();
            var pairs = queryString.Split('&');
            foreach (var pair in pairs)
            {
                var keyAndValue = pair.Split('=');
                if (keyAndValue.Length == 2)
                {
                    var key = keyAndValue[0].Trim('?', ' ');
                    var value = keyAndValue[1].Trim();
                    result.Add(key, value);
                }
            }
            return result;
        }

        /// <summary>
        /// Each value of a repeated key becomes its own pair; pairs are joined with '&amp;' and not
        /// encoded.
        /// </summary>
        private string CreateQueryString(NameValueCollection queryParameters)
        {
            var queryParametersAsPairs = queryParameters
                    .AllKeys
                    .SelectMany(key => queryParameters.GetValues(key), (key, value) => string.Format("{0}={1}", key, value));
            return string.Join("&", queryParametersAsPairs.ToArray());
        }
    }
}
