/*
 * Drives the leagues screen. Start caches controllers found by object name, fills the crystal
 * rewards for places one to three, appends the hours left in the day to the title, then defers
 * CheckShowWindow with a short Invoke. CheckShowWindow branches on social login. Signed-in players
 * get ProcessTopList and then either the buffered server-reward window or the league tutorial;
 * anyone else gets the auth window over the dark overlay. ProcessTopList sorts the shared
 * globalManager.dataSocial in place by best height, highest first, then rebuilds the rows in rank
 * order and lays out the league icons. The reward windows and the crystal claim call
 * globalManager.Lock(true, "default") before triggering their animators.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;

public class WindowLeagues : MonoBehaviour
{
	private GameController gameController;
	private GlobalManager globalManager;
	private SettingsSerialization settings;
	private FBHandler fbHandler;
	private VKHandler vkHandler;
    private GameObject socialController;
    private AudioController audioController;

	public GameObject windowLeaguesScroll;
	public GameObject windowLeaguesContentPanel;
	public GameObject windowLeaguesPlayerPrefabe;
	public GameObject windowLeaguesTitleLeftTime;
	public GameObject windowWaitingAnim;
    public GameObject tempBuffer;

	public GameObject windowAuth;
	public GameObject windowDark;
	public GameObject windowWaiting;
	public GameObject windowTimeout;
    public GameObject windowInfo;

    public GameObject windowNetworkError;

    public GameObject[] windowLeaguesArray;

	public GameObject windowLeaguesCurrentLeagueIcon;
	public GameObject windowLeaguesCurrentLeagueName;

	public GameObject windowLeaguesRewardsPlaceCrystalValue_1;
	public GameObject windowLeaguesRewardsPlaceCrystalValue_2;
	public GameObject windowLeaguesRewardsPlaceCrystalValue_3;
    public GameObject windowRewardsCrystal;

    public bool isStartWindowRewardsCrystalGet = false;

	/// <summary>
	/// Profile id read at the start of each ProcessTopList; rows whose userId equals it get the
	/// "me" frame.
	/// </summary>
	private string myId = string.Empty;
    /// <summary>
    /// Localized hour suffix read in Start, which must be set before SetCurrentTime builds the
    /// title.
    /// </summary>
    private string stringHour = string.Empty;

    public Sprite[] botPicture;

	/// <summary>
	/// X positions for the league icons that come after the current league, filled from the left.
	/// Five entries, so at most five icons can follow it.
	/// </summary>
	private float[] iconPosition = new float[] { -38F, -18.7F, 0.7F, 20.1F, 39.5F };
	/// <summary>
	/// Crystal rewards for places 1–3, filled in Start and indexed as place minus one by
	/// ShowWindowInfoRewardsPlace.
	/// </summary>
	private int[] rewardsValue = new int[3];
	
	private void Start ()
	{
        socialController = GameObject.Find("social_controller");
		gameController = GameObject.Find("game_controller").GetComponent<GameController> ();
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager> ();
        audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
	        
		settings = globalManager.GetComponent<SettingsSerialization> ();
        
        fbHandler = socialController.GetComponent<FBHandler>();
        vkHandler = socialController.GetComponent<VKHandler>();
        
		// Records "leagues" as the last window scene in globalManager.
		globalManager.SetLastWindowScene ("leagues");

		windowDark.SetActive (false);

		// Rewards are fetched once here, so later changes reach the labels and the info window
		// only after the scene restarts.
		rewardsValue [0] = gameController.GetRewardsLeague (1);
		rewardsValue [1] = gameController.GetRewardsLeague (2);
		rewardsValue [2] = gameController.GetRewardsLeague (3);

		windowLeaguesRewardsPlaceCrystalValue_1.GetComponent<Text> ().text = rewardsValue [0].ToString ();
		windowLeaguesRewardsPlaceCrystalValue_2.GetComponent<Text> ().text = rewardsValue [1].ToString ();
		windowLeaguesRewardsPlaceCrystalValue_3.GetComponent<Text> ().text = rewardsValue [2].ToString ();

        stringHour = gameController.GetComponent<GameXmlParser>().GetRowText("str_hour");

        SetCurrentTime();

		// CheckShowWindow runs on a later frame, after Start and the Start of other objects in the
		// scene have finished, not inside this call.
		Invoke ("CheckShowWindow", 0.01F);
	}
	
    private void SetCurrentTime()
    {
        // Uses the device's local clock. For example, at 15:40 hour is 15, so 9 is shown; at 00:10
        // it shows 24.
        DateTime dateTime = DateTime.Now;
        int hour = dateTime.Hour;
        int hoursLeft = 24 - hour;

        // Appends to the label's current text rather than replacing it, so each call adds another
        // " N hour" suffix.
        windowLeaguesTitleLeftTime.GetComponent<Text>().text += " " + hoursLeft.ToString() + " " + stringHour;
    }

	private void CheckShowWindow()
	{
		// Either social network's login is enough to load the table.
		if(fbHandler.IsLogin() || vkHandler.IsLogin()) {
			ProcessTopList();

            // A zero from GetIsBufferServerReward means no server reward is waiting. Only in that
            // case is the tutorial checked; otherwise the reward window takes its place.
            if (globalManager.GetIsBufferServerReward() == 0)
            {
					// The tutorial runs only while field 5 is zero. Field 4 is set to 1 before the
					// "leagues_rewards" check is requested.
					if(globalManager.GetTutorialField(5) == 0){
						globalManager.SetTutorialField(4, 1);
			        	gameController.GetComponent<Tutorial> ().CheckTutorialShow ("leagues_rewards");
					}
            }
            else
            {
                ShowWindowInfoGetServerRewards();
            }
		} else {
			// Without a login the table is never built; the auth and dark windows are shown over a
			// locked screen instead.
			globalManager.Lock(true, "default");
			windowAuth.SetActive(true);
			windowAuth.GetComponent<Animator>().SetTrigger("show");
			windowDark.SetActive(true);
			windowDark.GetComponent<Animator>().SetTrigger("show");
		}
	}
	
	public void HideWindowAuth()
	{
        // The lock stays on and windowWaitingAnim is switched on. ProcessTopList is what turns
        // that animation off again.
        globalManager.Lock(true, "default");
		windowAuth.GetComponent<Animator>().SetTrigger("hide");
		windowWaiting.GetComponent<Animator>().SetTrigger("hide");
		windowDark.GetComponent<Animator>().SetTrigger("hide");
        windowWaitingAnim.SetActive(true);
    }
	
	public void ProcessTopList () 
	{
		myId = globalManager.GetProfileId ();
        //clear
		List<GameObject> rowsForRemove = new List<GameObject>();
		foreach (Transform child in windowLeaguesContentPanel.transform)
		{
			// The row named "window_leagues_row_top_empty" is the one child left in the panel.
			if(child.gameObject.name != "window_leagues_row_top_empty") {
				rowsForRemove.Add(child.gameObject);
			}
		}
		foreach (GameObject child in rowsForRemove)
		{
			// Old rows are moved under tempBuffer, not destroyed, so the lookup below can reuse
			// them by name.
			child.transform.SetParent (tempBuffer.transform, false);
		}
		
		int length = globalManager.dataSocial.Length;
		// The sort runs in place on the array shared through globalManager. Every later index i is
		// therefore the 0-based rank, and i + 1 is the place shown. An empty array gives end -1
		// and nothing happens.
		quicksort (globalManager.dataSocial, 0, length - 1);
		
		for (int i = 0; i < length; i++) 
		{
			//find row
			GameObject playerRow = GameObject.Find ("window_leagues_player_" + globalManager.dataSocial [i].userId);
			
			if (playerRow == null) {
				//create prefab
				GameObject newPlayerRow = GameObject.Instantiate (windowLeaguesPlayerPrefabe) as GameObject;
				newPlayerRow.name = "window_leagues_player_" + globalManager.dataSocial [i].userId;
				
				//set new players data
				newPlayerRow.GetComponent<WindowLeaguesPlayer> ().nameLabel.text = globalManager.dataSocial [i].name;
				newPlayerRow.GetComponent<WindowLeaguesPlayer> ().bestHeightValue.text = globalManager.dataSocial [i].bestHeight.ToString () + " m";
				newPlayerRow.GetComponent<WindowLeaguesPlayer> ().number.text = (i + 1).ToString ();
				
				// SetParent makes the row the panel's last child. Since every old row was moved
				// out above, panel order follows sorted order.
				newPlayerRow.transform.SetParent (windowLeaguesContentPanel.transform, false);

				Texture2D userPic = globalManager.dataSocial [i].texPic;
				if (userPic != null) {
					Rect rect = new Rect (0, 0, userPic.width, userPic.height);
					Vector2 pivot = new Vector2 (0.5f, 0.5f);
					Sprite sprite = Sprite.Create (userPic, rect, pivot);
					newPlayerRow.GetComponent<WindowLeaguesPlayer> ().icon.sprite = sprite;
				} else {
                    // Without a photo, bots fall back to botPicture[botNumPicture]. The index is
                    // range- and null-checked, so a missing picture just leaves the prefab's
                    // sprite.
                    if (globalManager.dataSocial[i].isBot && globalManager.dataSocial[i].botNumPicture >= 0) {
						
                        int pictNum = globalManager.dataSocial[i].botNumPicture;

						if(botPicture != null && botPicture.Length > pictNum && botPicture[pictNum] != null) {
							newPlayerRow.GetComponent<WindowLeaguesPlayer> ().icon.sprite = botPicture[pictNum];
						}
					}
				}

				if (myId == globalManager.dataSocial[i].userId) {
					newPlayerRow.GetComponent<WindowLeaguesPlayer> ().iconFrame.enabled = false;
					newPlayerRow.GetComponent<WindowLeaguesPlayer> ().iconFrameMe.enabled = true;
				}

                // Places 1–3 get the top background, cream text and a dark red outline. Every
                // other place gets the other background and blue text with a black outline. This
                // is the same styling UpdateParametersRow applies to reused rows.
                if (i >= 0 && i < 3)
                {
					Transform[] allChildren = newPlayerRow.GetComponentsInChildren<Transform>();
					foreach (Transform child in allChildren) {
						if(child.name == "window_leagues_player_back_top") { 
							child.GetComponent<Image>().enabled = true;
						} else if(child.name == "window_leagues_player_back_other") { 
							child.GetComponent<Image>().enabled = false;
						} 
					}

                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().number.color = new Color32(255, 255, 208, 255);
                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().nameLabel.color = new Color32(255, 255, 208, 255);
					newPlayerRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.color = new Color32(255, 255, 208, 255);

                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().number.GetComponent<Outline>().effectColor = new Color32(129, 9, 3, 255);
                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().nameLabel.GetComponent<Outline>().effectColor = new Color32(129, 9, 3, 255);
					newPlayerRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.GetComponent<Outline>().effectColor = new Color32(129, 9, 3, 255);
                }
                else
                {
					Transform[] allChildren = newPlayerRow.GetComponentsInChildren<Transform>();
					foreach (Transform child in allChildren) {
						if(child.name == "window_leagues_player_back_top") { 
							child.GetComponent<Image>().enabled = false;
						} else if(child.name == "window_leagues_player_back_other") { 
							child.GetComponent<Image>().enabled = true;
						} 
					}

                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().number.color = new Color32(164, 209, 255, 255);
                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().nameLabel.color = new Color32(164, 209, 255, 255);
					newPlayerRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.color = new Color32(173, 238, 254, 255);

                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().number.GetComponent<Outline>().effectColor = new Color32(0, 0, 0, 255);
                    newPlayerRow.GetComponent<WindowLeaguesPlayer>().nameLabel.GetComponent<Outline>().effectColor = new Color32(0, 0, 0, 255);
					newPlayerRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.GetComponent<Outline>().effectColor = new Color32(0, 0, 0, 255);
                }
			} else {
				//set settings
				playerRow.GetComponent<WindowLeaguesPlayer> ().number.text = (i + 1).ToString ();
				playerRow.GetComponent<WindowLeaguesPlayer> ().nameLabel.text = globalManager.dataSocial [i].name;
				playerRow.GetComponent<WindowLeaguesPlayer> ().bestHeightValue.text = globalManager.dataSocial [i].bestHeight.ToString () + " m";

				// Reused rows only take a new sprite when a photo exists; otherwise their previous
				// sprite stays.
				Texture2D userPic = globalManager.dataSocial [i].texPic;
				if (userPic != null) {
					Rect rect = new Rect (0, 0, userPic.width, userPic.height);
					Vector2 pivot = new Vector2 (0.5f, 0.5f);
					Sprite sprite = Sprite.Create (userPic, rect, pivot);
					playerRow.GetComponent<WindowLeaguesPlayer> ().icon.sprite = sprite;
				}
				
				// Moving the reused row back into the panel puts it last, in its new rank order,
				// like a newly created row.
				playerRow.transform.SetParent (windowLeaguesContentPanel.transform, false);

				if (myId == globalManager.dataSocial[i].userId) {
					playerRow.GetComponent<WindowLeaguesPlayer> ().iconFrame.enabled = false;
					playerRow.GetComponent<WindowLeaguesPlayer> ().iconFrameMe.enabled = true;
				}

                UpdateParametersRow(playerRow, i);
			}
		}
		
		// League icons are matched by substring of their object names, so the first name
		// containing the current short name is taken as the current league.
		string shortNameLeagueCurr = globalManager.GetLeague ();
		int iPlace = 0;
		bool isStart = false;
		for (int i = 0; i < windowLeaguesArray.Length; i++) {
			if(!isStart) {
				if(windowLeaguesArray[i].name.Contains(shortNameLeagueCurr)) {
					isStart = true;
					
					// The matched icon and every icon before it are hidden. For example, with
					// seven icons and a match at index 2, icons 0–2 are hidden and icons 3–6 move
					// to x = -38, -18.7, 0.7 and 20.1. With no match nothing is hidden or moved.
					for(int h = 0; h <= i; h++) {
						windowLeaguesArray[h].SetActive(false);
					}
				}
			} else {
				windowLeaguesArray[i].GetComponent<RectTransform>().anchoredPosition = new Vector2 (iconPosition[iPlace], 0F);
				iPlace++;
			}
		}
        
		// The icon sprite and the localized name are both looked up from the same league short
		// name.
		string pathLeagueIcon = "main_resources/icon_leagues/icon_league_" + shortNameLeagueCurr;

		windowLeaguesCurrentLeagueIcon.GetComponent<Image> ().sprite = Resources.Load<Sprite> (pathLeagueIcon);

		windowLeaguesCurrentLeagueName.GetComponent<Text> ().text = gameController.GetComponent<GameXmlParser> ().GetRowText ("str_window_league_" + shortNameLeagueCurr);
		
		windowLeaguesScroll.SetActive (true);
		windowWaitingAnim.SetActive(false);

		// Schedules UpdateData ten seconds after each table build.
		Invoke ("UpdateData", 10F);
	}
	
	private void UpdateData()
	{
		if (settings.GetTypeSession () != "guest") {
	    }
	}

	//players
	private void UpdateParametersRow (GameObject objectRow, int indexRow)
	{
		// Restyles a reused row for its new place, because a row can move into or out of the top
		// three between passes.
		if (indexRow >= 0 && indexRow < 3) {
			Transform[] allChildren = objectRow.GetComponentsInChildren<Transform>();
			foreach (Transform child in allChildren) {
				if(child.name == "window_leagues_player_back_top") { 
					child.GetComponent<Image>().enabled = true;
				} else if(child.name == "window_leagues_player_back_other") { 
					child.GetComponent<Image>().enabled = false;
				} 
			}
			objectRow.GetComponent<WindowLeaguesPlayer>().number.color = new Color32(255, 255, 208, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().nameLabel.color = new Color32(255, 255, 208, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.color = new Color32(255, 255, 208, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().number.GetComponent<Outline>().effectColor = new Color32(129, 9, 3, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().nameLabel.GetComponent<Outline>().effectColor = new Color32(129, 9, 3, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.GetComponent<Outline>().effectColor = new Color32(129, 9, 3, 255);
		} else {
			Transform[] allChildren = objectRow.GetComponentsInChildren<Transform>();
			foreach (Transform child in allChildren) {
				if(child.name == "window_leagues_player_back_top") { 
					child.GetComponent<Image>().enabled = false;
				} else if(child.name == "window_leagues_player_back_other") { 
					child.GetComponent<Image>().enabled = true;
				} 
			}
			objectRow.GetComponent<WindowLeaguesPlayer>().number.color = new Color32(164, 209, 255, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().nameLabel.color = new Color32(164, 209, 255, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.color = new Color32(173, 238, 254, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().number.GetComponent<Outline>().effectColor = new Color32(0, 0, 0, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().nameLabel.GetComponent<Outline>().effectColor = new Color32(0, 0, 0, 255);
			objectRow.GetComponent<WindowLeaguesPlayer>().bestHeightValue.GetComponent<Outline>().effectColor = new Color32(0, 0, 0, 255);
		}
	}

    public void ShowWindowInfoRewardsPlace(string numRewards)
    {
        globalManager.Lock(true, "default");

        windowDark.SetActive(true);
        windowDark.GetComponent<Animator>().SetTrigger("show");
        
        string title = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_league_reward") ;
        // numRewards is a 1-based place as text. For example, "2" reads rewardsValue[1], the value
        // of GetRewardsLeague(2). Text that is not numeric, or a place outside 1–3, throws.
        int reward = rewardsValue[Convert.ToInt16(numRewards) - 1];
        
        windowInfo.GetComponent<WindowInfo>().SetOptions(title, string.Empty, string.Empty, string.Empty, "leagues_rewards", "leagues_rewards", reward);
        windowInfo.SetActive(true);
        windowInfo.GetComponent<Animator>().SetTrigger("show");
    }

    public void ShowWindowInfoGetServerRewards()
    {
        globalManager.Lock(true, "default");

        windowDark.SetActive(true);
        windowDark.GetComponent<Animator>().SetTrigger("show");
        
        string strT = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_league_server_reward_title");
        string strB = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_league_server_reward_body");

        string strLeague = gameController.GetComponent<GameXmlParser>().GetRowText("str_league_" + globalManager.GetBufferServerLeague());
        
        // The body template gets the localized league name in place of "<param1>" and the buffered
        // place in place of "<param2>".
        strB = strB.Replace("<param1>", strLeague).Replace("<param2>", globalManager.GetBufferServerTopPlace().ToString());

        string place = globalManager.GetBufferServerTopPlace().ToString();
        // The rewarded league's figure for the buffered place, the one that is paid.
        int reward = gameController.GetRewardsLeague(Convert.ToInt16(place), globalManager.GetBufferServerLeague());
        
        windowInfo.GetComponent<WindowInfo>().SetOptions(strT, strB, string.Empty, string.Empty, "server_rewards", "server_rewards", reward);
        windowInfo.SetActive(true);
        windowInfo.GetComponent<Animator>().SetTrigger("show");
    }

    //quicksort
	private int partition(PlayerEntry[] array, int start, int end)
	{
		int marker = start;
		for (int i = start; i <= end; i++) {
			if(array[i].bestHeight >= array[end].bestHeight){
				PlayerEntry temp = array[marker];
				array[marker] = array[i];
				array[i] = temp;
				marker += 1;
			}
		}
		return marker - 1;
	}
	
	/// <summary>
	/// Recursive quicksort giving descending bestHeight. Ranges of one entry or fewer, including
	/// the empty range 0..-1, return at once.
	/// </summary>
	private void quicksort(PlayerEntry[] array, int start, int end)
	{
		if(start >= end) {
			return;
		}
		int pivot = partition (array, start, end);
		quicksort (array, start, pivot - 1);
		quicksort (array, pivot + 1, end);
	}

    public void WindowRewardsCrystalGet()
    {
        // The public flag makes repeat presses return early. Nothing in this class sets it back to
        // false.
        if (isStartWindowRewardsCrystalGet) {
            return;
        }

        isStartWindowRewardsCrystalGet = true;

        globalManager.Lock(true, "default");

        audioController.PlayAudio("getRewardsCrystal", "sfx", false);

        // Sound, animator trigger and StartAnim all start in the same call, after the lock has
        // been taken.
        windowRewardsCrystal.GetComponent<Animator>().SetTrigger("get");
        windowRewardsCrystal.GetComponent<WindowRewardsCrystal>().StartAnim();
    }
}
