/*
 * Drives the daily quest popup in three modes, "get", "info" and "done", and stores the active
 * mode in gameInterface.typeWindowDailyQuest. Quests follow the order of globalManager.baseDaily.
 * Selection takes the entry after the last completed one, or the first entry if none is completed,
 * stores it as the current quest and shows the "get" window. CheckDailyQuestCompleted compares the
 * current quest name with fixed height or crystal thresholds. ShowDoneDailyQuestWindow stores the
 * completion time, moves the current quest to last completed, clears the current quest, and
 * schedules a notification when another quest follows. DoneDailyQuestButtonOk then pays that
 * quest's reward.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowDaily : MonoBehaviour {

	private GameController gameController;
    private GameInterface gameInterface;
    private GlobalManager globalManager;

    public GameObject windowDailyTextBody;
    public GameObject windowDailyTextReward;
    public GameObject windowDailyTextRewardValue;
    
	// Use this for initialization
	void Awake () {
        // References are cached and the window is deactivated here. It stays hidden until a Show
        // method turns it on again.
        gameController  = GameObject.Find("game_controller").GetComponent<GameController>();
        gameInterface   = GameObject.Find("game_interface").GetComponent<GameInterface>();
        globalManager    = GameObject.Find("global_manager").GetComponent<GlobalManager>();
		this.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Public entry point for the private selection logic.
    /// </summary>
    public void DailyQuestSelectionHandler() {
        DailyQuestSelection();
    }

    void DailyQuestSelection() {        
        int currentNumberQuest = -1;
        string lastCompletedQuest = globalManager.GetLastCompletedQuest();

        // An empty last-completed name means no quest has been completed yet, so the first entry
        // is chosen.
        if (lastCompletedQuest == string.Empty) {
            // choose first quest
            globalManager.SetCurrentQuest(globalManager.baseDaily[0].name);

            ShowGetDailyQuestWindow();
        } else {                        
            // get number of last done quest
            for (int i = 0; i < globalManager.baseDaily.Count; i ++) {
                if (globalManager.baseDaily[i].name == lastCompletedQuest) {
                    // Holds the index of the next quest, one past the completed one. For example,
                    // with 7 entries and index 2 completed, this becomes 3 and entry 3 is chosen.
                    // If index 6 was completed, it becomes 7, the check 8 <= 7 fails, and no
                    // window is shown.
                    currentNumberQuest = i + 1;
                    break;
                }
            }

            if (currentNumberQuest != -1) {
                
                // if completed quest is last - do nothing

                if (currentNumberQuest + 1 <= globalManager.baseDaily.Count) {
                    globalManager.SetCurrentQuest(globalManager.baseDaily[currentNumberQuest].name);
                } else {
                    Debug.LogWarning("[DailyQuestSelection] all quest completed!");
                    return;
                }
            
                ShowGetDailyQuestWindow();
            } else {
                // The completed name does not match any entry, so no quest is set and no window is
                // shown.
                Debug.LogError("[DailyQuestSelection] wrong number quest");
            }
        }
    }

    public bool IsExistNextQuest() {
        bool isExistNextQuest = false;

        string lastCompletedQuest = globalManager.GetLastCompletedQuest();
        if (lastCompletedQuest != string.Empty) {
        
            // get number of last done quest
            for (int i = 0; i < globalManager.baseDaily.Count - 1; i ++) {
                if (globalManager.baseDaily[i].name == lastCompletedQuest) {
                    isExistNextQuest = true;
                    break;
                }
            }

            if (isExistNextQuest) {
                return true;
            }
        } else {
            return true;
        }

        return false;;
    }

    public void SetParametersGetDailyQuestWindow() {
        gameInterface.typeWindowDailyQuest = "get";

        string currentQuest      = globalManager.GetCurrentQuest();
        int rewardsValue = GetRewardsByQuest(currentQuest);

        // The text key is built from the quest name. For example, "hight_120" looks up
        // "str_window_daily_quest_hight_120".
        windowDailyTextBody.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_daily_quest_" + currentQuest);        
        windowDailyTextRewardValue.GetComponent<Text>().text = rewardsValue.ToString();

        Debug.Log("currentDoneQuest " + currentQuest);
        Debug.Log("rewardsValue " + rewardsValue);
    }

    public void SetParametersInfoDailyQuestWindow() {

        gameInterface.typeWindowDailyQuest = "info";
        
        string currentQuest      = globalManager.GetCurrentQuest();
        int rewardsValue = GetRewardsByQuest(currentQuest);

        windowDailyTextBody.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_daily_quest_" + currentQuest);        
        windowDailyTextRewardValue.GetComponent<Text>().text = rewardsValue.ToString();
    }

    public void SetParametersDoneDailyQuestWindow() {
        gameInterface.typeWindowDailyQuest = "done";
        
        string currentQuest      = globalManager.GetCurrentQuest();
        int rewardsValue = GetRewardsByQuest(currentQuest);
       
        // The done text uses one fixed key, unlike the get and info texts, which depend on the
        // quest.
        windowDailyTextBody.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_daily_quest_done");        
        windowDailyTextRewardValue.GetComponent<Text>().text = rewardsValue.ToString();
    }

    // get quest state buttons

    public void GetDailyQuestButtonOk() {
		Debug.Log("[GetDailyQuestButtonOk]");

        globalManager.Lock(true);

        gameInterface.interfaceWindowsDark.GetComponent<Animator> ().SetTrigger("hide");
        this.GetComponent<Animator>().SetTrigger("hide");
    }

    public void InfoDailyQuestButtonOk() {
		Debug.Log("[InfoDailyQuestButtonOk]");

        globalManager.Lock(true);

        gameInterface.interfaceWindowsDark.GetComponent<Animator> ().SetTrigger("hide");
        this.GetComponent<Animator>().SetTrigger("hide");
    }

    public void DoneDailyQuestButtonOk() {
		Debug.Log("[DoneDailyQuestButtonOk]");

        globalManager.Lock(true);

        gameInterface.interfaceWindowsDark.GetComponent<Animator> ().SetTrigger("hide");
        this.GetComponent<Animator>().SetTrigger("hide");

        // Uses the last completed quest because ShowDoneDailyQuestWindow has already moved the
        // current quest there and cleared the current one.
        string lastCompleteQuest = globalManager.GetLastCompletedQuest();
        gameController.AddCoinsAfterDailyQuest(GetRewardsByQuest(lastCompleteQuest));
    }

    /// <summary>
    /// Linear search by name. If no entry matches, the result is 0. Convert.ToInt16 limits the
    /// reward to the Int16 range.
    /// </summary>
    int GetRewardsByQuest(string nameQuest) {
        int retVal = 0;
        for (int i = 0; i < globalManager.baseDaily.Count; i ++) {
            if (globalManager.baseDaily[i].name == nameQuest) {
                retVal = System.Convert.ToInt16(globalManager.baseDaily[i].rewards);
                break;
            }
        }
        return retVal;
    }
    
    /// <summary>
    /// Height quests check gameController.currentHeight and crystal quests check the saved coin
    /// total. Each threshold is inclusive, so a height of 120 completes "hight_120". Any other
    /// quest name, including empty, returns false.
    /// </summary>
    public bool CheckDailyQuestCompleted() {

        // get data for user
        int currentCrystal = globalManager.GetCoinsCount();
        int currentHeight = gameController.currentHeight;

        bool isComplete = false;

		if (globalManager.GetCurrentQuest() == "hight_120") {
			if (currentHeight >= 120) {
				isComplete = true;
			}	
		} else if (globalManager.GetCurrentQuest() == "hight_240") {
			if (currentHeight >= 240) {
				isComplete = true;
			}	
		} else if (globalManager.GetCurrentQuest() == "hight_320") {
			if (currentHeight >= 320) {
				isComplete = true;
			}	
		} else if (globalManager.GetCurrentQuest() == "hight_500") {
			if (currentHeight >= 500) {
				isComplete = true;
			}	
		}
		else if (globalManager.GetCurrentQuest() == "get_crystal_150") {
			if (currentCrystal >= 150) {
				isComplete = true;
			}	
		} else if (globalManager.GetCurrentQuest() == "get_crystal_200") {
			if (currentCrystal >= 200) {
				isComplete = true;
			}	
		} else if (globalManager.GetCurrentQuest() == "get_crystal_250") {
			if (currentCrystal >= 250) {
				isComplete = true;
			}	
		} 

        return isComplete;
    }
    
    public void ShowGetDailyQuestWindow() {

        // Of the three Show methods, only this one fills in the texts itself. The info and done
        // windows show whatever their SetParameters method last wrote.
        SetParametersGetDailyQuestWindow();

		globalManager.Lock(true);

        gameInterface.interfaceWindowsDark.SetActive(true);
        gameInterface.interfaceWindowsDark.GetComponent<Animator> ().SetTrigger("show");
		this.gameObject.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("show");

        gameInterface.EnableButtonDaily(false);
    }

    public void ShowInfoDailyQuestWindow() {

        globalManager.Lock(true);

        gameInterface.interfaceWindowsDark.SetActive(true);
        gameInterface.interfaceWindowsDark.GetComponent<Animator> ().SetTrigger("show");
        this.gameObject.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("show");

        gameInterface.EnableButtonDaily(false);
	}

    public void ShowDoneDailyQuestWindow() {

        globalManager.Lock(true);

        // timeLock setting
        long currentTime = globalManager.GetCurrentTimeLocal();
		// Records the local time at which this quest was finished.
		globalManager.SetDailyQuestTime(currentTime, true);

        // lastCompletedQuest setting
        string currentQuest = globalManager.GetCurrentQuest();
        globalManager.SetLastCompletedQuest(currentQuest);

        // lastQuest setting
        globalManager.SetCurrentQuest(string.Empty);

        if (IsExistNextQuest()) {
            // 86400 is the number of seconds in one day. It is passed together with a fire time 23
            // hours 59 minutes from now.
            int sec1 = 86400;

            DateTime tmpTime0 = DateTime.Now;            
            DateTime tmpTime1 = tmpTime0.AddHours(23);
            tmpTime1          = tmpTime1.AddMinutes(59);

            gameController.SendNotification("quest", tmpTime1, sec1);
        }
        
        gameInterface.interfaceWindowsDark.SetActive(true);
        gameInterface.interfaceWindowsDark.GetComponent<Animator> ().SetTrigger("show");
        this.gameObject.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("show");

        gameInterface.EnableButtonDaily(false);
	}
}
