namespace Discord
{
    /// <summary>
    /// Sends invocations to the server's components and keeps the named components that incoming
    /// invocations reach.
    /// </summary>
    public interface IRpcClient
    {
        void Send(Invocation invocation);

        void Send(string componentName, string methodName, object methodParams);

        void SendImmediately(Invocation invocation);

        void SendImmediately(string componentName, string methodName, object methodParams);

        void AddComponent(string componentName, object obj);

        void RemoveComponent(string componentName);
    }
}
