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
}
