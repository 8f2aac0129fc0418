using System.Collections.Generic;

namespace Discord
{
    /// <summary>
    /// Turns a batch of invocations into one message and back; the components map gives the
    /// argument types of incoming calls.
    /// </summary>
    public interface RpcProtocol
    {
        List<Invocation> FromMessage(string message, IDictionary<string, object> components);

        string ToMessage(List<Invocation> invocationList, IDictionary<string, object> components);
    }
}
