/*
 * Session data: the session id and the names of server-side components.
 */
namespace Discord
{
    public class SetSessionInfoArguments
    {
        public string sessionId;
        public string[] serverComponentNames;
    }
}
