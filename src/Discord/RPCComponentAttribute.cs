/*
 * Gives a class the single component name under which RPC invocations address it.
 */
using System;

namespace Discord
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class RPCComponentAttribute : Attribute
	{
		public RPCComponentAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
