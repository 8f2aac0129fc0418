/*
 * A single remote call: target component name, method name and one parameter object, serialized
 * under the same three field names. ToString gives component.method(params), for example
 * client.setSessionInfo() when params is null.
 */
using Discord;

namespace Discord
{
    [DataSerializableClass()]
    public class Invocation
    {
        [DataSerializableField("componentName")]
        public string componentName;

        [DataSerializableField("methodName")]
        public string methodName;

        [DataSerializableField("methodParams")]
        public object methodParams;

        public Invocation()
        {
        }

        public Invocation(string componentName, string methodName, object methodParams)
        {
            this.componentName = componentName;
            this.methodName = methodName;
            this.methodParams = methodParams;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}({2})", componentName, methodName, methodParams);
        }
    }

}
