/*
 * Base for RPC clients that exchange batches of Invocation objects with a server and dispatch the
 * invocations they receive to named component objects by reflection. Outgoing calls go through the
 * public Send overloads into the abstract Send(invocation, immediately), and the subclass decides
 * when to transmit. Incoming text goes to Receive, which asks the RpcProtocol to turn it into
 * invocations. Invoke then finds the target component by name and the method whose RPCHandler
 * attribute carries the requested name. The client registers itself as component "client", so the
 * server can call setSessionInfo to set the session id and replace the set of server components it
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityDI;

namespace Discord
{
    public abstract class AbstractRpcClient : IRpcClient
    {

        /// <summary>
        /// Serialized settings; AllowedServerComponents seeds the allow list used until the server
        /// sends session info.
        /// </summary>
        [Serializable]
        public class Config
        {
            [SerializeField]
            private string[] allowedServerComponents;

            public string[] AllowedServerComponents
            {
                get { return this.allowedServerComponents; }
            }
        }

        /// <summary>
        /// commonComponents is kept by reference, so the aggregator also finds components added to
        /// it later through AddComponent or by any other holder of the same dictionary.
        /// </summary>
        public AbstractRpcClient(
            Config config,
            IDictionary<string, object> commonComponents,
            RpcProtocol rpcProtocol)
        {
            ownComponents = new Dictionary<string, object>();
            ownComponents.Add("client", this);
            this.commonComponents = commonComponents;
                
            // Lookups search commonComponents before ownComponents, so a common component
            // registered as "client" would be found instead of this client.
            this.components = new DictionaryAggregator<string, object>(new IDictionary<string, object>[] { commonComponents, ownComponents });

            this.rpcProtocol = rpcProtocol;

            this.allowedServerComponents = new HashSet<string>(config.AllowedServerComponents);
        }

        /// <summary>
        /// Queues without urgency; the SendImmediately overloads pass true so the subclass can send
        /// at its next chance instead of waiting.
        /// </summary>
        public void Send(Invocation invocation)
        {
            Send(invocation, false);
        }

        public void Send(string componentName, string methodName, object methodParams)
        {
            Send(new Invocation(componentName, methodName, methodParams), false);
        }

        public void SendImmediately(Invocation invocation)
        {
            Send(invocation, true);
        }

        public void SendImmediately(string componentName, string methodName, object methodParams)
        {
            Send(new Invocation(componentName, methodName, methodParams), true);
        }

        /// <summary>
        /// Registers into the shared dictionary, not ownComponents, so the name is visible to every
        /// holder of that dictionary as well as to this client's lookups.
        /// </summary>
        public void AddComponent(string componentName, object obj)
        {
            this.commonComponents.Add(componentName, obj);
        }

        public void RemoveComponent(string componentName)
        {
            this.commonComponents.Remove(componentName);
        }

        protected abstract void Send(Invocation invocation, bool immediately);

        /// <summary>
        /// Reached through Invoke when the server addresses component "client" with method
        /// "setSessionInfo"; the server's list replaces the configured allowed components rather
        /// than adding to them.
        /// </summary>
        [RPCHandler("setSessionInfo")]
        protected void setSessionInfo(SetSessionInfoArguments arguments)
        {
            this.sessionId = arguments.sessionId;
            this.allowedServerComponents = new HashSet<string>(arguments.serverComponentNames);

            // Runs after both fields are updated; HttpRpcClient overrides it to rewrite its URL
            // with the new session id.
            this.OnChangeSessionInfo();
        }

        protected virtual void OnChangeSessionInfo()
        {
        }

        /// <summary>
        /// Matches only on component name, so any method of an allowed component passes.
        /// </summary>
        protected bool IsAllowed(Invocation invocation)
        {
            return this.allowedServerComponents.Contains(invocation.componentName);
        }

        protected void Receive(string rpcMessage)
        {
            Log.Info("{0}", rpcMessage);
            List<Invocation> invocationList;
            try
            {
                invocationList = this.rpcProtocol.FromMessage(rpcMessage, this.components);
            }
            catch (Exception exception)
            {
                // A message that cannot be read is reported, as a failed invocation is, instead
                // of throwing out of the reply's handler.
                system.Error(exception);
                return;
            }
            Log.Info("{0}", invocationList.Count);
            // Invocations run in message order; a failure in one is reported by Invoke and does
            // not stop the rest.
            foreach (Invocation invocation in invocationList)
            {
                this.Invoke(invocation);
            }
        }

        protected void Invoke(Invocation invocation)
        {
            // An unknown component is reported as a warning, and the invocation is skipped.
            if(!this.components.ContainsKey(invocation.componentName))
            {
                this.system.Error(new ErrorArguments { 
                    errorLevel = ErrorArguments.WARNING,
                    errorName = "NotFoundComponent",
                    invocation = invocation });
                return;
            }

            try
            {
                // When no handler matches, this is null and the Invoke call below throws; the
                // catch reports that like any other failure.
                MethodInfo methodInfo = this.GetComponentMethod(invocation.componentName, invocation.methodName);
                // Non-null params are passed as the single argument, so a handler takes at most
                // one parameter. Null params call the method with no arguments, and a handler that
                // expects one then fails in the catch.
                if (invocation.methodParams != null)
                {
                    methodInfo.Invoke(this.components[invocation.componentName], new[] { invocation.methodParams });
                }
                else
                {
                    methodInfo.Invoke(this.components[invocation.componentName], null);
                }
            }
            catch (Exception exception)
            {
                // Exceptions thrown inside the handler arrive here wrapped in
                // TargetInvocationException, because reflection wraps them.
                system.Error(exception, invocation);
            }
        }

        private MethodInfo GetComponentMethod(string componentName, string methodName)
        {
            // Public and non-public instance methods are searched, as InvocationConverter does.
            // The first method whose RPCHandler name matches is used.
            MemberInfo[] methodInfoList = components[componentName].GetType().FindMembers(
                    MemberTypes.Method,
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                    null,
                    null);
            foreach (MemberInfo methodInfo in methodInfoList)
            {
                object[] attributeList = methodInfo.GetCustomAttributes(typeof(RPCHandlerAttribute), true);
                foreach (RPCHandlerAttribute attribute in attributeList)
                {
                    // Names compare exactly and case-sensitively; the C# method name itself is
                    // never consulted.
                    if (string.Equals(attribute.Name, methodName))
                    {
                        return (MethodInfo)methodInfo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Holds only this client, under "client".
        /// </summary>
        private IDictionary<string, object> ownComponents;
        private IDictionary<string, object> commonComponents;

        protected IDictionary<string, object> components;
        /// <summary>
        /// Null until the server calls setSessionInfo.
        /// </summary>
        protected string sessionId;
        protected HashSet<string> allowedServerComponents;

        /// <summary>
        /// Filled through the Dependency attribute, not the constructor; Receive and Invoke report
        /// every error through it.
        /// </summary>
        [Dependency]
        protected RpcSystem system;
        protected RpcProtocol rpcProtocol;

    }
}
