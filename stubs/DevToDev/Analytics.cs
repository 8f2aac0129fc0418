// Stand-in for the DevToDev analytics SDK: custom events are printed, one line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevToDev
{
    public class CustomEventParams
    {
        internal readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();

        public void AddParam(string key, string value)
        {
            Items.Add(new KeyValuePair<string, string>(key, value));
        }

        public void AddParam(string key, int value)
        {
            Items.Add(new KeyValuePair<string, string>(key, value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public static class Analytics
    {
        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            StringBuilder line = new StringBuilder("[analytics] " + eventName);
            if (eventParams != null)
            {
                foreach (KeyValuePair<string, string> item in eventParams.Items)
                {
                    line.Append(' ').Append(item.Key).Append('=').Append(item.Value);
                }
            }
            // Prints the event to the console; the DevToDev SDK sends custom events to its
            // analytics service instead.
            Console.WriteLine(line.ToString());
        }
    }
}
