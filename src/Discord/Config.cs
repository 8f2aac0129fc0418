using System;
using UnityEngine;

namespace Discord
{
    /// <summary>
    /// The network settings the core reads from the shipped network_config resource.
    /// </summary>
    [Serializable]
    public class Config
    {
        [SerializeField]
        private HttpRpcClient.Config mainHttpRpcClient;

        [SerializeField]
        private Version.Config version;

        public HttpRpcClient.Config MainHttpRpcClient
        {
            get { return this.mainHttpRpcClient; }
        }

        public Version.Config Version
        {
            get { return this.version; }
        }
    }
}
