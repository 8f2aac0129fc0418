/*
 * Acts as the central RPC error sink, registered as the "system" component. Local exceptions and
 * errors sent by the server through the onError handler are both turned into ErrorArguments,
 * logged and raised on onRpcError. All subscribers are dropped when the core stops.
 */
using System;
using UnityDI;

namespace Discord
{
	[RPCComponent("system")]
	[InjectableObject(Scope = InjectableScope.Singleton)]
	public class RpcSystem : IDependent
	{
		[Dependency]
		protected Core core;
		
		public RpcSystem()
		{
		}
		
		public void OnInjected()
		{
			core.onStop += Stop;
		}
		
		public void Error(Exception ex)
		{
			Error(ex, null);
		}
		
		public void Error(Exception ex, Invocation inv)
		{
			ErrorArguments error = new ErrorArguments();
			error.errorLevel = ErrorArguments.ERROR;
			// The error name is the exception's type name without namespace, for example
			// "TimeoutException".
			error.errorName = ex.GetType().Name;
			error.errorMessage = ex.Message;
			error.invocation = inv;
			
			Error(error);
		}
		
		public event RPCSystemDelegate onRpcError;
		public delegate void RPCSystemDelegate(ErrorArguments error);
		public void Error(ErrorArguments error)
		{
			LogError(error);
			// Copying the event to a local means the handler list cannot become null between the
			// check and the call.
			RPCSystemDelegate call = onRpcError;
			if (call != null) {
				call(error);
			}
		}
		
		private void Stop()
		{
			onRpcError = null;
		}
		
		[RPCHandler("onError")]
		void onError(ErrorArguments error)
		{
			Error(error);
		}
		
		private void LogError(ErrorArguments error) {
			// Any level other than ERROR, including null, is logged as a warning.
			if (error.errorLevel == ErrorArguments.ERROR) {
				Log.Error ("Error in RPC\n  errorLevel: {0}\n  errorName: {1}\n  errorMessage: {2}\n  invocation: {3}\n  rpcMessage: {4}", 
				           error.errorLevel, error.errorName, error.errorMessage, error.invocation, error.rpcMessage);
			} else {
				Log.Warning ("Warning in RPC\n  errorLevel: {0}\n  errorName: {1}\n  errorMessage: {2}\n  invocation: {3}\n  rpcMessage: {4}", 
				             error.errorLevel, error.errorName, error.errorMessage, error.invocation, error.rpcMessage);
			}
		}
	}
}
