/*
 * Drives the in-game HUD and the window flow around a run of the ball game. Start finds scene
 * objects by name and builds the rival icons. It then seeds the shared window queue in
 * globalManager, and CheckQueueWindows shows the window at its front and pops it. Every frame
 * Update turns the ball height into the height label, scrolls the rank strip and grants height and
 * overtaking coin bonuses. The losing window's bonus offer is chosen from the chest timer, coin
 * balance, owned skins and a show counter, and button handlers restart, continue, or open ads,
 * replays and daily quests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameInterface : MonoBehaviour 
{		
	/// <summary>
	/// Text holder for the current height; UpdateHightText appends " m" to whatever it is given.
	/// </summary>
	public GameObject hightValue; 		
	public GameObject bestHightValue; 
	public GameObject interfaceWindowsDark;	
	public GameObject windowLosing;		
	public GameObject windowContinue;	
	public GameObject windowInfo;		
	public GameObject windowPostmessage;
	public GameObject windowDaily;		
	public GameObject windowPause;


	public GameObject windowBonus; 	
	public GameObject windowBonusRange; 	

	public GameObject windowWinning;
    	public GameObject windowRewardsCrystal;
	public GameObject windowTutorial;
	public GameObject windowWaiting;	
	public GameObject windowNetworkError;
	public GameObject windowExit;

	public GameObject topPanelGroup;		
	public GameObject interfaceButtons; 

	public GameObject topPanelRangeSpr;
	public GameObject coinsCount;
	public GameObject topPanelPlayerIcon;
	public GameObject topPanelRangeIcons;		
	public GameObject cheater;		
	public GameObject cheaterBtn;		
	public GameObject cheaterInfoBlock;		
	public GameObject cheaterNextCurleagueText;
        public Text fpsCounter;

	/// <summary>
	/// Chooses which daily window CheckQueueWindows opens: "done" shows the completed quest window,
	/// any other value shows the quest selection.
	/// </summary>
	[HideInInspector] public string typeWindowDailyQuest = "get";		
	[HideInInspector] public bool isClickHomeButton;				
	[HideInInspector] public bool isClickRestartButton;			
	/// <summary>
	/// Set by WindowRewardsCrystalGet so the reward animation starts only once; this class never
	/// clears it.
	/// </summary>
	[HideInInspector] public bool isStartWindowRewardsCrystalGet;		
	[HideInInspector] public bool isClickRec;						

	/// <summary>
	/// Best height cached for SaveResult, which reads it again from globalManager before comparing.
	/// </summary>
	private int maxScore;					
	private int valueScore;						
	/// <summary>
	/// Last height written to the label, so the text is rebuilt only when the rounded height
	/// changes.
	/// </summary>
	private int valueScoreBuffer;					

	private GameController gameController;				
	private float heightScreen; 					
	private float widthScreen; 					
	private GameObject ball;					
	private SettingsSerialization settings;		
	private GlobalManager globalManager;			
	private AudioController audioController; 		
	private Animator animatorWindowLosing; 			
	private Animator animatorWindowWinning; 			
	private Animator animatorInterfaceWindowsDark; 		
	private FBHandler fbHandler;				
	private VKHandler vkHandler;					

	private string getData;					
   	private int metr_bonus; 				
	/// <summary>
	/// One flag per height milestone (height / metr_bonus); a set flag means that milestone already
	/// paid out in this scene.
	/// </summary>
	private bool [] bonusCoin;				

	private string stringHour;
	private string stringMin;

	/// <summary>
	/// Targets that the rank strip and rival icons lerp toward in AnimRange; CheckUpdateHightText
	/// sets them from the ball height.
	/// </summary>
	private Vector3 targetRangeVector;
	private Vector3 targetIconsRangeVector;				
	/// <summary>
	/// Total offset removed from the strip each time it was snapped back to zero, so the strip
	/// target is -(ball height - diffRange).
	/// </summary>
	private float diffRange = 0;				

        /// <summary>
        /// Seconds between FPS samples.
        /// </summary>
        private float frequency = 0.5f;
				
	void Start ()  
	{		
		// A missing controller only logs here, but later lines in Start use gameController and the
		// found object without a check, so the scene must contain it.
		GameObject objectGameController = GameObject.Find("game_controller");						
		
		if (objectGameController != null) 
		{		
			gameController = objectGameController.GetComponent<GameController>();
		}
	   
		if (gameController == null)	
		{
			Debug.Log("Cannot find 'GameController' script");
		}
       
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
        	audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
		settings = globalManager.GetComponent<SettingsSerialization>();
		fbHandler = GameObject.Find("social_controller").GetComponent<FBHandler>();
		vkHandler = GameObject.Find("social_controller").GetComponent<VKHandler>();

		maxScore = globalManager.GetBestHeight();
		animatorWindowLosing = windowLosing.GetComponent<Animator>();
		animatorWindowWinning = windowWinning.GetComponent<Animator>();	
		animatorInterfaceWindowsDark = interfaceWindowsDark.GetComponent<Animator>();

        	// Milestone spacing in metres for height bonuses; zero turns the bonus off with a
        	// warning in UpdateCheckBonus.
        	metr_bonus = (gameController.GetComponent<Block>()).metr_bonus;			
        	int bonusCoinLength = objectGameController.GetComponent<Block>().GetLengthBonusCoin();
		// The array length bounds the milestones that can pay: a milestone index equal to or past
		// it is ignored.
		bonusCoin = new bool[bonusCoinLength];

		bonusCoin[0] = true;
       		for (int i = 1; i < bonusCoinLength; i++)
		{
			bonusCoin[i] = false;
		}

       		ball = gameController.ball;

		// valueScore is still 0 here, so the label starts at "0 m".
		UpdateHightText(valueScore.ToString());
		UpdateBestHightText(globalManager.GetBestHeight().ToString());
        	coinsCount.GetComponent<Text>().text = globalManager.GetCoinsCount().ToString();
	
		// Targets start at the current layout, so AnimRange does not move anything until the ball
		// height is known.
		targetRangeVector = topPanelRangeSpr.transform.localPosition;
		targetIconsRangeVector = topPanelRangeIcons.transform.localPosition;
		// Localised unit words used when IsSetFieldTimer formats the chest waiting time.
		stringHour = gameController.GetComponent<GameXmlParser>().GetRowText("str_hour");
		stringMin = gameController.GetComponent<GameXmlParser>().GetRowText("str_min");
		
		// The icons must exist and the references above must be set before StartInitGame queues
		// and opens the first window.
		CreateRangePlayers();
		StartInitGame();

                StartCoroutine(FPS());

                cheaterNextCurleagueText.GetComponent<Text>().text = globalManager.GetLeague();
        }
		
	void Update () 
	{
        	// Targets are updated before AnimRange moves toward them in the same frame.
        	CheckUpdateHightText();	
        	AnimRange();
		CheaterInfoUpdate();
  	}
    
        /// <summary>
        /// Samples the frame rate every frequency seconds using real time, so time scale changes do
        /// not skew it; for example, 30 frames in 0.5 s shows 60. The loop never ends on its own.
        /// </summary>
        IEnumerator FPS() 
        {
		while (true)
		{
		    int lastFrameCount = Time.frameCount;
		    float lastTime = Time.realtimeSinceStartup;

		    yield return new WaitForSeconds(frequency);

		    float timeSpan = Time.realtimeSinceStartup - lastTime;
		    int frameCount = Time.frameCount - lastFrameCount;

	                // Integer frameCount divided by float timeSpan gives a float rate before
	                // rounding.
	                int framesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

			fpsCounter.text = framesPerSec.ToString();
	    	}
        }


	void CheaterInfoUpdate() 
	{
        	cheaterInfoBlock.GetComponent<Text>().text = "block name " + "\n" + gameController.currentBlock;
    	}
		
	void CheckUpdateHightText() 
	{		
		// Height tracking pauses when the game is inactive or in the secret room, leaving the
		// label and strip targets at their last values.
		if (gameController.isGameActive && gameController.isGameInSecretroom == false) 
		{
		    	valueScore = Mathf.RoundToInt(gameController.GetBallHeight());
		
			// Negative heights show as 0 m and never trigger bonuses.
			if (valueScore < 0) 
			{
                    		valueScore = 0;
                	}

                	if (valueScore != valueScoreBuffer)
                	{
                    		valueScoreBuffer = valueScore;
                    		UpdateHightText(valueScore.ToString());
                	}

			float ballHeight = gameController.GetBallHeight();
		    	// Example: ball height 70 with diffRange 0 gives strip target y = -70; once
		    	// AnimRange snaps the strip at about -66 and adds 66 to diffRange, the target
		    	// becomes -(70 - 66) = -4.
		    	float stripHeight = ballHeight - diffRange;
		    	targetRangeVector = new Vector3(targetRangeVector.x, (-1f * (stripHeight)), targetRangeVector.z);

		    	targetIconsRangeVector = new Vector3(targetIconsRangeVector.x, (-1f * ballHeight), targetIconsRangeVector.z);

                	// Called every frame with the current height; the per-milestone flags and
                	// overtaking flags keep each bonus from paying twice.
                	UpdateCheckBonus(valueScore);
		}
	}
    
    	void AnimRange()
	{
        	if (gameController.isGameActive)
		{
			// Lerp with factor 3 × deltaTime covers that fraction of the remaining gap each frame,
			// so the motion eases toward the target.
			topPanelRangeSpr.transform.localPosition = Vector3.Lerp(topPanelRangeSpr.transform.localPosition, targetRangeVector, 3 * Time.deltaTime);
			topPanelRangeIcons.transform.localPosition = Vector3.Lerp(topPanelRangeIcons.transform.localPosition, targetIconsRangeVector, 3 * Time.deltaTime);

			// если упёрся в самый верх
			if ((topPanelRangeSpr.transform.localPosition.y < -65f) || (topPanelRangeSpr.transform.localPosition.y > 65f))  
			{
				// The strip has left the ±65 band, so its offset is folded into diffRange and it
				// jumps back to 0. A long climb therefore scrolls the strip in segments, while the
				// icons keep following the raw height.
				diffRange += (-1f * (topPanelRangeSpr.transform.localPosition.y));
				                       		
				topPanelRangeSpr.transform.localPosition = new Vector3(targetRangeVector.x, 0, targetRangeVector.z);
                        		targetRangeVector = new Vector3(targetRangeVector.x, 0, targetRangeVector.z);                      	
			}
        	}
    	}
        	
	void UpdateHightText(string valueScore)
	{
		hightValue.GetComponent<Text>().text = valueScore + " m";
	}
		
	public void UpdateBestHightText(string valueScore)
	{
		bestHightValue.GetComponent<Text>().text = valueScore + " m";
	}
		
	void UpdateCheckBonus(int height) 
	{
		// Zero height skips everything, including the overtaking checks.
		if (height > 0)						
		{
			// Guards the modulo and division below against division by zero.
			if (metr_bonus == 0)
			{
				Debug.LogWarning("[UpdateCheckBonus] not change variable 'metr_bonus' ");
				return;
			}

			// Integer modulo, so remainder is a whole number even though it is stored as a float.
			float remainder = height % metr_bonus;			
			int milestone = height / metr_bonus;		
			
			// если монетка не начислялась ранее
			if ((milestone < bonusCoin.Length) && (height > globalManager.GetBestHeight()) && (remainder == 0) && (!bonusCoin[milestone])) 
			{							
				// Reached only when the milestone fits the flag array, the height beats the saved
				// best, the height is an exact multiple of metr_bonus and the flag is unset.
				// Example: metr_bonus 100, best 250, height 300 pays once, while 301 gives
				// remainder 1 and nothing happens.
				bonusCoin[milestone] = true; 
				
				int coins = globalManager.GetCoinsCount();
				// The payout scales with the height, 5 coins per 100 m. For example, a 300 m
				// milestone with metr_bonus 100 gives milestone = 3 and value = 3 × 5 = 15.
				int value = Convert.ToInt16(height / 100f) * 5;

				// Convert.ToInt16 on a float rounds half to even: 250 m gives 2.5 → 2 → 10 coins,
				// while 350 m gives 3.5 → 4 → 20 coins.
				coins = coins + value;
				globalManager.SetCoinsCount(coins);

				// Two statements share this line: the bonus window gets the localised label plus
				// the height, and the HUD coin counter is updated to the new total.
				windowBonus.GetComponent<WindowBonus>().windowBonusGameHeight.text = gameController.GetComponent<GameXmlParser>().GetRowText("str_height_bonus") + height + " m";   						    	coinsCount.GetComponent<Text>().text = coins.ToString();	
				windowBonus.GetComponent<WindowBonus>().windowBonusGameCount.text = "+ " + value.ToString();
				audioController.PlayAudio("bonus", "sfx", false);	
				
				
				// показываем бонус за высоту после показа окна из recoverychallenge
				if (gameController.isShowWindowBonusRange)
				{
				 	// While the range bonus window is shown, this window opens one second later
				 	// instead of at once.
				 	Invoke("ImplementsWindowBonusShow", 1f);
				}
			       	else	
				{				 	
				 	ImplementsWindowBonusShow();
			       	}
 
				// аналитика
				gameController.AnalyticsDataGetCrystal("height_bonus",value);
			}
			
						
			// бонус до обгона				
			if((globalManager.dataSocial != null) && ((fbHandler.IsLogin()) || (vkHandler.IsLogin())))
			{
				// если не из recoverychallenge
				if (!gameController.isShowWindowBonusRange)
				{
					// Pays for at most one overtaken player per frame because of the break; the
					// flag set on that player makes later frames move on to the next one still
					// below the height.
					for (int i = 0; i < globalManager.dataSocial.Length; i++)
					{
						// если результат лучше i-го и не дан бонус за обгон
						if ((!globalManager.dataSocial[i].isGetBonusOvertake) && (height > globalManager.dataSocial[i].bestHeight))
						{
							gameController.isShowWindowBonus = true;
							globalManager.dataSocial[i].isGetBonusOvertake = true;

							// The same flag is copied to the buffered entry with the same userId
							// before SetPlayersStorageFromBuffer saves the buffer; if no entry
							// matches, only dataSocial is marked.
							for (int j = 0; j < globalManager.bufferDataSocial.Length; j++)
							{
								if (globalManager.bufferDataSocial[j].userId == globalManager.dataSocial[i].userId)
								{ 
									globalManager.bufferDataSocial[j].isGetBonusOvertake = true;
									break;
								}								
							}							

							globalManager.SetPlayersStorageFromBuffer();						

							// начисляем бонус
							int coins = globalManager.GetCoinsCount();
							// Each overtake pays a single coin, reported to analytics as 1.
							coins += 1;
							globalManager.SetCoinsCount(coins);

					    		coinsCount.GetComponent<Text>().text = coins.ToString();	
							audioController.PlayAudio("bonus", "sfx", false);	
			
			    				windowBonusRange.SetActive(true);
					    		windowBonusRange.GetComponent<Animator>().SetTrigger("show");

							// аналитика
							gameController.AnalyticsDataGetCrystal("overtaking", 1);
							break;
						}
					}
    				}
			}			
		}
	}	
		
	/// <summary>
	/// Makes 14 hidden rival icons from a Resources prefab and stores them in a new
	/// gameController.arrayRangePlayers list, replacing any earlier list. Parenting with
	/// worldPositionStays false keeps the prefab's local layout under topPanelRangeIcons.
	/// </summary>
	void CreateRangePlayers() 
	{
		gameController.arrayRangePlayers = new List<GameObject>();
		
		for (int i = 0; i < 14; i++)
		{
			GameObject enemyIcon = Instantiate(Resources.Load("main_prefabs/interface/top_panel_enemy_icon")) as GameObject;
			enemyIcon.name = "top_panel_enemy_icon_" + i;
			gameController.arrayRangePlayers.Add(enemyIcon);
			enemyIcon.transform.SetParent(topPanelRangeIcons.transform,false);
			enemyIcon.SetActive(false);
		}
	}
	
	/// <summary>
	/// Called directly or by name through Invoke, so renaming it breaks the delayed call in
	/// UpdateCheckBonus.
	/// </summary>
	void ImplementsWindowBonusShow() 
	{
		windowBonus.SetActive(true);
		windowBonus.GetComponent<Animator>().SetTrigger("show");
	}
	

	public void SetStateTopPanel(bool state)
	{
		topPanelGroup.SetActive(state);
	}

	/// <summary>
	/// Puts the ball back into play after the losing window. Y is clamped so the ball restarts no
	/// lower than -4, z is set to -3.6 and rotation is cleared. The top panel, coin glow and
	/// particle effect come back, and the losing window and dark overlay get their hide triggers.
	/// </summary>
	public void ContinueButtonClick() 
	{
		globalManager.Lock(true, "default");
		
		ball = gameController.ball;
		ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
						
		gameController.isContinue = true;		
		isClickRestartButton = false;
		gameController.isBallStatic = true;

        	float YContinue = ball.transform.localPosition.y;

        	if (ball.transform.localPosition.y < -4.0f)
        	{
            		YContinue = -4.0f;
        	}

        	float XContinue = ball.transform.localPosition.x;

		// Rigidbody2D.transform is the ball's own transform, so this sets the world position from
		// x and y that were read as local position.
		ball.GetComponent<Rigidbody2D>().transform.position = new Vector3(XContinue, YContinue, -3.6f);
        	ball.GetComponent<Rigidbody2D>().transform.eulerAngles = new Vector3(0, 0, 0);

       		SetStateTopPanel(true);
		// GetComponentInChildren returns only the first Image found, so only that one is
		// re-enabled, while the loop re-enables every Text below.
		topPanelGroup.GetComponentInChildren<Image>().enabled = true;

      		Text[] list = topPanelGroup.GetComponentsInChildren<Text>();

		foreach (Text one in list)
		{
		   	one.enabled = true;
		}

        	GameObject.Find("coins_icon_glow").GetComponent<Image>().enabled = true;
        	GameObject.Find("fx_coin_object_static_1").GetComponent<ParticleSystem>().Play();	
				
		GameObject container_group_water = GameObject.Find("water_group");
		float delayContinue = 0;
		
		// Example: ball local y 10 and water y 0 give a gap of 10 ≤ 16, so the water restart
		// position is lowered by 2 and waterContinue is set; with a gap of 20 the water keeps its
		// y.
		if ((ball.transform.localPosition.y - container_group_water.transform.localPosition.y) <= 16)	
		{
			delayContinue = 2;
			gameController.waterContinue = true;
		}
		

		gameController.continueWaterPos = new Vector3(0, container_group_water.transform.localPosition.y - delayContinue, 0);		
		animatorWindowLosing.SetTrigger("hide");
		animatorInterfaceWindowsDark.SetTrigger("hide");		

		EnableButtonPause(true);
		
		// The daily button comes back only while a quest is assigned.
		if (globalManager.GetCurrentQuest() != string.Empty) 
		{
			EnableButtonDaily(true);
		}

		// If the settings button was left expanded on the losing window, its flags are reset and
		// it is sent the "up" trigger.
		if (gameController.isButtonSettingDown) 
		{
			gameController.isButtonSettingDown = false;
			gameController.isCloseButtonSettings = false;
				
			windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettings.GetComponent<Animator>().SetTrigger("up");	
		}			
	}
	
	/// <summary>
	/// Returns moving obstacles under board_pipe_group_root to their start state: jump colliders
	/// on, the rat's jump flag off, frog effects and animation resumed, and the fish collider and
	/// spring flag off. GetComponentsInChildren without arguments returns only active objects (the
	/// root included), so inactive obstacles are left untouched.
	/// </summary>
	void ObjectRestart() 
	{
		// включаем исходное состояние подвижных обстаклов		
        	GameObject bNERoot = GameObject.Find("board_pipe_group_root");
		Transform[] allChildren = bNERoot.GetComponentsInChildren<Transform>();   
				
        	foreach (Transform child in allChildren)   
		{
			//кроликов - включаем коллайдер
			//жаб - включаем анимацию
					
			// 1 кролик
			if (child.name == "rat_jump_collider")
			{				
				// Matches exact object names; the frog check needs both the name fragment and the
				// "frog" tag.
				child.gameObject.GetComponent<BoxCollider2D>().enabled = true; 
			}
			else if (child.name == "rat")
			{
				child.gameObject.GetComponent<Animator>().SetBool("jump", false);
			}
						
			// 2 жабы
			if ((child.gameObject.name.Contains("frog")) && (child.gameObject.tag == "frog"))
			{						
				child.gameObject.GetComponent<Frog>().frogInsectsFx.GetComponent<ParticleSystem>().Play(); 
				child.gameObject.GetComponent<Animator>().speed = 1;
			}
		}

		// 3 рыбы
		GameObject fishCollider = GameObject.Find("fish_collider");

		// Fish objects may be absent, hence the null checks, unlike the root lookup above, which
		// must succeed.
		if (fishCollider != null)
		{
			fishCollider.GetComponent<BoxCollider2D>().enabled = false;
		}

		GameObject fishSmallGroup = GameObject.Find("fish_small_group");

		if (fishSmallGroup != null)
		{
			fishSmallGroup.GetComponent<Animator>().SetBool("isSpring", false);
		}
	}

    	/// <summary>
    	/// The flag makes repeat calls return at once, so the sound and animation start once unless
    	/// the public flag is cleared from outside.
    	/// </summary>
    	public void WindowRewardsCrystalGet()
    	{
		if (isStartWindowRewardsCrystalGet) return;

		isStartWindowRewardsCrystalGet = true;

		globalManager.Lock(true, "default");		
        	audioController.PlayAudio("getRewardsCrystal", "sfx", false);

        	windowRewardsCrystal.GetComponent<Animator>().SetTrigger("get");
        	windowRewardsCrystal.GetComponent<WindowRewardsCrystal>().StartAnim();
    	}

    	/// <summary>
    	/// Waits delayTime seconds, then starts the coin animation on the sprite component next to
    	/// the given animator.
    	/// </summary>
    	IEnumerator WindowRewardsCrystalGetAnim(Animator animator, float delayTime)
    	{
        	yield return new WaitForSeconds(delayTime);

        	// анимация получения монет
        	animator.gameObject.GetComponent<WindowRewardsCrystalSprite>().StartAnim(true);
    	}
		
	/// <summary>
	/// Rounds the current ball height, clamps it at 0, keeps the larger of it and the saved best,
	/// writes that back, hides the top panel and shows the best. Example: best 120 with height 95.6
	/// stores 120, while height 130.4 stores 130.
	/// </summary>
	public void SaveResult() 
	{
		// The best so far is read again: a league change may have reset it since Start.
		maxScore = globalManager.GetBestHeight();
		valueScore = Mathf.RoundToInt(gameController.GetBallHeight());
		
		if (valueScore < 0) 
		{
            		valueScore = 0;
        	}
        	
		if (valueScore > maxScore) 
		{
            		maxScore = valueScore;
        	}

		globalManager.SetBestHeight(maxScore);		
		SetStateTopPanel(false);
		UpdateBestHightText(maxScore.ToString());
	}
	
	/// <summary>
	/// Opens the losing window and records it as both the last queued and the active window. It
	/// fills the bonus field, picks the leaderboard or login panel, and shows the dark overlay only
	/// if it is not already active, so its show trigger is not fired twice. Timer polling starts
	/// five seconds later.
	/// </summary>
	public void ShowWindowLosing() 
	{
        	globalManager.Lock(true, "default");
		
        	Debug.Log("[ShowWindowLosing]");

		globalManager.queueLastActiveWindowName = "window_losing";
		globalManager.windowActive = "window_losing";

		SetBonusFieldVisible();
		
		// The leaderboard needs social data and a non-guest session; otherwise the login panel is
		// shown and sharing is hidden.
		if ((globalManager.dataSocial != null) && (settings.GetTypeSession() != "guest"))
		{
			Debug.Log("button LOGIN disable");
			WindowLosingListPlayerEnable();
		}
		else
		{
			Debug.Log("button LOGIN enable");
			WindowLosingListPlayerDisable();
		}

		SetStateTopPanel(false);

		windowLosing.SetActive(true);
		animatorWindowLosing.SetTrigger("show");

		if (!interfaceWindowsDark.activeSelf)
		{
			interfaceWindowsDark.SetActive(true);
			animatorInterfaceWindowsDark.SetTrigger("show");
		}

        	Invoke("RecursiveCheckTimer", 5);
	}
    
    	/// <summary>
    	/// Polls while the losing window stays active: every 20 s it checks the timer again, and
    	/// once the timer has run out it refreshes the bonus field and stops. Leaving the window
    	/// ends the polling at the next check.
    	/// </summary>
    	void RecursiveCheckTimer()
	{
      		if (globalManager.windowActive == "window_losing") 
		{
            	  	if (CheckTimerOutPrize())
		       	{
			    SetBonusFieldVisible();
		        }
            	  	else
                   	{
                        	Invoke("RecursiveCheckTimer", 20);
                       	}
        	}
    	}
	
	/// <summary>
	/// Picks what the losing window offers. With a saved last window scene it shows the chest when
	/// the timer is out, otherwise the waiting timer. Without one it counts this show and tries, in
	/// order: the skin box, the chest if the timer is out, ads on the third show, and the waiting
	/// timer.
	/// </summary>
	public void SetBonusFieldVisible() 
	{
		Debug.Log("[SetBonusFieldVisible]");
								
		// The counter is read before the branch, and only the branch with no last window scene
		// increments and saves it.
		int countWindowChestShow = globalManager.GetWindowChestCountShow();
		
		if (globalManager.GetLastWindowScene() != string.Empty)
		{			
		  	// CheckTimerOutPrize also rewrites the waiting labels as a side effect, so they are
		  	// current whichever branch runs.
		  	if (CheckTimerOutPrize())             
			  {				
				windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(true);
				windowLosing.GetComponent<WindowLosing>().windowLosingTitleText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_chest_text");
			}
                	else
                	{
				windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusWaiting.transform.localPosition = new Vector3(0, 0, 0);
				windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(true);
				windowLosing.GetComponent<WindowLosing>().windowLosingTitleText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_bonuswaiting_text");
                	}			
		}
		else
		{
			countWindowChestShow = countWindowChestShow + 1;
			globalManager.SetWindowChestCountShow(countWindowChestShow);
		
			// бокс за монетки
			if ((CheckCountCrystal()) && (IsExistNextSkin()))
			{
			 	windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(false);
			  	windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(true);
			  	windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().windowLosingTitleText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_boxskin_text");

				// если таймер сундука уже можно открыть то сначала показываем сундук, иначе таймер для сундука как бонусный для сундука за монетки
				if (!CheckTimerOutPrize())
			  	{				
					windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(true);
					// The waiting panel sits at y -70 when shown under another offer and at 0 when
					// it is the only offer.
					windowLosing.GetComponent<WindowLosing>().bonusWaiting.transform.localPosition = new Vector3(0, -70, 0);
				}
				else
				{				
					windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(false);				
				}					
			}		
			else if (CheckTimerOutPrize())             
			{				
				windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(true);
				windowLosing.GetComponent<WindowLosing>().windowLosingTitleText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_chest_text");

			}
			else if (countWindowChestShow >= 3)
			{
			  	globalManager.SetWindowChestCountShow(0);
			  	windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(true);
			  	windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(false);
			  	windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().windowLosingTitleText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_ads_text");

				// если таймер сундука уже можно открыть то сначала показываем сундук, иначе таймер для сундука как бонусный для сундука за монетки
				if (!CheckTimerOutPrize())
			  	{				
					windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(true);
					windowLosing.GetComponent<WindowLosing>().bonusWaiting.transform.localPosition = new Vector3(0, -70, 0);
				}
				else
				{				
					windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(false);				
				}					
			}
			else
			{				
				windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(false);
				windowLosing.GetComponent<WindowLosing>().bonusWaiting.transform.localPosition = new Vector3(0, 0, 0);
				windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(true);
				windowLosing.GetComponent<WindowLosing>().windowLosingTitleText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_bonuswaiting_text");
			}	
		}

                // The replay button becomes clickable and fully opaque only when a video stream
                // exists; this method never disables it.
                if (gameController.isExistVideoStream)
                {
                        windowLosing.GetComponent<WindowLosing>().windowLosingButtonReplay.GetComponent<BoxCollider2D>().enabled = true;
                        windowLosing.GetComponent<WindowLosing>().windowLosingButtonReplay.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
                }
	}
	
	/// <summary>
	/// True only when IsSetFieldTimer reports no waiting, which happens when the remaining time is
	/// exactly 0.
	/// </summary>
	public bool CheckTimerOutPrize() 
	{
		if (IsSetFieldTimer())
		{
			return false;
		}
		else
		{
			return true;
		}
	}

    	/// <summary>
    	/// Returns true while the chest is still waiting, and fills the losing window's waiting
    	/// labels. A positive time is split into hours, minutes and seconds, with minutes rounded
    	/// up. A negative time shows a check-time or no-internet text with an empty time and still
    	/// counts as waiting, while zero returns false.
    	/// </summary>
    	public bool IsSetFieldTimer() 
	{
		int remainingTime = gameController.GetComponent<WaitingTimer>().GetRemainingTime();
        
		if (remainingTime > 0)
        	{
			int[] outTimeAndMin = new int[3];

			// Index 0 holds hours, 1 minutes and 2 seconds, as read below.
			outTimeAndMin = gameController.GetComponent<WaitingTimer>().ConvertSecToDate(remainingTime);
        
			int outmin = outTimeAndMin[1];
			int outhour = outTimeAndMin[0];
			int outsec = outTimeAndMin[2];
        
			// Example: 1 h 59 min 30 s becomes 1 h 60 min, which rolls over to 2 h 0 min.
			if (outsec > 0)
			{
				outmin = outmin + 1;						
			}
			
			if (outmin >= 60)
			{
				outmin = 0;
				outhour = outhour + 1;
			}
			
			windowLosing.GetComponent<WindowLosing>().bonusWaitingText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_waiting_text");
			windowLosing.GetComponent<WindowLosing>().bonusWaitingTime.GetComponent<Text>().text = outhour + " " + stringHour + " " + outmin + " " + stringMin;
			return true;
        	}
		else if (remainingTime < 0)
		{
			if (globalManager.GetComponent<RequestsController>().IsNetworkAvailable())
			{
				windowLosing.GetComponent<WindowLosing>().bonusWaitingText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_waiting_checktime");
			}
			else
			{
				windowLosing.GetComponent<WindowLosing>().bonusWaitingText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_rewards_waiting_nointernet");
			}

			windowLosing.GetComponent<WindowLosing>().bonusWaitingTime.GetComponent<Text>().text = string.Empty;
			return true;
		}
		else if (remainingTime == 0)
		{
			return false;
		}
		
		return false;
    	}

    	/// <summary>
    	/// True when coins are at least the current box price; an equal amount counts as
    	/// affordable.
    	/// </summary>
    	public bool CheckCountCrystal() 
	{
		int countCoin = globalManager.GetCoinsCount();
        	int priceBox = globalManager.GetCurrentPriceBox();
        
		if (countCoin >= priceBox)
		{
			return true;
		}
		else
		{
			return false;
		}
    	}
    
    	/// <summary>
    	/// Looks for a skin whose listed value is 0 and that is not in the owned list; an empty
    	/// skin list returns false.
    	/// </summary>
    	public bool IsExistNextSkin() 
	{
        	Dictionary<string, int> playerSkins = globalManager.GetSkinsList();
		List<string> gotSkinsList = globalManager.GetSkins();
		
        	foreach(KeyValuePair<string, int> playerSkin in playerSkins) 
		{
            		if ((playerSkin.Value == 0) && (!gotSkinsList.Contains(playerSkin.Key))) 
			{
				return true;
			}
		}
	
        	return false;
    	}

	private string GetRandomFieldWindowLosing()
    	{
        	string typeBonusCrate = string.Empty;
        
		// Random.Range with int arguments excludes the upper bound, so the index is 0 or 1 and
		// each field has an even chance.
		int indexBonusCrate = Convert.ToInt16(UnityEngine.Random.Range(0, 2));

        	if (indexBonusCrate == 0)
		{
			typeBonusCrate = "ads";
		}
        	else
        	{
			typeBonusCrate = "chest";
		}

		return typeBonusCrate;
    	}

	/// <summary>
	/// Hides the waiting text and shows either the ads or the chest field chosen by
	/// GetRandomFieldWindowLosing, hiding the other.
	/// </summary>
	private void RandomSelectFieldWindowLosing() 
	{
		// убираем текст wait
		windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(false);

		// выбираем случайно одно из полей и показываем его
		string typeField = GetRandomFieldWindowLosing();

		if (typeField == "ads")
		{
			windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(true);
			windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(false);
		}
		else if (typeField == "chest")
		{
			windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(false);
			windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(true);
		}		
	}

	// проверяем что прошло больше суток с последнего Daily Quests
	private bool IsOverTime()
	{
		long timer = globalManager.GetCurrentTimeLocal();	
		long lastTimer = globalManager.GetDailyQuestTime();	

		// Example: last quest time 1000 and now 87401 give 87401 - 86400 = 1001 > 1000, so true;
		// at exactly 87400 it is still false.
		if ((timer - 86400) > lastTimer)
		{
			return true; 
		}
		else
		{
			return false; 
		}
	}

	/// <summary>
	/// Prepares the run and seeds globalManager.queueWindowName, which needs at least ten slots.
	/// Daily quests are pushed to the front first and server rewards after, so when both apply the
	/// rewards window ends up ahead of the daily one. The losing window is then appended at the
	/// first empty slot unless a league-up entry is at the front, and CheckQueueWindows opens the
	/// front entry.
	/// </summary>
	void StartInitGame()
	{
		// включаем область клика ball
		gameController.isBallAreaClickEnable = true;

		// включаем гуи
                topPanelGroup.GetComponentInChildren<Image>().enabled = true;
		Text[] list = topPanelGroup.GetComponentsInChildren<Text>();

		foreach (Text one in list)
		{
		   	one.enabled = true;
		}

        	GameObject.Find("coins_icon_glow").GetComponent<Image>().enabled = true;
        	GameObject.Find("fx_coin_object_static_1").GetComponent<ParticleSystem>().Play();

		// если ежедневные квесты не назначены
		if (((globalManager.GetCurrentQuest() == string.Empty)) && ((IsOverTime())) && (windowDaily.GetComponent<WindowDaily>().IsExistNextQuest()))
		{
			// ставим окно новых ежедневных квестов в начало очереди окон
			if (globalManager.queueWindowName[0] == string.Empty)
			{
				// With an empty front slot, the entry is written there without shifting and also
				// becomes queueLastActiveWindowName.
				globalManager.queueWindowName[0] = "window_daily";
				globalManager.queueLastActiveWindowName = "window_daily";
			}
			else
			{
				// Insertion at the front shifts slots 0–8 one place back and drops the old slot 9
				// value: [A,B,…,I,J] becomes [daily,A,B,…,I] and J is lost.
				string value = globalManager.queueWindowName[0];
				globalManager.queueWindowName[0] = "window_daily";

				for (int i = 1; i < 9; i++)
				{
					string next = globalManager.queueWindowName[i];
					globalManager.queueWindowName[i] = value;
					value = next;
				}

				globalManager.queueWindowName[9] = value;
			}
		}

		// ставим окно наград лиги с сервера в начало очереди окон
		if (globalManager.GetIsBufferServerReward() == 1)
		{
			if (globalManager.queueWindowName[0] == string.Empty)
			{
				globalManager.queueWindowName[0] = "window_info_server_rewards";
				globalManager.queueLastActiveWindowName = "window_info_server_rewards";
			}
			else
			{
				string value = globalManager.queueWindowName[0];
				globalManager.queueWindowName[0] = "window_info_server_rewards";

				for (int i = 1; i < 9; i++)
				{
					string next = globalManager.queueWindowName[i];
					globalManager.queueWindowName[i] = value;
					value = next;
				}

				globalManager.queueWindowName[9] = value;
			}
		}		
		

		// если не за окном лиги
		if (!globalManager.queueWindowName[0].Contains("league_up"))
		{
			// If all ten slots are filled, the losing window is not queued.
			for (int i = 0; i < 10; i++)
			{
				if (globalManager.queueWindowName[i] == string.Empty)		// если 1-ая пустая клетка в массиве окон
				{
					globalManager.queueWindowName[i] = "window_losing";
					break;
				}
			}
		}
					
		CheckQueueWindows();
	}

	/// <summary>
	/// Handles only the front slot of the queue. A losing-window entry is cleared in place, leaving
	/// slot 0 empty. League-up, server-reward, daily and continue entries are shown and copied into
	/// queueLastActiveWindowName, then removed by shifting slots 1–9 forward and clearing slot 9.
	/// Any other front entry is left in place.
	/// </summary>
	public void CheckQueueWindows() 
	{
		if (globalManager.queueWindowName[0] == "window_losing")
		{
		 	globalManager.queueWindowName[0] = string.Empty;					
			CheckWindowLosing();
		}

		// информационные окна
		else if (globalManager.queueWindowName[0].Contains("window_info"))
		{
			// переход в новую лигу
			if (globalManager.queueWindowName[0].Contains("league_up"))
			{
				// устанавливаем новую лигу				
				globalManager.SetLeague(globalManager.leagueServer);						
				// обнуляем рекорд
				globalManager.leagueServer = string.Empty;
				// The league is switched before the body text is built, so GetLeague below returns
				// the new league; leagueServer is cleared so the same promotion is not applied
				// twice.
				globalManager.SetBestHeight(0);						

				// обнуляем попытки
				globalManager.SetRetries(0);

				// если не гость
				string typeSession = settings.GetTypeSession();

				// Guest sessions skip the server start-game request.
				if (typeSession != "guest")
				{
					// посылаем на сервер запрос о старте новой игры
					globalManager.isClientFirstRun = false;
					globalManager.GetComponent<RequestsController>().ServerStartGame();
				}

				globalManager.Lock(true, "default");					
						
				string titleText = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_info_league_up_title");

				string bodyText = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_info_league_up_body") + " " + gameController.GetComponent<GameXmlParser>().GetRowText("str_league_" + globalManager.GetLeague());

				windowInfo.GetComponent<WindowInfo>().SetOptions(titleText, bodyText, "", "", "league_up", "", -1);
				windowInfo.SetActive(true);		
				windowInfo.GetComponent<Animator>().SetTrigger("show");

				// закэшировали событие и удаляем его из стека
				globalManager.queueLastActiveWindowName = globalManager.queueWindowName[0];
				
				for (int i = 0; i < 9; i++)							// сдвигаем события
				{
					globalManager.queueWindowName[i] = globalManager.queueWindowName[i + 1];				
				}
				globalManager.queueWindowName[9] = string.Empty;		// последнюю клетку нам надо обнулить
			}
			// результаты лиги
			else if (globalManager.queueWindowName[0].Contains("server_rewards"))
			{
				globalManager.Lock(true, "default");				
				
				string titleText = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_league_server_reward_title");
				string bodyText = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_league_server_reward_body");

               	 		string lng = gameController.GetComponent<GameXmlParser>().GetRowText("str_league_" + globalManager.GetBufferServerLeague());

				// <param1> becomes the localised league name and <param2> the top place from the
				// buffer.
				bodyText = bodyText.Replace("<param1>", lng).Replace("<param2>", globalManager.GetBufferServerTopPlace().ToString());

				string num_string = globalManager.GetBufferServerTopPlace().ToString();
				// The top place goes to text and back through Convert.ToInt16 before the rewards
				// lookup, so it must fit in a 16-bit integer.
				int rewards_num = gameController.GetRewardsLeague(System.Convert.ToInt16(num_string), globalManager.GetBufferServerLeague());
				UnityEngine.Debug.LogWarning("Test numRewards " + num_string + " value " + rewards_num);
				windowInfo.GetComponent<WindowInfo>().SetOptions(titleText, bodyText, "", "", "server_rewards", "server_rewards", rewards_num);
				windowInfo.SetActive(true);		
				windowInfo.GetComponent<Animator>().SetTrigger("show");

				// закэшировали событие и удаляем его из стека
				globalManager.queueLastActiveWindowName = globalManager.queueWindowName[0];

				for (int i = 0; i < 9; i++)							// сдвигаем события
				{
					globalManager.queueWindowName[i] = globalManager.queueWindowName[i + 1];				
				}
				globalManager.queueWindowName[9] = string.Empty;		// последнюю клетку нам надо обнулить
			}
		}

		else if (globalManager.queueWindowName[0].Contains("window_daily"))
		{
			// typeWindowDailyQuest defaults to "get", so the selection window is shown unless the
			// field has been set to "done".
			if (typeWindowDailyQuest == "done")
			{
				windowDaily.GetComponent<WindowDaily>().ShowDoneDailyQuestWindow();
			}
			else
             		{
				windowDaily.GetComponent<WindowDaily>().DailyQuestSelectionHandler();
             		}

			// закэшировали событие и удаляем его из стека
			globalManager.queueLastActiveWindowName = globalManager.queueWindowName[0];
				
			for (int i = 0; i < 9; i++)							// сдвигаем события
			{
				globalManager.queueWindowName[i] = globalManager.queueWindowName[i + 1];				
			}
			globalManager.queueWindowName[9] = string.Empty;		// последнюю клетку нам надо обнулить
		}

		// окно продолжения игры
		else if (globalManager.queueWindowName[0].Contains("window_continue"))
		{
			globalManager.Lock(true, "default");
						
			windowContinue.SetActive(true);
			windowContinue.GetComponent<Animator>().SetTrigger("show");

			// закэшировали событие и удаляем его из стека
			globalManager.queueLastActiveWindowName = globalManager.queueWindowName[0];
				
			for (int i = 0; i < 9; i++)							// сдвигаем события
			{
				globalManager.queueWindowName[i] = globalManager.queueWindowName[i + 1];				
			}
			globalManager.queueWindowName[9] = string.Empty;		// последнюю клетку нам надо обнулить
		}
	}

	/// <summary>
	/// Decides what follows a run when the losing entry is taken from the queue. The losing window
	/// is shown after 0.01 s via Invoke when a last window scene other than "boxskin" is saved,
	/// when the timer is out with global tutorial 1, or when isBallBoom is set. Otherwise the
	/// overlay is hidden and the current ball skin is shown in the tutorial shell.
	/// </summary>
	public void CheckWindowLosing() 
	{
		// если тип сундука не Box skin и не пустой то показываем обычное окно
		// или был сбит таймер
		if (((globalManager.GetLastWindowScene() != string.Empty) && (globalManager.GetLastWindowScene() != "boxskin")) ||
		   ((CheckTimerOutPrize()) && (globalManager.GetIsGlobalTutorial() == 1) ||
		   (gameController.isBallBoom)))
		{
			globalManager.Lock(true, "default");
		
			EnableButtonSettings(false); 

			Invoke("ShowWindowLosing", 0.01f);
		}
		// если тип сундука Box skin
		else
		{
			globalManager.Lock(true, "default");
						
			if (interfaceWindowsDark.activeSelf)
			{
				interfaceWindowsDark.GetComponent<Animator>().SetTrigger("hide");
			}
			
			if (globalManager.GetCurrentQuest() != string.Empty)
			{				
				EnableButtonDaily(true);
			}

			// если обучение ещё не проходили
			if ((globalManager.GetTutorialField(0) == 0) && ((globalManager.GetIsGlobalTutorial() == 0))) 
			{
				// Before the first tutorial step, with global tutorial 0, ball taps and the
				// settings button stay off.
				gameController.isBallAreaClickEnable = false;	
				EnableButtonSettings(false); 
			}
			else
			{
				EnableButtonSettings(true); 
				
				gameController.isBallAreaClickEnable = true;							
			}

			// показываем
			GameObject currentSkin = GameObject.Find("ball_" + gameController.currentSkinLoad);
			// The skin is found by the name "ball_" plus currentSkinLoad and must exist; it is
			// zeroed locally and reparented with worldPositionStays false, so it stays at the
			// shell's origin.
			currentSkin.transform.localPosition = Vector3.zero;
                	currentSkin.transform.SetParent(gameController.GetComponent<Tutorial>().tutorialBallShell.transform, false); 	// Tutorial Box			

			SpriteRenderer[] allSkinSprite = currentSkin.GetComponentsInChildren<SpriteRenderer>();

			foreach (SpriteRenderer skinSprite in allSkinSprite)
			{
				skinSprite.enabled = true;
			}

			currentSkin.GetComponent<Animator>().SetTrigger("show");
		}
	}

	/// <summary>
	/// Fills the top list and swaps the login panel for the player list. Sharing shows the VK icon
	/// for "vk" sessions and the FB icon for any other session.
	/// </summary>
	public void WindowLosingListPlayerEnable() 
	{
		// рейтинг попыток
		windowLosing.GetComponent<WindowLosing>().ProcessTopList();

		windowLosing.GetComponent<WindowLosing>().windowLosingSocial.SetActive(false);
		windowLosing.GetComponent<WindowLosing>().windowLosingListPlayer.SetActive(true);
		
		if (settings.GetTypeSession() == "vk")
		{
			windowLosing.GetComponent<WindowLosing>().windowLosingShare.SetActive(true);
			windowLosing.GetComponent<WindowLosing>().windowLosingShareIconVK.SetActive(true);
			windowLosing.GetComponent<WindowLosing>().windowLosingShareIconFB.SetActive(false);
		}
		else
		{
			windowLosing.GetComponent<WindowLosing>().windowLosingShare.SetActive(true);
			windowLosing.GetComponent<WindowLosing>().windowLosingShareIconVK.SetActive(false);
			windowLosing.GetComponent<WindowLosing>().windowLosingShareIconFB.SetActive(true);
		}
	}
    
    	private void WindowLosingListPlayerDisable() 
	{
		windowLosing.GetComponent<WindowLosing>().windowLosingSocial.SetActive(true);
		windowLosing.GetComponent<WindowLosing>().windowLosingListPlayer.SetActive(false);
            	windowLosing.GetComponent<WindowLosing>().windowLosingShare.SetActive(false);
    	}

    	/// <summary>
    	/// Shows a random owned skin on the exit window. The owned list must not be empty:
    	/// Random.Range(0, 0) gives 0, and indexing an empty list throws.
    	/// </summary>
    	public void WindowExitSetPic() 
	{		
        	List<string> gotSkins = globalManager.GetSkins();
		int rand = Convert.ToInt16(UnityEngine.Random.Range(0, gotSkins.Count));
		string nameSkin = gotSkins[rand];
		
		string url = "main_resources/ball/ball_" + nameSkin;
		Sprite sprBall  = Resources.Load<Sprite>(url);

		windowExit.GetComponent<WindowExit>().windowExitPic.GetComponent<Image>().sprite = sprBall;
    	}

	/// <summary>
	/// Moves to the next league in GetLeaguesList order, resets the best height and reloads through
	/// the loading scene; on the last league nothing happens.
	/// </summary>
	public void CheaterNextLeague()
	{
		int current_league_n = globalManager.GetLeagueNumber(globalManager.GetLeague());
		string[] leagues = globalManager.GetLeaguesList();

		if (current_league_n + 1 < leagues.Length)
		{
			string league = leagues[current_league_n + 1];
	
			globalManager.SetLeague(league);
			globalManager.SetBestHeight(0);

			globalManager.SetLoadLevel("level");
			SceneManager.LoadScene("loading");			
		}
	}
	
	public void EnableButtonPause(bool value) 
	{
		interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonPause.SetActive(value);
	}
	
	public void EnableButtonSettings(bool value) 
	{
		interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettings.SetActive(value);
	}

	
	public void EnableButtonDaily(bool value) 
	{
		interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonDaily.SetActive(value);
	}
	
	public void IWindowLosingButtonLeagues() 
	{
        	gameController.ChangeSceneToLeagues();
    	}

	/// <summary>
	/// Restarts the run: resets the label to 0 m, restores the top panel visuals, puts obstacles
	/// back and flags the water for reset. It then hides the overlay and whichever of the losing or
	/// winning windows globalManager marks active.
	/// </summary>
	public void IWindowLosingButtonRestart() 	
	{	  
        	globalManager.Lock(true, "default");

		isClickRestartButton = true;

		SetStateTopPanel(true);
		UpdateHightText("0");
		
		topPanelGroup.GetComponentInChildren<Image>().enabled = true;
		Text[] list = topPanelGroup.GetComponentsInChildren<Text>();

		foreach (Text one in list)
		{
		   	one.enabled = true;
		}

       		GameObject.Find("coins_icon_glow").GetComponent<Image>().enabled = true;
        	GameObject.Find("fx_coin_object_static_1").GetComponent<ParticleSystem>().Play();

		ObjectRestart();
		gameController.waterReset = true;

		Debug.Log("RestartButtonClick " + globalManager.windowActive);

		if (globalManager.windowActive == "window_losing") 
        	{		    
                	Debug.Log("animatorWindowLosing hide");
            		animatorWindowLosing.SetTrigger("hide");
        	} 
        	else if (globalManager.windowActive == "window_winning") 
        	{
            		Debug.Log("animatorWindowWinning hide");
            		animatorWindowWinning.SetTrigger("hide");
        	}       

        	animatorInterfaceWindowsDark.SetTrigger("hide");

		if (globalManager.GetCurrentQuest() != string.Empty) 
		{
			EnableButtonDaily(true);
		}			

		if (gameController.isButtonSettingDown) 
		{
			gameController.isButtonSettingDown = false;
			gameController.isCloseButtonSettings = false;
				
			windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettings.GetComponent<Animator>().SetTrigger("up");	
		}
    	}
	
    	/// <summary>
    	/// Ads need network. With it, the waiting window opens with typeWaiting "ads", whose text
    	/// key is built from that type; without it, the network error window opens for
    	/// "ads_loading".
    	/// </summary>
    	public void IWindowLosingBonusAds() 
	{	
    		globalManager.Lock(true, "default");
	
		// нажали ads
    		if (globalManager.GetComponent<RequestsController>().IsNetworkAvailable()) 
		{                    
			windowWaiting.SetActive(true);

			gameController.typeWaiting = "ads";
			string waitingText = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + gameController.typeWaiting);

			windowWaiting.GetComponent<WindowWaiting>().SetParams(waitingText);
			windowWaiting.GetComponent<Animator>().SetTrigger("show");
    		} 
		else 
		{
        		globalManager.typeConnectionFailed = "ads_loading";
        		gameController.WindowNetworkErrorEventShow(globalManager.typeConnectionFailed);
    		}
	}

	/// <summary>
	/// Same flow as IWindowLosingBonusAds but with typeWaiting "ads_continue"; the waiting text key
	/// stays fixed to the ads one.
	/// </summary>
	public void IWindowContinueButtonAds() 
	{
		globalManager.Lock(true, "default");

		// нажали ads
    		if (globalManager.GetComponent<RequestsController>().IsNetworkAvailable()) 
		{          
			windowWaiting.SetActive(true);
			
			gameController.typeWaiting = "ads_continue";
			string waitingText = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_waiting_ads");
			
			windowWaiting.GetComponent<WindowWaiting>().SetParams(waitingText);
			windowWaiting.GetComponent<Animator>().SetTrigger("show");                   
    		} 
		else 
		{
        		globalManager.typeConnectionFailed = "ads_loading";
        		gameController.WindowNetworkErrorEventShow(globalManager.typeConnectionFailed);
    		}
	}

	public void IWindowContinueButtonCancel() 
	{
        	globalManager.Lock(true, "default");
		
		windowContinue.GetComponent<Animator>().SetTrigger("hide");
	}
	
	/// <summary>
	/// Pauses the game and hides the pause button before showing the daily quest info.
	/// </summary>
	public void IInterfaceButtonDaily() 
	{
		gameController.GamePauseOn();
        
		EnableButtonPause(false);
       		
        	windowDaily.GetComponent<WindowDaily>().SetParametersInfoDailyQuestWindow();
        	windowDaily.GetComponent<WindowDaily>().ShowInfoDailyQuestWindow();
	}
	
    	/// <summary>
    	/// Needs both network and recording support. Only the success path calls Lock(false, …)
    	/// before opening the video editor, and each failure opens the network error window with
    	/// its own type.
    	/// </summary>
    	public void IWindowLosingButtonReplay() 
    	{
        	globalManager.Lock(true, "default");
	
        	if (globalManager.GetComponent<RequestsController>().IsNetworkAvailable()) 
		{		
			if (globalManager.GetComponent<EveryplayController>().IsEveryplayRecordingSupported())
		    	{
				globalManager.Lock(false, "default");
			   	globalManager.GetComponent<EveryplayController>().EveryplayEditVideo();           	            	
		    	}
		    	else
		    	{
			   	globalManager.typeConnectionFailed = "everyplay_settings";
			   	gameController.WindowNetworkErrorEventShow(globalManager.typeConnectionFailed);
            	    	}                
	    	} 
	    	else 
	    	{
            		globalManager.typeConnectionFailed = "host";
            		gameController.WindowNetworkErrorEventShow(globalManager.typeConnectionFailed);
        	}   
    	}	

}
