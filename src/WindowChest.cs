/*
 * Runs the chest reward screen. Start shows the saved coin total and, 0.1 s later, locks input and
 * plays the chest "show" animation. The UI is expected to call OpenChest and then
 * GetRewardsFromChest, and each call swaps one static chest object for an animated one.
 * GetRewardsFromChest asks GameController for a reward and a time lock, adds the reward to the
 * coin total, saves it, and shows the wait as hours and minutes. It also starts a counter that
 * raises the displayed coins one step at a time. ChestTimerWindowClose waits one second and then
 * calls ReturnGotoGame, which loads the "loading" scene with "level" as its target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WindowChest : MonoBehaviour {

	public GameObject coinsCount;
	public GameObject chestAnimController;
	public GameObject chestAnimShow;
	public GameObject chestAnimStatic;
	public GameObject chestAnimOpen;
	public GameObject chestAnimStaticFin;
	public GameObject chestAnimGet;
	public GameObject chestAnimStaticAfterGet;

	public GameObject windowChestMessage;
	public GameObject windowChestMessageText;
	public GameObject windowChestMessageTime;
	public GameObject windowChestButtonGetcrystals;
	public GameObject windowChestButtonOpen;
	public GameObject windowChestButtonExit;
	public GameObject windowChestCountCrystal;

	/// <summary>
	/// Coin total as shown at Start, raised by the reward in GetRewardsFromChest and then saved.
	/// </summary>
	int currentCountCoins = 0;
	/// <summary>
	/// countCoins, currentCoins and addedCoins hold the state of the count-up animation that
	/// StartAnimIncrement sets up.
	/// </summary>
	int countCoins      = 0;
	int currentCoins    = 0;
	int addedCoins      = 0;
	/// <summary>
	/// Delay in seconds between two count-up steps.
	/// </summary>
	float timeChange    = 0;
	/// <summary>
	/// Set when the return to the game starts, so ChestTimerWindowClose does not schedule it again.
	/// </summary>
	bool isReturnGotoGame = false;

	private string stringHour;
	private string stringMin;

	GameController    gameController;
	GlobalManager     globalManager;
	AudioController   audioController;
	
	void Start() {
		gameController    = GameObject.Find("game_controller").GetComponent<GameController>();
		globalManager     = GameObject.Find("global_manager").GetComponent<GlobalManager>();
		audioController   = GameObject.Find("audio_controller").GetComponent<AudioController>();

		// coins
		currentCountCoins = globalManager.GetCoinsCount();
		coinsCount.GetComponent<Text>().text = currentCountCoins.ToString();

		this.Invoke("StartAnimation", 0.1f);

		stringHour = gameController.GetComponent<GameXmlParser>().GetRowText("str_hour");
		stringMin  = gameController.GetComponent<GameXmlParser>().GetRowText("str_min");
	}

	private void StartAnimation() {
		globalManager.Lock(true);
		chestAnimController.GetComponent<Animator>().SetTrigger("show");
		audioController.PlayAudio("chestStart", "sfx");
	}

	public void OpenChest() {
		globalManager.Lock(true);

		windowChestButtonOpen.SetActive(false);

		chestAnimStatic.SetActive(false);
		chestAnimOpen.SetActive(true);

		chestAnimController.GetComponent<Animator>().SetTrigger("open");
		audioController.PlayAudio("chestOpen", "sfx");
	}

	public void GetRewardsFromChest() {

		windowChestButtonExit.SetActive(true);
		windowChestButtonGetcrystals.SetActive(false);

		// time
		gameController.SelectTimeLock();

		gameController.SelectRewardsValue();

		// This local hides the addedCoins field. The field is set only through StartAnimIncrement.
		int addedCoins = globalManager.GetCurrentRewardsValue();
		int addedTime = globalManager.GetCurrentTimeLock();

		// set new value
		StartAnimIncrement(currentCountCoins, addedCoins);
		currentCountCoins += addedCoins;
		globalManager.SetCoinsCount(currentCountCoins);
		globalManager.SaveResult(-1); 

		// crystal count
		windowChestCountCrystal.GetComponent<Text>().text = addedCoins.ToString();

		// message 
		windowChestMessage.SetActive(true);

		// analytics
		gameController.AnalyticsDataGetCrystal("chest_rewards", addedCoins);

		// timer Chest
		int deltaH = 0;
		int deltaM = 0;

		int[] dateTime = new int[3];
		// Only indexes 0, 1 and 2 are read here, as hours, minutes and seconds of the lock time.
		dateTime = gameController.GetComponent<WaitingTimer>().ConvertSecToDate(addedTime);
			
		deltaH = dateTime[0];

		deltaM = dateTime[1];
		// Leftover seconds round the minutes up. For example, {1, 30, 30} is shown as 1 hour 31
		// minutes.
		if (dateTime[2] > 0) {
			deltaM ++;
		}
		// Rounding up can reach 60 minutes. For example, {1, 59, 10} becomes 60 minutes, which
		// turns into 2 hours 0 minutes.
		if (deltaM >= 60) {
			deltaM = 0;
			deltaH = deltaH + 1;
		}

		windowChestMessageTime.GetComponent<Text>().text = deltaH.ToString() + " " + stringHour + " " + deltaM.ToString() + " " + stringMin;

		gameController.GetComponent<WaitingTimer>().SetWaitingTimeLocal();


		DateTime tmpTime0 = DateTime.Now;
		
		DateTime tmpTime1 = tmpTime0.AddHours(dateTime[0]);
		tmpTime1          = tmpTime1.AddMinutes(dateTime[1]);
	
		// Saves a second time, after the waiting timer has been set.
		globalManager.SaveResult(-1); 

		globalManager.Lock(true);

		chestAnimStaticFin.SetActive (false);
		chestAnimGet.SetActive (true);

		chestAnimController.GetComponent<Animator>().SetTrigger("get");
		windowChestCountCrystal.GetComponent<Animator>().SetTrigger("show");
		audioController.PlayAudio("chestGet", "sfx");

	}

	public void StartAnimIncrement(int current, int added) {
		this.countCoins           = current;
		this.currentCoins         = current;
		this.addedCoins           = added;

		// Spreads the count-up over about one second. For example, added = 20 gives 0.05 s per
		// step. With added = 0, the first step already passes the target and stops, so this delay
		// is never used.
		this.timeChange           = (float) 1 / added;

		// The first step waits 0.6 s so the chest "get" animation can begin first.
		this.Invoke("CoinsValueIncrementAnim", 0.6f);
	}

	private void CoinsValueIncrementAnim() {

		countCoins ++;

		// The counter is raised before this check, so the last value shown equals the target. For
		// example, current = 100 and added = 3 shows 101, 102 and 103. The next step reaches 104
		// and stops.
		if ( countCoins > currentCoins + addedCoins) {
			Debug.Log("countCoins " + countCoins + " addedCoins " + addedCoins);
			return;
		}
		
		coinsCount.GetComponent<Text>().text = countCoins.ToString();

		this.Invoke("CoinsValueIncrementAnim", timeChange );
	}

	public void ReturnGotoGame() {
		isReturnGotoGame = true;
		globalManager.SetLastWindowScene("chest");
		globalManager.SetLoadLevel("level");
		SceneManager.LoadScene("loading");
	}

	public void ChestTimerWindowClose() {
		if (isReturnGotoGame) {
			return;
		}
		// The flag is set only when ReturnGotoGame runs. A second call within the one-second wait
		// can therefore schedule another return.
		this.Invoke("ReturnGotoGame", 1.0f);
	}
}
