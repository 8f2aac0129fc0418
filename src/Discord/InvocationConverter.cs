/*
 * Converts Invocation objects to and from JSON arrays of the form [component, method, arguments]
 * for FullSerializer. On reading, it looks up the component in the shared name-to-object map. It
 * then finds the handler method by its RPCHandler name through reflection, so the arguments
 * element can be deserialized into that handler's first parameter type. On writing, the arguments
 * are serialized by their runtime type. The caller supplies the map and the serializer, and the
 * map must hold every component a message may name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FullSerializer;

namespace Discord
{
    public class InvocationConverter : fsDirectConverter
    {
        /// <summary>
        /// Component objects keyed by the name used in the first array element, read on each
        /// deserialization.
        /// </summary>
        private IDictionary<string, object> components;
        /// <summary>
        /// The serializer this converter is registered with, reused for the nested arguments.
        /// </summary>
        private readonly fsSerializer serializer;

        public InvocationConverter(IDictionary<string, object> components, fsSerializer serializer)
        {
            this.components = components;
            this.serializer = serializer;
        }

        public override Type ModelType {
            get {
                return typeof (Invocation);
            }
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            // An invocation must be a JSON array; an object or scalar fails the whole read.
            if (data.Type != fsDataType.Array) {
                return fsResult.Fail("Expected array fsData type but got " + data.Type);
            }

            List<fsData> originData = data.AsList;
            // Element 0 names the component and element 1 the handler name within it.
            string componentName = originData[0].AsString;
            string methodName = originData[1].AsString;

            object componentObject;
            // An unknown component name fails before any reflection is done.
            if (!components.TryGetValue(componentName, out componentObject)) {
                return fsResult.Fail("There is no such component: " + componentName);
            }

            Type argumentsType = GetMethodArgumentsType(componentName, methodName);

            if (argumentsType != null) {
                object invocationArguments = null;
                // Element 2 is read only on this path, so a two-element array is accepted for
                // parameterless handlers. Arguments that cannot be read fail the invocation.
                fsResult result = serializer.TryDeserialize(originData[2], argumentsType, ref invocationArguments);
                if (result.Failed) {
                    return result;
                }
                instance = new Invocation(componentName, methodName, invocationArguments);
            }
            else {
                // When no handler has that name, or the handler takes no parameters, the
                // invocation gets null arguments.
                instance = new Invocation(componentName, methodName, null);
            }

            return fsResult.Success;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            serialized = null;
            Invocation invocation = (Invocation) instance;
            // Builds the three-element array in the same order TryDeserialize reads it.
            List<fsData> list = new List<fsData>();
            list.Add(new fsData(invocation.componentName));
            list.Add(new fsData(invocation.methodName));

            fsData data = null;
            // The runtime type of methodParams drives serialization; null arguments, as a
            // parameterless handler's invocation carries, are written as null. Any warning throws.
            serializer.TrySerialize(invocation.methodParams == null ? typeof(object) : invocation.methodParams.GetType(), invocation.methodParams, out data).AssertSuccessWithoutWarnings();

            list.Add(data);
            serialized = new fsData(list);
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // An empty Invocation for the serializer to pass in; TryDeserialize replaces it with a
            // new one.
            return new Invocation();
        }

        /// <summary>
        /// Searches public and non-public instance methods, as AbstractRpcClient.GetComponentMethod
        /// does. The first method whose RPCHandler name matches wins, and one method may answer to
        /// several names.
        /// </summary>
        private Type GetMethodArgumentsType(string componentName, string methodName)
        {
            object componentObject = components[componentName];

            MemberInfo[] memberInfos = componentObject.GetType().FindMembers(
                MemberTypes.Method,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                null);

            foreach (MemberInfo memberInfo in memberInfos) {
                // Inherited attributes count too, because the lookup passes true for inheritance.
                object[] attributes = memberInfo.GetCustomAttributes(typeof(RPCHandlerAttribute), true);

                foreach (RPCHandlerAttribute attribute in attributes) {
                    if (String.Equals(attribute.Name, methodName)) {
                        MethodInfo methodInfo = (MethodInfo) memberInfo;
                        ParameterInfo[] parameters = methodInfo.GetParameters();
                        if (parameters.Length == 0) {
                            return null;
                        }
                        // Only the first parameter's type is used for the arguments element.
                        return parameters[0].ParameterType;
                    }
                }
            }
            return null;
        }
    }
}
