/*
 * Marks a method as the handler invoked for the given RPC method name.
 */
using System;

namespace Discord
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class RPCHandlerAttribute : Attribute
	{
		public RPCHandlerAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
