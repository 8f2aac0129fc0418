/*
 * Holds the error names the RPC layer compares against. It also tests whether an error came from a
 * given component's invocation; a null method name matches any method.
 */
namespace Discord
{
	public class RPCError
	{
		public static string ServerUnavalable {
			get {
				return "ServerUnavalable";
			}
		}

		public static string ServerInternalError {
			get {
				return "ServerInternalError";
			}
		}

		public static string SessionOutdated {
			get {
				return "SessionOutdated";
			}
		}

		public static bool IsErrorInvocation(ErrorArguments error, string componentName, string methodName = null)
		{
			return error.invocation != null && error.invocation.componentName == componentName &&
				(methodName == null || error.invocation.methodName == methodName);
		}
	}
}
