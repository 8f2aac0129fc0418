using UnityEngine;

public class Log : MonoBehaviour {

	/// <summary>
	/// Static, so every Log instance shares the array, and each Start clears all five slots.
	/// </summary>
	static string[] textsGUI = new string[5];

	// Use this for initialization
	void Start () {
		for(int i=0; i<textsGUI.GetLength(0); i++)
			textsGUI[i] = string.Empty;
	}

    public static void LogOutCustom(string message)
    {
        // The "#" prefix marks these messages in the log.
        Debug.Log("#" + message);
    }

    public static void Info(string format, params object[] args)
    {
        Debug.Log(Format(format, args));
    }

    public static void Warning(string format, params object[] args)
    {
        Debug.LogWarning(Format(format, args));
    }

    public static void Error(string format, params object[] args)
    {
        Debug.LogError(Format(format, args));
    }

    /// <summary>
    /// Without arguments the text is taken as it is, so braces in it need no escaping.
    /// </summary>
    static string Format(string format, object[] args)
    {
        return args.Length == 0 ? format : string.Format(format, args);
    }
}
