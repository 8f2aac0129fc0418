/*
 * Builds RPC clients that all share one component map filled through AddComponent.
 */
using UnityDI;

namespace Discord
{
	[InjectableObject(Scope = InjectableScope.Singleton)]
	public class RpcClientFactory
	{
		private System.Collections.Generic.Dictionary<string, object> components = new System.Collections.Generic.Dictionary<string, object>();

		public RpcClientFactory()
		{
		}

		public IRpcClient CreateHttpRpcClient(HttpRpcClient.Config config)
		{
			JsonRpcProtocol rpcProtocol = new JsonRpcProtocol();
			HttpRpcClient rpcClient = new HttpRpcClient(config, components, rpcProtocol);
			// Only clients implementing IDependent are handed to Core.BuildUp.
			if(rpcClient is IDependent) {
				Core.BuildUp(rpcClient);
			}
			return rpcClient;
		}

		public IRpcClient CreateWsRpcClient(DataTable config)
		{
			return null;
		}

		internal void AddComponent(string componentName, object obj)
		{
			// Dictionary.Add throws on a name that is already registered, so each component name
			// can be added once.
			components.Add(componentName, obj);
		}
	}
}
