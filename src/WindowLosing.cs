/*
 * Drives the losing screen's small leaderboard. ProcessTopList sorts the shared
 * globalManager.dataSocial by best height and finds the player's 1-based rank. It then picks one
 * of three layouts for four slots: the first three always show places 1–3, and the fourth shows
 * the player only when they are placed fourth or lower. After filling the slots it hands over to
 * gameController.ProcessRangeList. Start hides the window, so it must be shown before use. The
 * settings group has its own show and hide triggers.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowLosing : MonoBehaviour
{
	private GameController gameController;
	private GlobalManager globalManager;
	
	public GameObject bonusAds;
	public GameObject bonusChest;
	public GameObject bonusBoxskin;
	public GameObject bonusWaiting;
	
	public GameObject windowLosingTitleText;
	public GameObject windowLosingRewards;
	public GameObject windowLosingAllCoins;
	public GameObject bonusWaitingText;
	public GameObject bonusWaitingTime;

	/// <summary>
	/// Four slots: indices 0–2 hold places 1–3, and index 3 is the player's own slot when they are
	/// ranked below third.
	/// </summary>
	public GameObject[] windowLosingListPlayerArray;

    public GameObject windowLosingSocial;

    public GameObject windowLosingBestBack;

    //Кнопки шаринга
    public GameObject windowLosingShare;
    public GameObject windowLosingShareIconVK;
    public GameObject windowLosingShareIconFB;

	public GameObject windowLosingListPlayer;

    public GameObject windowLosingSettingsGroup;
    public GameObject windowLosingButtonSettings;
    public GameObject windowLosingButtonReplay;
    public GameObject windowLosingButtonSettingsMusicOn;
    public GameObject windowLosingButtonSettingsMusicOff;
    public GameObject windowLosingButtonSettingsSoundOn;
    public GameObject windowLosingButtonSettingsSoundOff;
    public GameObject windowLosingButtonSettingsRecordOn;
    public GameObject windowLosingButtonSettingsRecordOff;

    public Sprite[] botPicture;

    /// <summary>
    /// X positions for three slots 30 apart, used when the player is in the top three.
    /// </summary>
    private float[] posIcon_1 = new float[] {-30F, 0F, 30F};
    /// <summary>
    /// Four evenly spaced positions, 30 apart, used when the player is exactly fourth.
    /// </summary>
    private float[] posIcon_2 = new float[] { -45F, -15F, 15F, 45F };
    /// <summary>
    /// Four positions with gaps of 27, 27 and 43, used when the player is below fourth; the wider
    /// last gap is where "points" is shown.
    /// </summary>
    private float[] posIcon_3 = new float[] { -47F, -20F, 7F, 50F };

	// Use this for initialization
	void Start () 
	{
		gameController = GameObject.Find("game_controller").GetComponent<GameController>();
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();

        // The window starts hidden, while its GameObject.Find lookups have already run.
        gameObject.SetActive(false);
	}

    public void ProcessTopList()
    {
        int myPosition = 0;
        int length = globalManager.dataSocial.Length;
        // Sorts the same shared array that WindowLeagues sorts, into descending bestHeight.
        quicksort(globalManager.dataSocial, 0, length - 1);
        for (int i = 0; i < length; i++)
        {
            // If the profile id appears more than once, the last match sets the rank.
            if (globalManager.dataSocial[i].userId == globalManager.GetProfileId())
            {
                myPosition = i + 1;
            }
        }
        // Until the server's table holds the player (just signed in), the list is left as it is.
        if (myPosition == 0)
        {
            return;
        }

        // Here myPosition is at least 1, so exactly one branch below runs. Each sets slot 3's
        // active state, which the activeSelf check further down relies on.
        if(myPosition >= 1 && myPosition <= 3) {
            windowLosingListPlayerArray[3].SetActive(false);
            for(int i = 0; i < 3; i++) {
                // Only the x coordinate changes; each slot keeps its current y.
                windowLosingListPlayerArray[i].transform.localPosition = new Vector2(posIcon_1[i], windowLosingListPlayerArray[i].transform.localPosition.y);
            }
        } else if(myPosition == 4) {

            for (int i = 0; i < 4; i++)
            {
                windowLosingListPlayerArray[i].transform.localPosition = new Vector2(posIcon_2[i], windowLosingListPlayerArray[i].transform.localPosition.y);
            }

            windowLosingListPlayerArray[3].SetActive(true);
            // The fourth place directly follows third, so "points" is hidden. It is shown only
            // when places are skipped.
            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().points.SetActive(false);
        } else if (myPosition > 4) {

            for (int i = 0; i < 4; i++)
            {
                windowLosingListPlayerArray[i].transform.localPosition = new Vector2(posIcon_3[i], windowLosingListPlayerArray[i].transform.localPosition.y);
            }

            windowLosingListPlayerArray[3].SetActive(true);
            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().points.SetActive(true);
        }

        // Reads dataSocial[0..2] unconditionally, so the table needs at least three entries once
        // the player is ranked.
        for (int i = 0; i < 3; i++) {

            windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().namePlayer.GetComponent<Text>().text = globalManager.dataSocial[i].name;
            windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().position.GetComponent<Text>().text = (i + 1).ToString();
            windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().height.GetComponent<Text>().text = globalManager.dataSocial[i].bestHeight.ToString() + "m";

            // Every top slot is reset to the plain frame first, so a highlight from an earlier
            // call does not linger.
            windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().iconFrameMe.enabled = false;
            windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().iconFrame.enabled = true;
            
            Texture2D userPic = globalManager.dataSocial[i].texPic;
            if (userPic != null)
            {
                Rect rect = new Rect(0, 0, userPic.width, userPic.height);
                Vector2 pivot = new Vector2(0.5f, 0.5f);
                Sprite sprite = Sprite.Create(userPic, rect, pivot);
                windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().iconImage.sprite = sprite;
            } else {
                // Bots without a photo use botPicture[botNumPicture]. The index is range- and
                // null-checked, so a bad index leaves the current sprite.
                if (globalManager.dataSocial[i].isBot && globalManager.dataSocial[i].botNumPicture >= 0) {
                    
                    int pictNum = globalManager.dataSocial[i].botNumPicture;
                    if(botPicture != null && botPicture.Length > pictNum && botPicture[pictNum] != null) {
                        windowLosingListPlayerArray[i].GetComponent<WindowLosingPlayer>().iconImage.sprite = botPicture[pictNum];
                    }
                }
            }
        }

        if (windowLosingListPlayerArray[3].activeSelf)
        {
            // Slot 3 shows the player's own entry at index myPosition - 1. For example, rank 7
            // shows dataSocial[6] with the label "7".
            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().namePlayer.GetComponent<Text>().text = globalManager.dataSocial[myPosition - 1].name;
            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().position.GetComponent<Text>().text = myPosition.ToString();
            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().height.GetComponent<Text>().text = globalManager.dataSocial[myPosition - 1].bestHeight.ToString() + "m";

            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().iconFrameMe.enabled = true;
            windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().iconFrame.enabled = false;

            Texture2D userPic = globalManager.dataSocial[myPosition - 1].texPic;
            if (userPic != null)
            {
                Rect rect = new Rect(0, 0, userPic.width, userPic.height);
                Vector2 pivot = new Vector2(0.5f, 0.5f);
                Sprite sprite = Sprite.Create(userPic, rect, pivot);
                windowLosingListPlayerArray[3].GetComponent<WindowLosingPlayer>().iconImage.sprite = sprite;
            } else {
                // Only a photo is applied here; without one a warning is logged and the slot keeps
                // its previous sprite.
                Debug.LogWarning("[UPDATE ROW] not loaded texture2d from ID_DEVICE -> " + globalManager.dataSocial [myPosition - 1].userId);
            }
        } else {
            // The player is in the top three, so their own slot gets the "me" frame instead.
            windowLosingListPlayerArray[myPosition - 1].GetComponent<WindowLosingPlayer>().iconFrameMe.enabled = true;
            windowLosingListPlayerArray[myPosition - 1].GetComponent<WindowLosingPlayer>().iconFrame.enabled = false;
        }

        // gameController.ProcessRangeList runs last, only after a ranked player's slots are
        // filled; the early return skips it.
        gameController.ProcessRangeList();
    }

    private int partition(PlayerEntry[] array, int start, int end)
    {
        int marker = start;
        for (int i = start; i <= end; i++)
        {
            if (array[i].bestHeight >= array[end].bestHeight)
            {
                PlayerEntry temp = array[marker];
                array[marker] = array[i];
                array[i] = temp;
                marker += 1;
            }
        }
        return marker - 1;
    }

    private void quicksort(PlayerEntry[] array, int start, int end)
    {
        if (start >= end)
        {
            return;
        }
        int pivot = partition(array, start, end);
        quicksort(array, start, pivot - 1);
        quicksort(array, pivot + 1, end);
    }

    public void WindowLosingSettingsGroupShow()
    {
        windowLosingSettingsGroup.SetActive(true);
        windowLosingSettingsGroup.GetComponent<Animator>().SetTrigger("show");
    }

    public void WindowLosingSettingsGroupHide()
    {
        // Only the "hide" trigger fires; this method does not deactivate the group.
        windowLosingSettingsGroup.GetComponent<Animator>().SetTrigger("hide");
    }
}
