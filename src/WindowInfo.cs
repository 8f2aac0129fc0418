/*
 * A reusable popup for information. SetOptions fills the title and body, shows a reward icon and
 * value for "server_rewards" or "leagues_rewards", and stores three handler names. Each button is
 * shown only when its handler name is not empty. HandlerButtonOkCenter acts on the stored centre
 * handler: "league_up" loads the loading scene, the two reward types hide this window and the dark
 * overlay of the leagues window, and "postmessage_status" only hides this window. The OK and
 * Cancel handlers do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WindowInfo : MonoBehaviour {

    public GameObject windowInfoTextTitle;
    public GameObject windowInfoTextBody;
    public GameObject windowLosingButtonOk;
    public GameObject windowLosingButtonCancel;
    public GameObject windowLosingButtonOkCenter;

    public GameObject windowInfoCrystalReward;
    public GameObject windowInfoCrystalRewardText;

    public GameObject windowInfoServerReward;
    public GameObject windowInfoServerRewardText;

    private GlobalManager globalManager;

    private string handlerFuncButtonOk;
    private string handlerFuncButtonCancel;
    private string handlerFuncButtonOkCenter;

    /// <summary>
    /// Type passed to the last SetOptions call, read back through GetTypeWindow.
    /// </summary>
    private string typeWindow = string.Empty;

	void Start() {
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
		this.gameObject.SetActive(false);
	}

    public void SetOptions(string title, string body, 
                           string handlerFuncButtonOkLocal, string handlerFuncButtonCancelLocal, 
                           string handlerFuncButtonOkCenterLocal,
                           string typeWindow = "", int value = -1) {
        this.typeWindow = typeWindow;

        // The crystal reward objects are null-checked and may be left unassigned. The server
        // reward objects are used directly and must be set.
        if (windowInfoCrystalReward != null) {
            windowInfoCrystalReward.SetActive(false);
        }

        if (windowInfoCrystalRewardText != null) {
            windowInfoCrystalRewardText.SetActive(false);
        }

        windowInfoServerReward.SetActive(false);
        windowInfoServerRewardText.SetActive(false);
        
        // Both reward groups are hidden first, so at most one group, the one matching typeWindow,
        // is visible afterwards.
        if (typeWindow == "server_rewards") {
            
            windowInfoServerReward.SetActive(true);
            windowInfoServerRewardText.SetActive(true);

            // The default of -1 keeps the text the reward label already has.
            if (value != -1) {
                windowInfoServerRewardText.GetComponent<Text>().text = value.ToString();
            }

        } else if (typeWindow == "leagues_rewards" && windowInfoCrystalReward != null && windowInfoCrystalRewardText != null) {
            windowInfoCrystalReward.SetActive(true);
            windowInfoCrystalRewardText.SetActive(true);

            if (value != -1) {
                windowInfoCrystalRewardText.GetComponent<Text>().text = value.ToString();
            }
        }

        windowInfoTextTitle.GetComponent<Text>().text = title;
        windowInfoTextBody.GetComponent<Text>().text  = body;
        
        handlerFuncButtonOk        = handlerFuncButtonOkLocal;
        handlerFuncButtonCancel    = handlerFuncButtonCancelLocal;
        handlerFuncButtonOkCenter  = handlerFuncButtonOkCenterLocal;

        // Only string.Empty hides a button. A null handler name still leaves it visible.
        if (handlerFuncButtonOk == string.Empty) {
            windowLosingButtonOk.SetActive(false);
        } else {
            windowLosingButtonOk.SetActive(true);
        }

        if (handlerFuncButtonCancel == string.Empty) {
            windowLosingButtonCancel.SetActive(false);
        } else {
            windowLosingButtonCancel.SetActive(true);
        }

        if (handlerFuncButtonOkCenter == string.Empty) {
            windowLosingButtonOkCenter.SetActive(false);
        } else {
            windowLosingButtonOkCenter.SetActive(true);
        }
    }

    public void HandlerButtonOk() {}

    public void HandlerButtonCancel() {}

    public void HandlerButtonOkCenter() {

		Debug.Log("[WindowInfo][HandlerButtonOkCenter]");
        if (handlerFuncButtonOkCenter == "league_up") {
			globalManager.SetLoadLevel("level");
			SceneManager.LoadScene("loading");
        } else if (handlerFuncButtonOkCenter == "leagues_rewards") {
            globalManager.Lock(true);
			this.GetComponent<Animator>().SetTrigger("hide");
            // GameObject.Find returns only active objects. If the leagues window is inactive, the
            // overlay step is skipped.
            GameObject windowLeagues = GameObject.Find("window_leagues");

            if (windowLeagues != null) {
                // The overlay gets the "hide" trigger only while it is active.
                if (windowLeagues.GetComponent<WindowLeagues>().windowDark.activeSelf)
                     windowLeagues.GetComponent<WindowLeagues>().windowDark.GetComponent<Animator>().SetTrigger("hide");
            }
		} else if (handlerFuncButtonOkCenter == "server_rewards") {
			globalManager.Lock(true);
			this.GetComponent<Animator>().SetTrigger("hide");
            GameObject windowLeagues = GameObject.Find("window_leagues");

            if (windowLeagues != null) {
                if (windowLeagues.GetComponent<WindowLeagues>().windowDark.activeSelf)
                     windowLeagues.GetComponent<WindowLeagues>().windowDark.GetComponent<Animator>().SetTrigger("hide");
            }
		} else if (handlerFuncButtonOkCenter == "postmessage_status") {
			globalManager.Lock(true);
			this.GetComponent<Animator>().SetTrigger("hide");
		} else {
			// Any other handler name only logs, and the window stays open.
			Debug.Log("[HandlerButtonOkCenter] not found handler");
		}
        
    }

    /// <summary>
    /// Lets callers see which kind of popup was last set up.
    /// </summary>
    public string GetTypeWindow() {
        return typeWindow;
    }
}
