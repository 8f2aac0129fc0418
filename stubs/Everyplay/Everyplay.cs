// Stand-in for the Everyplay video-recording SDK: keeps the recording and face-cam state, raises
// its events and prints one line per call. Nothing is recorded.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class Everyplay
{
    private static bool recording;
    private static bool paused;
    private static bool faceCamPermission;
    private static bool faceCamSession;
    private static int finishedRecordings;
    private static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<bool> FaceCamRecordingPermission;

    public static void SetLowMemoryDevice(bool state)
    {
        Console.WriteLine("[everyplay] SetLowMemoryDevice " + state);
    }

    public static void SetMetadata(string key, object value)
    {
        metadata[key] = value;
        Console.WriteLine("[everyplay] SetMetadata " + key + "=" + Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    public static void StartRecording()
    {
        Console.WriteLine("[everyplay] StartRecording" + (recording ? " (already recording)" : string.Empty));
        if (!recording)
        {
            recording = true;
            paused = false;
            metadata.Clear();
            RecordingStarted?.Invoke();
        }
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            Console.WriteLine("[everyplay] StopRecording (not recording)");
            return;
        }
        recording = false;
        paused = false;
        finishedRecordings++;
        string line = "[everyplay] StopRecording -> recording #" + finishedRecordings;
        foreach (KeyValuePair<string, object> item in metadata)
        {
            line += " " + item.Key + "=" + Convert.ToString(item.Value, CultureInfo.InvariantCulture);
        }
        Console.WriteLine(line);
        RecordingStopped?.Invoke();
    }

    public static void PauseRecording()
    {
        Console.WriteLine("[everyplay] PauseRecording" + (recording ? string.Empty : " (not recording)"));
        paused = recording;
    }

    public static void ResumeRecording()
    {
        Console.WriteLine("[everyplay] ResumeRecording" + (paused ? string.Empty : " (not paused)"));
        paused = false;
    }

    public static bool IsRecording()
    {
        return Answer("IsRecording", recording);
    }

    public static bool IsPaused()
    {
        return Answer("IsPaused", paused);
    }

    public static bool IsRecordingSupported()
    {
        // Fixed true here, while Everyplay answers false on devices it cannot record on.
        return Answer("IsRecordingSupported", true);
    }

    public static void PlayLastRecording()
    {
        // Only prints a line, where Everyplay opens a player for the last recording.
        Console.WriteLine("[everyplay] PlayLastRecording " + (finishedRecordings == 0 ? "none" : "#" + finishedRecordings));
    }

    public static void Show()
    {
        // Only prints a line, where Everyplay opens its own interface over the game.
        Console.WriteLine("[everyplay] Show");
    }

    public static void ShowSharingModal()
    {
        // Only prints a line, where Everyplay opens a dialog for sharing the last recording.
        Console.WriteLine("[everyplay] ShowSharingModal " + (finishedRecordings == 0 ? "none" : "#" + finishedRecordings));
    }

    // The user is taken to grant the permission at once.
    public static void FaceCamRequestRecordingPermission()
    {
        faceCamPermission = true;
        Console.WriteLine("[everyplay] FaceCamRequestRecordingPermission -> granted");
        FaceCamRecordingPermission?.Invoke(true);
    }

    public static void FaceCamSetAudioOnly(bool audioOnly)
    {
        Console.WriteLine("[everyplay] FaceCamSetAudioOnly " + audioOnly);
    }

    public static void FaceCamStartSession()
    {
        faceCamSession = faceCamPermission;
        Console.WriteLine("[everyplay] FaceCamStartSession" + (faceCamPermission ? string.Empty : " (no permission)"));
    }

    public static void FaceCamStopSession()
    {
        faceCamSession = false;
        Console.WriteLine("[everyplay] FaceCamStopSession");
    }

    public static bool FaceCamIsSessionRunning()
    {
        return Answer("FaceCamIsSessionRunning", faceCamSession);
    }

    private static bool Answer(string call, bool value)
    {
        Console.WriteLine("[everyplay] " + call + " -> " + value);
        return value;
    }
}
