namespace Discord
{
    /// <summary>
    /// Receives the animation events that an AnimEventHelper below it raises.
    /// </summary>
    public interface IAnimEventCatcher
    {
        void CatchEvent(string eventName);
    }
}
