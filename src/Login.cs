/*
 * Drives the login screen. Start looks up the shared managers and starts looping menu music. Play
 * either starts a guest session and moves to the loading scene, or locks input and opens a waiting
 * window for vk or fb sign-in. LoadingAfterAuth hides that window and keeps input locked.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class Login : MonoBehaviour {

	SettingsSerialization settings;
	GlobalManager globalManager;
	GameController gameController;
	
	GameObject gameControllerObj;

	AudioController audioController;

	public GameObject buttonPlay, buttonVk, buttonFb;
	public GameObject windowWaiting, windowNetworkError, windowExit;

	// Use this for initialization
	void Start () {
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
		settings = globalManager.GetComponent<SettingsSerialization>();

		gameControllerObj = GameObject.Find("game_controller");

		audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
		
		if(gameControllerObj != null)
			gameController = gameControllerObj.GetComponent<GameController>();
		
		// Both callbacks are declared null first so each lambda can capture the other; when one
		// theme finishes the other starts, so the two alternate without end.
		AudioController.AudioCallback audTheme1Start = null;
		AudioController.AudioCallback audTheme2Start = null;
		audTheme1Start = () => { audioController.PlayAudio("audTheme1", "mus", false, audTheme2Start); };
		audTheme2Start = () => { audioController.PlayAudio("audTheme2", "mus", false, audTheme1Start); };
		audioController.PlayAudio("audTheme1", "mus", false, audTheme2Start);

		globalManager.isEnableMainMusic = true;
	}

	public void Play(string typeSession) {
		if(typeSession == "guest") {
			settings.SetTypeSession(typeSession);
	       	settings.SetProfileId(string.Empty);

			// The session type and an empty profile id are stored before saves and server calls
			// start, and "level" is recorded for the loading scene to read.
			globalManager.InitSaves("guest");
			globalManager.GetComponent<RequestsController>().ServerAuth();
			globalManager.GetComponent<RequestsController>().GetServerTime();

			globalManager.SetLoadLevel("level");
		    SceneManager.LoadScene("loading");
		}
		else {
			WindowWaitingShow(typeSession);
		}
	}

	void WindowWaitingShow(string typeAuth) {
		globalManager.Lock(true, "default");

		// Any type other than vk counts as fb, and the waiting text key is built from this value,
		// e.g. str_window_waiting_auth_vk.
		if(typeAuth == "vk") {
			gameController.typeWaiting = "auth_vk";
		}
		else {
			gameController.typeWaiting = "auth_fb";
		}

		windowWaiting.SetActive(true);
		string text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + gameController.typeWaiting);
		windowWaiting.GetComponent<WindowWaiting>().SetParams(text);
		
		windowWaiting.GetComponent<Animator>().SetTrigger("show");
	}

	public void LoadingAfterAuth() {
		globalManager.Lock(true, "default");
		windowWaiting.GetComponent<Animator>().SetTrigger("hide");
	}
}
