/*
 * Supplies the container with one lazily created RPC client. The first request decides the result:
 * an HTTP client when the configuration has MainHttpRpcClient, otherwise null. Every later request
 * returns that same value.
 */
using UnityDI;
using UnityDI.Providers;

namespace Discord
{
    public class RpcClientProvider : IObjectProvider<IRpcClient>
    {
        private IRpcClient _rpcClient;
        private bool _created;

        #region IObjectProvider implementation

        public IRpcClient GetObject(Container container)
        {
            if(!_created) {
                _created = true;
                RpcClientFactory rpcClientFactory = container.Resolve<RpcClientFactory>();
                Config config = container.Resolve<Config>();
                if(config.MainHttpRpcClient != null) {
                    _rpcClient = rpcClientFactory.CreateHttpRpcClient(config.MainHttpRpcClient);
                }
            }
            return _rpcClient;
        }

        #endregion
    }
}
