/*
 * Describes an RPC error or warning: its level (one of the two constants), its name and message,
 * the raw message and the failed invocation.
 */
namespace Discord
{
	public class ErrorArguments
	{
		public ErrorArguments ()
		{
		}

		public static readonly string WARNING = "WARNING";
		public static readonly string ERROR = "ERROR";

		public string errorLevel { get; set; }

		public string errorName { get; set; }

		public string errorMessage { get; set; }

		public string rpcMessage { get; set; }

		public Invocation invocation { get; set; }
	}
}
