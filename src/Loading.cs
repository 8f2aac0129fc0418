/*
 * Shows a loading bar while the scene named by the global manager loads in the background. Start
 * seeds the bar with a random head start and begins the load; Update fills the rest from load
 * progress.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

	GlobalManager globalManager;
	public GameObject loadingSceneGroup;

	AsyncOperation async;
	public GameObject progressCanvas, progressFill, messageFail, progressBack, progressLoadingBack;
	string load_level = string.Empty;
	float loadProgress = 0f;
	
	// Use this for initialization
	void Start () {
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
		globalManager.GetComponent<RewardsAds>().HideBanner();

		load_level = globalManager.GetLoadLevel();

		loadProgress = Mathf.CeilToInt(Random.Range(40, 60));
		SetProgressBar(loadProgress);

		StartCoroutine("StartLevel");
	}
	
	// Update is called once per frame
	void Update () {
		// Spreads load progress over the bar above the head start: with 50 and progress 0.5, 50 +
		// 0.5 × 50 = 75, a fill of 0.75.
		int progress = Mathf.CeilToInt(loadProgress + (async.progress * (100f-loadProgress)));
		SetProgressBar(progress);
	}

	/// <summary>
	/// StartCoroutine runs this up to its first yield inside Start, so async is set before Update
	/// first reads it.
	/// </summary>
	IEnumerator StartLevel() {
		async = SceneManager.LoadSceneAsync(load_level);
		async.allowSceneActivation = false;
		yield return new WaitForEndOfFrame();
		SwitchScene();
	}

	void SetProgressBar(float progress) {
		progressFill.GetComponent<Image>().fillAmount = progress/100f;
	}

	void SwitchScene() {
		if(async != null) { 
			async.allowSceneActivation = true;
		}
	}
}
