namespace Discord
{
    /// <summary>
    /// Sends invocations to the server's components.
    /// </summary>
    public interface IRpcClient
    {
        void Send(string componentName, string methodName, object methodParams);

        void SendImmediately(Invocation invocation);

        void SendImmediately(string componentName, string methodName, object methodParams);
    }
}
