/*
 * Argument shapes for cloud save RPC calls. Timestamps and save times are ints, and saved data is
 * a string map or a single string. Callback values name a component id and a method name, the same
 * two parts by which an Invocation addresses a handler.
 */
using System.Collections.Generic;

namespace Discord
{
    internal class GetArguments
    {
        public int timestamp { get; set; }

        public Callback setAll { get; set; }

        public Callback outdated { get; set; }
    }

    internal class GetSaveFromServerArguments
    {
        public int lastSaveTime { get; set; }

        public Callback load { get; set; }

        public Callback loadLocal { get; set; }

        public Callback resolveConflict { get; set; }
    }

    internal class PutAllArguments
    {
        public Dictionary<string, string> data { get; internal set; }

        public int timestamp { get; set; }
    }

    internal class PutSaveArguments
    {
        public string save { get; set; }

        public int saveTime { get; set; }

        public Callback confirm { get; set; }
    }

    public class Callback
    {
        public string componentId { get; set; }

        public string methodName { get; set; }

        public Callback(string componentId, string methodName)
        {
            this.componentId = componentId;
            this.methodName = methodName;
        }
    }

}
