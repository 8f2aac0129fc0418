// Stand-in for the local-notification plugin: a scheduled notification is only printed.
using System;

public static class LocalNotification
{
    public static void SendNotification(int id, long delaySeconds, string title, string message)
    {
        Console.WriteLine("[notification] #" + id + " in " + delaySeconds + " s: " + title + ": " + message);
    }
}
