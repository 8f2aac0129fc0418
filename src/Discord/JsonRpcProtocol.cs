/*
 * Turns a JSON message into a list of invocations and back. Each call uses a fresh serializer with
 * an InvocationConverter bound to the given component map. The message is a JSON array whose
 * elements are invocation arrays. Any serializer failure or warning throws rather than returning a
 * partial list.
 */
using System.Collections.Generic;
using FullSerializer;

namespace Discord
{
    public class JsonRpcProtocol : RpcProtocol
    {
        public List<Invocation> FromMessage(string message, IDictionary<string, object> components)
        {
            fsSerializer serializer = new fsSerializer();
            serializer.AddConverter(new InvocationConverter(components, serializer));

            fsData data = fsJsonParser.Parse(message);

            object list = null;
            serializer.TryDeserialize(data, typeof (List<Invocation>), ref list).AssertSuccessWithoutWarnings();

            return (List<Invocation>) list;
        }

        public string ToMessage(List<Invocation> invocationList, IDictionary<string, object> components)
        {
            fsSerializer serializer = new fsSerializer();
            serializer.AddConverter(new InvocationConverter(components, serializer));

            fsData data;
            serializer.TrySerialize(typeof(List<Invocation>), invocationList, out data).AssertSuccessWithoutWarnings();
            return fsJsonPrinter.CompressedJson(data);
        }
    }
}
