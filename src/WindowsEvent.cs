/*
 * Reacts to the end points of window, button, tutorial, camera and ball animations. Each handler
 * moves the game on by resetting an Animator, taking or releasing globalManager's lock, flipping
 * flags on GameController and calling into GameInterface or the matching window component. State
 * is shared through the four references cached by Init and through string fields such as
 * gameController.typeWaiting, gameController.eventsTutorial.current_event,
 * gameInterface.typeWindowDailyQuest and globalManager.windowActive, which earlier code must set
 * before a handler reads them. Handlers that close their own object mostly defer the
 * SetActive(false) by 0.1 s through Invoke. ButtonDownAnimEventEnd sends each button to its action
 * by the object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// The same component sits on many different objects: handlers fetch whatever sibling component
/// they need (WindowBonus, WindowPause, Rigidbody2D) and ButtonDownAnimEventEnd branches on
/// gameObject.name, so each object uses only the handlers that fit it.
/// </summary>
public class WindowsEvent : MonoBehaviour {

	/// <summary>
	/// Stays null in scenes without a "game_interface" object. Handlers that test for a "level"
	/// scene first only use it inside that branch, and the others that use it directly expect to
	/// run where it exists.
	/// </summary>
	private GameInterface gameInterface;
	/// <summary>
	/// Init fills this and the two fields below by exact object name and expects those three
	/// objects in every scene that holds this component; only game_interface is treated as
	/// optional.
	/// </summary>
	private GameController gameController;
	private AudioController audioController;
	private GlobalManager globalManager;


	/// <summary>
	/// The references are cached when Unity calls Start, so any handler that fires before the
	/// object's first enabled frame would still see null fields.
	/// </summary>
	void Start(){
		Init ();
	}
	private void Init(){
		globalManager = GameObject.Find ("global_manager").GetComponent<GlobalManager>();
		gameController = GameObject.Find ("game_controller").GetComponent<GameController>();
		audioController = GameObject.Find ("audio_controller").GetComponent<AudioController>();

		// The lookup is kept in a local first because Find gives null when the object is absent,
		// and GetComponent would then be called on null.
		GameObject gameInterfaceNullCheck = GameObject.Find ("game_interface");
		if (gameInterfaceNullCheck != null) {
			gameInterface = gameInterfaceNullCheck.GetComponent<GameInterface> ();
		} else {
			gameInterface = null;
		}
	}

	/** WINDOW BONUS EVENT SHOW (START) */
	public void WindowBonusEventShow(){
		// The star effect is loaded from Resources and instantiated on every call, then parented
		// under windowBonusGame and centred there (localPosition zero after SetParent).
		GameObject fxStar = (GameObject)Instantiate(Resources.Load ("main_prefabs/other/fx_star"));
		fxStar.transform.SetParent(GetComponent<WindowBonus>().windowBonusGame.transform);
		fxStar.transform.localPosition = Vector3.zero;
		// The delayed Destroy removes the effect two seconds later, so repeated calls never pile
		// up stars for longer than that.
		Destroy(fxStar, 2);
		// Marks the bonus window as showing; WindowBonusEventShowEnd clears it again.
		gameController.isShowWindowBonus = true;
	}

	/** WINDOW BONUS EVENT SHOW (END) */
	public void WindowBonusEventShowEnd(){
		// The "static" trigger returns the window's Animator to its rest state before the flag is
		// cleared and the object is switched off.
		GetComponent<Animator> ().SetTrigger ("static");
		gameController.isShowWindowBonus = false;
		// Invoke finds the target by its method name on this component. Renaming
		// DelayWindowBonusEventShowEnd without changing this string means the object is never
		// deactivated, and the same holds for every Invoke in this class.
		Invoke ("DelayWindowBonusEventShowEnd", 0.1f);
	}
	private void DelayWindowBonusEventShowEnd(){
		gameObject.SetActive(false);				
	}		
	/** WINDOW BONUS RANGE EVENT SHOW (START) */
	public void WindowBonusRangeEventShow(){
		// Mirrors WindowBonusEventShow, but the effect is parented under windowBonusRangeGame and
		// the flag set is isShowWindowBonusRange.
		GameObject fxStar = (GameObject)Instantiate(Resources.Load ("main_prefabs/other/fx_star"));
		fxStar.transform.SetParent(GetComponent<WindowBonusRange>().windowBonusRangeGame.transform);
		fxStar.transform.localPosition = Vector3.zero;
		Destroy(fxStar, 2);
		gameController.isShowWindowBonusRange = true;
	}

	/** WINDOW BONUS RANGE EVENT SHOW (END) */
	public void WindowBonusRangeEventShowEnd(){
		// The same rest-trigger, flag-clear and deferred deactivation steps as the plain bonus
		// window, applied to the range variant.
		GetComponent<Animator> ().SetTrigger ("static");
		gameController.isShowWindowBonusRange = false;
		Invoke ("DelayWindowBonusRangeEventShowEnd", 0.1f);
	}
	private void DelayWindowBonusRangeEventShowEnd(){
		gameObject.SetActive(false);				
	}	

	/** DROP ANIM EVENT (END) */
	public void DropAnimEnd(){
		// The Animator is switched off first so it stops writing this transform, then a fixed
		// local position and a 180-degree Y turn are set by hand.
		GetComponent<Animator> ().enabled = false;
		transform.localPosition = new Vector3 (-2.25f, -2.43f, 0.5f);
		transform.localEulerAngles = new Vector3 (0f, -180f, 0f);
		// Once the pose is fixed, the body is made non-kinematic so physics takes over its motion
		// from that pose.
		GetComponent<Rigidbody2D>().isKinematic = false;
	}	

	/** SHOP CURRENT COINS TEXT FLY EVENT (END) */
	public void ShopCurrentCoinsTextFlyEventEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		// After the coin text's fly animation, the Animator goes back to rest and the lock is
		// released so input can resume.
		globalManager.Lock (false, "default");
	}

	/** SHOP BUTTON BUY CLICK EVENT (END) */
	public void ShopButtonBuyClickEventEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
	}	

	/** SHOP BALL SKIN LIGHT EVENT SHOW (END) */
	public void ShopBallSkinLightEventShowEnd(){
		// The two bools switch the light's Animator from the show state to the looping state;
		// ShopBallSkinLightEventHideEnd does the matching hide-to-static switch.
		GetComponent<Animator> ().SetBool ("isShow", false);	
		GetComponent<Animator> ().SetBool ("isLightLoop", true);	
	}	

	/** SHOP BALL SKIN LIGHT EVENT HIDE (END) */
	public void ShopBallSkinLightEventHideEnd(){
		GetComponent<Animator> ().SetBool ("isHide", false);	
		GetComponent<Animator> ().SetBool ("isStatic", true);	
	}			

	/** CAMERA SIZE EVENT */
	public void CameraSizeEventEnd(){
		// Works on the "main_camera" object found by name, not on this object, and looks it up
		// once for each of the two bool writes.
		GameObject.Find("main_camera").GetComponent<Animator> ().SetBool ("isSize", false);
		GameObject.Find("main_camera").GetComponent<Animator> ().SetBool ("isStatic", true);
	}	

	/** BALL FLY WIN (END) */
	public void BallFlyWinEnd(){
		// Opens the winning window through gameInterface without a null test, so this handler only
		// works in a scene that has game_interface.
		gameInterface.windowWinning.GetComponent<WindowWinning>().WindowWinningShow();
	}		

	/** TUTORIAL HAND EVENT (END) */
	public void TutorialHandEventShowEnd(){
		// Once the hand has shown, its Animator is sent on to the "loop" trigger;
		// TutorialHandEventHideEnd sends it back to "static".
		GetComponent<Animator> ().SetTrigger ("loop");
	}
	public void TutorialHandEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
	}		

	/** WINDOW TUTORIAL EVENT */
	public void WindowTutorialEventShowEnd(){
		// Of the listed tutorial steps, only "click_proportion" changes anything: it enables
		// clicks on the ball area. Every step, listed or not, then reaches the unlock and
		// flag-clear below.
		if (gameController.eventsTutorial.current_event == "start") {
			
		} else if (gameController.eventsTutorial.current_event == "click_proportion") {
			gameController.isBallAreaClickEnable = true;
		} else if (gameController.eventsTutorial.current_event == "leagues_open") {

		} else if (gameController.eventsTutorial.current_event == "leagues_top") {
			
		} else if (gameController.eventsTutorial.current_event == "btn_everyplay") {
			
		}				

		globalManager.Lock (false, "WindowEvent.cs WindowTutorialEventShowEnd");
		// Clearing is_anim_active between the two Lock(false) calls marks the tutorial window
		// animation as finished. The first call carries this method's tag string and the second
		// the usual "default".
		gameController.eventsTutorial.is_anim_active = false;
		globalManager.Lock (false, "default");
	}
	public void WindowTutorialEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		// The tutorial window is switched off through the Tutorial component on the game
		// controller object, not through this object.
		gameController.GetComponent<Tutorial>().windowTutorial.SetActive(false);

		// A pipe hint froze the ball (Tutorial.TutorialShowFixed): its close releases it.
		if (gameController.eventsTutorial.current_event.StartsWith ("touch_")) {
			// All three steps are needed to undo a pipe hint's freeze: the static flag, the ball's
			// own body and its bottom body are each set non-kinematic again.
			gameController.isBallStatic = false;
			gameController.ball.GetComponent<Rigidbody2D> ().isKinematic = false;
			gameController.ball.GetComponent<Ball> ().ballBottomRigidbody.isKinematic = false;
		}

		// Every branch clears is_anim_active and empties current_event, so the next tutorial
		// starts from a blank step. Only "leagues_rewards" goes on to show a further step.
		if (gameController.eventsTutorial.current_event == "leagues_open") {
			gameController.eventsTutorial.is_anim_active = false;
			gameController.eventsTutorial.current_event = string.Empty;		
		} else if (gameController.eventsTutorial.current_event == "leagues_rewards") {
			gameController.eventsTutorial.is_anim_active = false;
			gameController.eventsTutorial.current_event = string.Empty;		
		
			Debug.LogWarning("ЗДЕСЬ ТУТОРИАЛ на награду в Лигах");
			// current_event is already empty when this runs, so CheckTutorialShow gets
			// "leagues_top" as its only input for the chained step.
			gameController.GetComponent<Tutorial>().CheckTutorialShow("leagues_top");
		} else {
			gameController.eventsTutorial.is_anim_active = false;
			gameController.eventsTutorial.current_event = string.Empty;		
		}

		globalManager.Lock (false, "default");
	}		

	/** UPDATE PRICE ANIM (START/END) */
	public void UpdatePriceAnim(){
	}
	public void UpdatePriceAnimEnd(){
		// Acts on the buy button found by name in the skin shop, not on this object; its Animator
		// is returned to "static".
		GameObject.Find("window_shopskin_button_buy").GetComponent<Animator>().SetTrigger ("static");
	}	
	/** UPDATE NAME SKIN ANIM (END) */
	public void UpdateNameSkinAnimEnd(){
		// As with the price, the skin name label is found by name and its Animator reset to
		// "static".
		GameObject.Find("window_shopskin_name_skin").GetComponent<Animator>().SetTrigger("static");
	}		

	/** BALL SHOW EVENT (END) */
	public void BallShowEventEnd(){		
    
        // && binds tighter than ||, so the test reads (global tutorial 0 and field 0 equal to 1)
        // or (global tutorial 1). With global 0 and field 0 still 0 the lock is not released here,
        // and the "start" tutorial below runs instead.
        if(globalManager.GetIsGlobalTutorial() == 0 && globalManager.GetTutorialField(0) == 1 ||
        globalManager.GetIsGlobalTutorial() == 1){
            globalManager.Lock(false, "default");
        }
        
		// This is the only combination the check above leaves locked: global tutorial flag 0 and
		// tutorial field 0 not yet set.
		if (globalManager.GetTutorialField(0) == 0 && globalManager.GetIsGlobalTutorial() == 0) {
			gameController.eventsTutorial.current_event = "start";
			// The second argument's Y works out to -34 - 20 = -54. The current_event string is set
			// just before the call so later tutorial handlers see "start".
			gameController.GetComponent<Tutorial> ().TutorialShowFixed ("start", new Vector2(48.0f, -34f - 20f), new Vector2(0f, 62f), false, new Vector2(0f, 0f), new Vector3(0f, 0f, 0f));
		}
		// Setting isGameActive and clearing isBallBoom is what starts play once the ball has
		// appeared, whether or not a tutorial was opened.
		gameController.isGameActive = true;
		gameController.isBallBoom = false;
		// Play begins: the run is recorded while the record setting is on (stopped at the burst);
		// a recording left paused when the level was left from the pause window is stopped first.
		if (globalManager.GetComponent<SettingsSerialization> ().GetIsRecordOn () == 1) {
			EveryplayController everyplay = globalManager.GetComponent<EveryplayController> ();
			if (everyplay.IsEveryplayRecording ()) {
				everyplay.EveryplayStopRecording ();
			}
			everyplay.EveryplayStartRecording ();
		}

		// A pending continue turns into isAfterContinue exactly once, here, so later code can tell
		// a resumed run from a fresh one.
		if (gameController.isContinue) {
			gameController.isContinue = false;
			gameController.isAfterContinue = true;
		}
	}
	public void BallExplosionEventEnd(){
		// The exploded ball is moved to Y -50, away from the play area, before its Animator is
		// reset and the controller is told the burst animation has ended.
		gameObject.transform.position = new Vector3 (0f, -50f, 0f);	
		GetComponent<Animator> ().SetTrigger ("static");
		gameController.BoomBallAnimEnd();
	}	
	private void DelayBallExplosionEventEnd(){
		gameObject.SetActive (false);
	}	

	/** TUTORIAL EVENT */
	public void TutorialEventShowEnd(){
		if (gameController.eventsTutorial.current_event == "click_proportion") {
		}
	}
	public void TutorialEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
	}		

	/** TUTORIAL EVENT BALL */
	public void TutorialBallShellEventStartEnd(){
		// current_event is set before the hint is shown so that WindowTutorialEventShowEnd, seeing
		// "click_proportion", turns on ball-area clicks.
		gameController.eventsTutorial.current_event = "click_proportion";
		gameController.GetComponent<Tutorial> ().TutorialShowFixed ("click_proportion", new Vector2 (0f, -40f), new Vector2 (0f, 77f), false, new Vector2 (0f, 0f), new Vector3 (0f, 0f, 0f));
	}	

	/** BALL BOARD EVENT INPUT-OUTPUT */
	public void BallBoardEventInputEnd(string direction){
		// direction is used as a prefix of every trigger name and as a suffix of
		// "board_ball_move_" object names. A direction value d needs triggers such as d + "_show",
		// d + "_hide", d + "_static", d + "_output" and d + "_output_game" to exist.
		GameObject.Find ("camera_target_small").GetComponent<Animator>().SetTrigger(direction + "_show");
	}
	public void BallBoardEventOutputEnd(string direction){
		// On the way out of the board the ball's move into the secret room is finished by the
		// controller, keyed by the same direction.
		gameController.BallMoveToSecretRoomEnd (direction);
	}

	/** BALL BOARD EVENT INPUT-OUTPUT GAME */
	public void BallBoardEventInputGameEnd(string direction){
		// The game-bound input uses the "_hide" trigger on the same camera target whose "_show"
		// trigger BallBoardEventInputEnd uses.
		GameObject.Find ("camera_target_small").GetComponent<Animator>().SetTrigger(direction + "_hide");
	}
	public void BallBoardEventOutputGameEnd(string direction){
		// The controller finishes the ball's move back to the game, then the matching board object
		// returns to its direction's "_static" state.
		gameController.BallMoveToGameEnd (direction);
		GameObject.Find ("board_ball_move_" + direction).GetComponent<Animator> ().SetTrigger (direction + "_static");
	}	

	/** CAMERA SECRET ROOM EVENT (END) */
	public void CameraSecretRoomEventShowEnd(string direction){
		// After the camera reaches the secret room, the board object for that direction is sent
		// its "_output" trigger.
		GameObject.Find ("board_ball_move_" + direction).GetComponent<Animator> ().SetTrigger (direction + "_output");
	}		
	public void CameraSecretRoomEventHideEnd(string direction){
		// Leaving the room sets both objects at once: the camera target rests with "_static" and
		// the board gets "_output_game" for the trip back.
		GameObject.Find ("camera_target_small").GetComponent<Animator> ().SetTrigger (direction + "_static");
		GameObject.Find ("board_ball_move_" + direction).GetComponent<Animator> ().SetTrigger (direction + "_output_game");
	}

	/** CAMERA SECRET ROOM EVENT (UPDATE) */
	public void CameraSecretRoomUpdate(string direction){
		// The camera is placed at X 0 and Z 0 with only the controller's correction offset on Y,
		// and the main water glow is hidden. CameraGameUpdate shows the glow again.
		Vector3 position = new Vector3 (0f, gameController.cameraCorrectionPosY, 0f);
		GameObject.Find ("main_camera").transform.localPosition = position;
		GameObject.Find ("water_glow_main").GetComponent<SpriteRenderer>().enabled = false;
	}
	public void CameraGameUpdate(string direction){
		GameObject.Find ("water_glow_main").GetComponent<SpriteRenderer>().enabled = true;
	}	

	/** WINDOW LOSING EVENT */
	public void WindowLosingEventShowEnd(){
        
		// The death count picks the tutorial, and the first test wins. With 12 deaths and field 4
		// still 0, "leagues_open" is chosen; "btn_everyplay" comes up only after field 4 is set
		// and at least 10 deaths.
		int countDeath = globalManager.GetTutorialCountDeath ();

        
		if (countDeath >= 5 && globalManager.GetTutorialField(4) == 0) {
			// A tutorial is offered only when no earlier window scene is recorded. When one is, or
			// no tutorial fits, the lock is released here instead, and in the tutorial branches it
			// is left to the tutorial code.
			if (globalManager.GetLastWindowScene () == string.Empty) {
				gameController.GetComponent<Tutorial> ().CheckTutorialShow ("leagues_open");
			} else {
				globalManager.Lock (false, "default");
			}
		} else if (countDeath >= 10 && globalManager.GetTutorialField(7) == 0) {
			if (globalManager.GetLastWindowScene () == string.Empty) {
				gameController.GetComponent<Tutorial> ().CheckTutorialShow ("btn_everyplay");
			} else {
				globalManager.Lock (false, "default");
			}
		} else {
			globalManager.Lock (false, "default");
		}

        
		// The recorded last window scene is cleared whichever branch ran, so the next losing
		// window tests against an empty value.
		globalManager.SetLastWindowScene (string.Empty);
	}
	public void WindowLosingEventHideEnd(){
		// Unlike most hide handlers, this one deactivates the window at once. isClickRestartButton
		// on gameInterface then chooses between restarting and continuing the level.
		globalManager.windowActive = "empty";
		GetComponent<Animator> ().SetTrigger ("static");
		gameObject.SetActive(false);
		if (gameInterface.isClickRestartButton) {
			gameController.RestartLevel ();
		} else {
			gameController.ContinueLevel ();
		}
	}
	public void WindowLosingSettingsGroupEventShowEnd(){
		globalManager.Lock (false, "default");
	}	
	public void WindowLosingSettingsGroupEventHideEnd(){
		// The group rests, the lock is released, and the object is switched off 0.1 s later
		// through the delayed method below.
		GetComponent<Animator> ().SetTrigger ("static");
		globalManager.Lock (false, "default");
		Invoke ("DelayWindowLosingSettingsGroupEventHideEnd", 0.1f);
	}
	private void DelayWindowLosingSettingsGroupEventHideEnd(){
		gameObject.SetActive(false);					
	}	

	/** WINDOW WINNING EVENT */
	public void WindowWinningEventShowEnd(){
		// Once the winning window is fully shown, the finish-zone flag is dropped and the ball
		// reset before input is unlocked.
		gameController.isFinishZone = false;
		gameController.FinishLevelResetBall ();
		globalManager.Lock (false, "default");
	}
	public void WindowWinningEventHideEnd(){
		// Closing the winning window clears windowActive, puts board_final_ball from flying back
		// to static, and always restarts the level.
		globalManager.windowActive = "empty";
		GetComponent<Animator> ().SetTrigger ("static");
		gameObject.SetActive(false);
		GameObject.Find ("board_final_ball").GetComponent<Animator>().SetBool ("isFly", false);
		GameObject.Find ("board_final_ball").GetComponent<Animator>().SetBool ("isStatic", true);
		gameController.RestartLevel ();
	}	

	/** WINDOW INFO EVENT */
	public void WindowInfoEventShowEnd(){
        
		// The scene is chosen by substring, so any scene name containing "level" takes this
		// branch, and "level" is tested before "leagues".
		if (SceneManager.GetActiveScene ().name.Contains ("level")) {
            
			Debug.Log ("[WindowInfoEventShowEnd] window in queue -> " + globalManager.queueWindowName [0]);
			// The last active queued window name decides the reward. A name containing "league_up"
			// pays coins for prevTopPlace, one containing "server_rewards" pays from the buffered
			// league and place, and anything else just releases the lock.
			if (globalManager.queueLastActiveWindowName.Contains ("league_up")) {
				gameController.AddCoinsAfterUpdateLeagues (globalManager.prevTopPlace);
			} else if (globalManager.queueLastActiveWindowName.Contains ("server_rewards")) {
				gameController.AddCoinsAfterGetServerRewards (globalManager.GetBufferServerLeague(), globalManager.GetBufferServerTopPlace());
			} else {
				globalManager.Lock (false, "default");
			}
		} else if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
            
			GameObject windowInfoNullCheck = GameObject.Find ("window_info");
			if (windowInfoNullCheck != null) {
				// In the leagues scene the window's own type decides instead. Only
				// "server_rewards" pays coins, and if window_info is not found nothing is called,
				// including no unlock.
				string typeWindow = windowInfoNullCheck.GetComponent<WindowInfo> ().GetTypeWindow ();
				if (typeWindow == "server_rewards") {
					gameController.AddCoinsAfterGetServerRewards (globalManager.GetBufferServerLeague(), globalManager.GetBufferServerTopPlace());
				} else {
                
					globalManager.Lock (false, "default");
				}
			}
		}
	}	
	public void WindowInfoEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		if (SceneManager.GetActiveScene ().name.Contains ("level")) {
			// An empty head of the queue means no window follows. windowActive is then restored to
			// "window_losing" when the losing window is still open underneath. Otherwise the next
			// queued window opens.
			if (globalManager.queueWindowName [0] == string.Empty) {
				globalManager.windowActive = "empty";
				globalManager.Lock (false, "default");
				if (gameInterface.windowLosing.activeSelf) {
					globalManager.windowActive = "window_losing";	
				}
			} else {
				gameInterface.CheckQueueWindows ();
			}
		} else if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			globalManager.Lock (false, "default");
		}

		// The window is switched off 0.1 s later for both scene kinds, after the queue or the lock
		// has been handled.
		Invoke ("DelayWindowInfoEventHideEnd", 0.1f);
	}		
	private void DelayWindowInfoEventHideEnd(){
		gameObject.SetActive(false);			
	}	

	/** WINDOW NETWORK ERROR EVENT */
	public void WindowNetworkErrorEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void WindowNetworkErrorEventHideEnd(){
		// The deferred deactivation is scheduled first but still runs only after this method
		// returns and 0.1 s have passed.
		Invoke ("DelayWindowNetworkErrorEventHideEnd", 0.1f);

		// In the leagues scene an open window_leagues leads straight into its auth window: the
		// lock is taken again and the auth window is activated and sent "show". In other scenes
		// the lock is simply released.
		if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			GameObject windowLeaguesNullCheck = GameObject.Find ("window_leagues");
			if (windowLeaguesNullCheck != null) {
				globalManager.Lock (true, "default");
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().windowAuth.SetActive (true);
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().windowAuth.GetComponent<Animator> ().SetTrigger ("show");
			}
		} else {
			globalManager.Lock (false, "default");
		}
	}
	private void DelayWindowNetworkErrorEventHideEnd(){
		gameObject.SetActive(false);					
	}			

	/** WINDOW PAUSE EVENT */
	public void WindowPauseEventPreShowEnd(){
		// The pre-show and pre-hide handlers switch off the Animators of the pause window's five
		// buttons, and the show and hide ends switch them back on, so the buttons' own animations
		// are held while the window moves.
		GetComponent<WindowPause> ().windowPauseButtonIcon.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonLeagues.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonSettings.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonSkins.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonReplay.GetComponent<Animator>().enabled = false;
	}	
	public void WindowPauseEventShowEnd(){
		GetComponent<WindowPause> ().windowPauseButtonIcon.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonLeagues.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonSettings.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonSkins.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonReplay.GetComponent<Animator>().enabled = true;
		globalManager.Lock (false, "default");
	}	
	public void WindowPauseEventPreHideEnd(){
		GetComponent<WindowPause> ().windowPauseButtonIcon.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonLeagues.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonSettings.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonSkins.GetComponent<Animator>().enabled = false;
		GetComponent<WindowPause> ().windowPauseButtonReplay.GetComponent<Animator>().enabled = false;
	}

	public void WindowPauseEventHideEnd(){
		GetComponent<WindowPause> ().windowPauseButtonIcon.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonLeagues.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonSettings.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonSkins.GetComponent<Animator>().enabled = true;
		GetComponent<WindowPause> ().windowPauseButtonReplay.GetComponent<Animator>().enabled = true;
		// The pause text's gradient alpha is put back to 1 as part of returning the window to its
		// static state.
		GetComponent<WindowPause> ().windowPauseText.GetComponent<GradientSprite> ().globalAlpha = 1f;
		GetComponent<Animator> ().SetBool ("isHide", false);
		GetComponent<Animator> ().SetBool ("isStatic", true);

		// A paused recording is resumed before GamePauseOffEnd, so recording carries on from the
		// moment play resumes.
		if (globalManager.GetComponent<EveryplayController> ().IsEveryplayPaused ()) {
			globalManager.GetComponent<EveryplayController> ().EveryplayResumeRecording ();
		}

		gameController.GamePauseOffEnd ();
		Invoke ("DelayWindowPauseEventHideEnd", 0.1f);
	}		
	private void DelayWindowPauseEventHideEnd(){
		// The top panel is shown again in the same delayed step that switches the pause window
		// off.
		gameInterface.SetStateTopPanel (true);
		gameObject.SetActive(false);					
	}	
	public void WindowPauseSettingsGroupEventShowEnd(){
		globalManager.Lock (false, "default");
	}	
	public void WindowPauseSettingsGroupEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		globalManager.Lock (false, "default");
		Invoke ("DelayWindowPauseSettingsGroupEventHideEnd", 0.1f);
	}
	private void DelayWindowPauseSettingsGroupEventHideEnd(){
		gameObject.SetActive(false);					
	}			

	/** INTERFACE WINDOWS DARK (EVENT) */
	public void InterfaceWindowsDarkEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		Invoke ("DelayInterfaceWindowsDarkEventHideEnd", 0.1f);
	}
	private void DelayInterfaceWindowsDarkEventHideEnd(){
		gameObject.SetActive(false);					
	}

	/** INTERFACE BUTTON SETTINGS GROUP (EVENT) */
	public void InterfaceButtonSettingsGroupEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void InterfaceButtonSettingsGroupEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		globalManager.Lock (false, "default");

		// If play has already started, the settings button is disabled once its group has hidden.
		if (gameController.isStartClick) {
			gameInterface.EnableButtonSettings (false);
		}
		Invoke ("DelayInterfaceButtonSettingsGroupEventHideEnd", 0.1f);
	}
	private void DelayInterfaceButtonSettingsGroupEventHideEnd(){
		gameObject.SetActive(false);					
	}			

	/** WINDOW DAYLI QUEST EVENT */
	public void WindowDayliEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void WindowDayliEventHideEnd(){
		// typeWindowDailyQuest picks the next step: "get" and "done" hand over to the window
		// queue, "info" unlocks and resumes play, and any other value only clears windowActive and
		// schedules deactivation.
		globalManager.windowActive = "empty";
		GetComponent<Animator> ().SetTrigger ("static");
		Invoke ("DelayWindowDayliEventHideEnd", 0.1f);

		Debug.Log ("[WindowDayliEventHideEnd] value = "+ gameInterface.typeWindowDailyQuest);

		if (gameInterface.typeWindowDailyQuest == "get") {
			gameInterface.CheckQueueWindows ();
		} else if (gameInterface.typeWindowDailyQuest == "info") {
			globalManager.Lock (false, "default");
			gameInterface.EnableButtonDaily (true);

			// In the "info" case the path back depends on whether play had started: with it, the
			// pause button returns and normal unpause runs; without it, the daily-window variant
			// of unpause runs.
			if (gameController.isStartClick) {
				gameInterface.EnableButtonPause (true);
				gameController.GamePauseOffEnd ();
			} else {
				gameController.GamePauseOffEndForDailyWindow ();
			}
		} else if (gameInterface.typeWindowDailyQuest == "done") {
			gameInterface.CheckQueueWindows ();
		}
	}
	private void DelayWindowDayliEventHideEnd(){
		gameObject.SetActive(false);					
	}				

	/** WINDOW AUTH EVENT */
	public void WindowAuthEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void WindowAuthEventHideEnd(){
		// The auth window is switched off at once and unlocked, then a server auth request is made
		// through the RequestsController on the global manager.
		globalManager.windowActive = "empty";
		gameObject.SetActive(false);					
		globalManager.Lock (false, "default");
		globalManager.GetComponent<RequestsController> ().ServerAuth ();
	}	

	/** WINDOW WAITING EVENT */
	public void WindowWaitingEventShowEnd(){
		// The lock is taken on entry for every waiting type, so input stays blocked while the ad,
		// login or share runs.
		globalManager.Lock (true, "default");
        
		// Exact matches are tested for the ad types, then substring tests for "auth" and "share".
		// "auth_vk" goes to VKHandler, while any other value containing "auth" goes to FBHandler.
		if (gameController.typeWaiting == "ads") {
			
			globalManager.Lock (true, "default");
			Debug.Log ("CheckShowRewardedVideo");
			globalManager.GetComponent<RewardsAds> ().CheckShowRewardedVideo ();

		} else if (gameController.typeWaiting == "ads_continue") {
			
			globalManager.Lock (true, "default");
			Debug.Log ("CheckShowRewardedVideo Continue");
			globalManager.GetComponent<RewardsAds> ().CheckShowRewardedVideo ();
		} else if (gameController.typeWaiting.Contains ("auth")) {
            
			if (gameController.typeWaiting == "auth_vk") {
				
				GameObject socialControllerNullCheck = GameObject.Find ("social_controller");
				if (socialControllerNullCheck != null) {
					socialControllerNullCheck.GetComponent<VKHandler> ().LoginManual ();
				}
			} else {
				GameObject socialControllerNullCheck = GameObject.Find ("social_controller");
				if (socialControllerNullCheck != null) {
					socialControllerNullCheck.GetComponent<FBHandler> ().LoginManual ();
				}
			}
		} else if (gameController.typeWaiting.Contains ("share")) {
            
			gameController.SharePost ();
		}
	}
	public void WindowWaitingEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		Invoke ("DelayWindowWaitingEventHideEnd", 0.1f);
        
                
		// A recorded connection failure takes priority: the network error window is shown and
		// typeWaiting is left as it was, since it is cleared only in the branch below.
		if (globalManager.typeConnectionFailed != string.Empty) {
			gameController.WindowNetworkErrorEventShow (globalManager.typeConnectionFailed);	
		} else {
            
			if (gameController.typeWaiting.Contains ("auth")) {
				
				// A finished sign-in marks a first client run, copies the buffered players into
				// storage, sends a server auth and unlocks. It then either loads the level from
				// the login scene or refreshes the losing window's player list in a level scene.
				globalManager.isClientFirstRun = true;
				globalManager.SetPlayersStorageFromBuffer ();
				globalManager.GetComponent<RequestsController> ().ServerAuth ();
				globalManager.Lock (false, "default");
				if (SceneManager.GetActiveScene ().name.Contains ("login")) {
					// As Login.Play does for a guest, the first sign-in starts the server-time requests.
					globalManager.GetComponent<RequestsController> ().GetServerTime ();
					// The target scene is stored with SetLoadLevel before the "loading" scene is
					// opened. The same pair of calls is used for every scene change in this class.
					globalManager.SetLoadLevel ("level");
					SceneManager.LoadScene ("loading");
				} else if (SceneManager.GetActiveScene ().name.Contains ("level")) {
					gameController.WindowLosingListPlayerEnable ();
				}
			} else if (gameController.typeWaiting == "ads") {
				
				// Both ad types count the video as shown when rewarded ads are available. On
				// failure each calls its own handler: RewardedVideoFail for "ads" and
				// RewardedVideoContinueFail for "ads_continue".
				if (gameController.GetIsRewardsAdsAvailable ()) {
					gameController.RewardedVideoShown ();
				} else {
					gameController.RewardedVideoFail ();
				}
			} else if (gameController.typeWaiting == "ads_continue") {
				
				if (gameController.GetIsRewardsAdsAvailable ()) {
					gameController.RewardedVideoShown ();
				} else {
					gameController.RewardedVideoContinueFail ();
				}
			} else if (gameController.typeWaiting == "share") {
				
				gameController.SharePostStatus ();
			}
			// typeWaiting is emptied after any handled type so the next waiting window starts
			// clean.
			gameController.typeWaiting = string.Empty;
		}
	}		
	private void DelayWindowWaitingEventHideEnd(){
		gameObject.SetActive(false);					
	}	

	/** WINDOW SHOPSKIN WAITING EVENT */
	public void WindowShopskinWaitingEventShowEnd(){
		// The lock is held while ShopButtonBuy runs on the skin shop, and the hide end below calls
		// ShopPurchaseEnd on the same window.
		globalManager.Lock (true, "default");
		GameObject windowShopskinNullCheck = GameObject.Find ("window_shopskin");
		if (windowShopskinNullCheck != null) {
			windowShopskinNullCheck.GetComponent<WindowShopSkin> ().ShopButtonBuy ();	
		}
	}
	public void WindowShopskinWaitingEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		
		GameObject windowShopskinNullCheck = GameObject.Find ("window_shopskin");
		if (windowShopskinNullCheck != null) {
			windowShopskinNullCheck.GetComponent<WindowShopSkin> ().ShopPurchaseEnd ();
		}

		Invoke ("DelayWindowShopskinWaitingEventHideEnd", 0.1f);
	}		
	private void DelayWindowShopskinWaitingEventHideEnd(){
		gameObject.SetActive(false);					
	}	

	/** WINDOW TIMEOUT EVENT */
	public void WindowTimeoutEventShowEnd(){
		// The timeout window keeps the lock held once shown, and its hide end clears windowActive
		// and releases it.
		globalManager.Lock (true, "default");

	}
	public void WindowTimeoutEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		globalManager.windowActive = "empty";
		globalManager.Lock (false, "default");
	}	
	/** WINDOW BOXSKIN EVENT */
	public void WindowBoxSkinShowEnd(){
		// The box window's show object is swapped for its static object, the skin controller is
		// put into "static", and then the open button appears.
		globalManager.Lock (false, "default");

		GameObject windowBoxskinNullCheck = GameObject.Find ("window_boxskin");
		if (windowBoxskinNullCheck != null) {
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().boxAnimShow.SetActive (false);
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().boxAnimStatic.SetActive (true);
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().boxAnimSkinController.GetComponent<Animator> ().SetTrigger ("static");
		}

		GameObject.Find ("window_boxskin").GetComponent<WindowBoxskin> ().windowBoxskinButtonOpen.SetActive (true);
	}
	public void WindowBoxskinPriceEventHideEnd(){

		GameObject windowBoxskinNullCheck = GameObject.Find ("window_boxskin");
		if (windowBoxskinNullCheck != null) {
			// Both get buttons are activated before the first one receives its "show" trigger.
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().windowBoxskinButtonGet.SetActive (true);
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().windowBoxskinButtonGetball.SetActive (true);
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().windowBoxskinButtonGet.GetComponent<Animator> ().SetTrigger ("show");
		}
	}	

	/** WINDOW BOXSKIN BUTTON GET EVENT */
	public void WindowBoxskinButtonGetEventShowEnd(){
		globalManager.Lock (false, "default");
		GetComponent<Animator> ().SetTrigger ("static");

	}
	public void WindowBoxSkinOpenEnd(){
		// The lock is released and then taken again just before the price panel's "hide" trigger,
		// so input stays blocked while that panel hides.
		globalManager.Lock (false, "default");

		GameObject windowBoxskinNullCheck = GameObject.Find ("window_boxskin");
		if (windowBoxskinNullCheck != null) {
			// After opening, the open-animation object is replaced by the final static box and the
			// skin controller goes to "fin_static".
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().boxAnimOpen.SetActive (false);
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().boxAnimFinStatic.SetActive (true);
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().boxAnimSkinController.GetComponent<Animator> ().SetTrigger ("fin_static");

			globalManager.Lock (true, "default");
			windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().windowBoxskinPrice.GetComponent<Animator> ().SetTrigger ("hide");
		}
	}

	/** WINDOW CHEST EVENT */
	public void WindowChestShowEnd(){

		// The chest steps through three stages, each swapping one animation object for a static
		// one and revealing the next button: show leads to open, open to get crystals, and get to
		// exit.
		GameObject windowChestNullCheck = GameObject.Find ("window_chest");
		if (windowChestNullCheck != null) {
			WindowChest windowChest = windowChestNullCheck.GetComponent<WindowChest> ();
			windowChest.chestAnimShow.SetActive (false);
			windowChest.chestAnimStatic.SetActive (true);
			windowChest.chestAnimController.GetComponent<Animator> ().SetTrigger ("static");
			windowChest.windowChestButtonOpen.SetActive (true);
		}

		// The lock is released even when window_chest is not found, so a missing window never
		// leaves input blocked.
		globalManager.Lock (false, "default");
	}
	public void WindowChestOpenEnd(){

		GameObject windowChestNullCheck = GameObject.Find ("window_chest");
		if (windowChestNullCheck != null) {
			WindowChest windowChest = windowChestNullCheck.GetComponent<WindowChest> ();
			windowChest.chestAnimOpen.SetActive (false);
			windowChest.chestAnimStaticFin.SetActive (true);
			windowChest.chestAnimController.GetComponent<Animator> ().SetTrigger ("static_fin");
			windowChest.windowChestButtonGetcrystals.SetActive (true);
		}

		globalManager.Lock (false, "default");
	}	
	public void WindowChestGetEnd(){

		GameObject windowChestNullCheck = GameObject.Find ("window_chest");
		if (windowChestNullCheck != null) {
			WindowChest windowChest = windowChestNullCheck.GetComponent<WindowChest> ();
			windowChest.chestAnimGet.SetActive (false);
			windowChest.chestAnimStaticAfterGet.SetActive (true);
			windowChest.chestAnimController.GetComponent<Animator> ().SetTrigger ("static_after_get");
			windowChest.windowChestButtonExit.SetActive (true);

			// After the crystals are taken, the chest window's own timer close is started, and the
			// exit button is shown.
			windowChest.ChestTimerWindowClose ();
		}

		globalManager.Lock (false, "default");
	}		

	/** WINDOW CHEST EVENT > COINS PRICE FLY (END) **/
	public void WindowChesteventCoinsPriceFlyEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
	}		

	/** FISH EVENT (END) */
	public void FishEventJumpEnd(){
		// The jump object is reset to "start" and switched off, and the static fish is shown again
		// at normal Animator speed.
		GetComponent<Animator> ().SetTrigger ("start");
		gameObject.SetActive (false);	

		GameObject fish = GameObject.Find ("fish");
		fish.GetComponent<Fish> ().fishStatic.SetActive (true);
		fish.GetComponent<Animator> ().speed = 1;
		// Clearing isStartJump on the fish collider's WaterFish allows the next jump to start.
		fish.GetComponent<Fish> ().fishCollider.GetComponent<WaterFish> ().isStartJump = false;
	}

	/** FROG EVETN (END) */
	public void FrogEventTongueEnd(){

	}		

	/**========================================================
	 * WINDOW REWARDS CRYSTAL EVENT
	 * ========================================================*/
	public void WindowRewardsCrystalEventShowEnd(){

		// In a level scene, isStartWindowRewardsCrystalGet makes the pickup run only once until
		// WindowRewardsCrystalEventGetEnd clears it. A second call while it is set returns without
		// taking the lock.
		if (SceneManager.GetActiveScene ().name.Contains ("level")) {
			if (gameInterface.isStartWindowRewardsCrystalGet) {
				return;
			}
			gameInterface.isStartWindowRewardsCrystalGet = true;

			globalManager.Lock (true, "default");
			audioController.PlayAudio ("getRewardsCrystal", "sfx", false);
			GetComponent<Animator> ().SetTrigger ("get");
			gameInterface.windowRewardsCrystal.GetComponent<WindowRewardsCrystal> ().StartAnim ();
		} else if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			// The leagues scene runs the same steps on the window_leagues copy of the flag and of
			// the rewards window, and does nothing if window_leagues is absent.
			GameObject windowLeaguesNullCheck = GameObject.Find ("window_leagues");
			if (windowLeaguesNullCheck != null) {
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().isStartWindowRewardsCrystalGet = true;

				globalManager.Lock (true, "default");
				audioController.PlayAudio ("getRewardsCrystal", "sfx", false);
				GetComponent<Animator> ().SetTrigger ("get");
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().windowRewardsCrystal.GetComponent<WindowRewardsCrystal> ().StartAnim ();
			}
		}
	}
	public void WindowRewardsCrystalUnlockGet(){
		globalManager.Lock (false, "default");
	}	
	/// <summary>
	/// The actual crystal grant is left to whichever object owns the rewards window in the current
	/// scene: gameInterface in a level, WindowLeagues in the leagues scene.
	/// </summary>
	public void WindowRewardsCrystalGetShell(){
		if (SceneManager.GetActiveScene ().name.Contains ("level")) {
			gameInterface.WindowRewardsCrystalGet ();
		} else if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			GameObject windowLeaguesNullCheck = GameObject.Find ("window_leagues");
			if (windowLeaguesNullCheck != null) {
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().WindowRewardsCrystalGet ();
			}
		}
	}	
	/// <summary>
	/// The pickup flag is cleared for the current scene's owner, the rewards window (not this
	/// object) is switched off 0.1 s later, and the lock is released.
	/// </summary>
	public void WindowRewardsCrystalEventGetEnd(){
		GetComponent<Animator> ().SetTrigger ("static");


		if (SceneManager.GetActiveScene ().name.Contains ("level")) {
			gameInterface.isStartWindowRewardsCrystalGet = false;
		} else if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			GameObject windowLeaguesNullCheck = GameObject.Find ("window_leagues");
			if (windowLeaguesNullCheck != null) {
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().isStartWindowRewardsCrystalGet = false;
			}
		}

		Invoke ("DelayWindowRewardsCrystalEventGetEnd", 0.1f);
		globalManager.Lock (false, "default");
	}

	private void DelayWindowRewardsCrystalEventGetEnd(){
		if (SceneManager.GetActiveScene ().name.Contains ("level")) {
			gameInterface.windowRewardsCrystal.SetActive(false);
		} else if (SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			GameObject windowLeaguesNullCheck = GameObject.Find ("window_leagues");
			if (windowLeaguesNullCheck != null) {
				windowLeaguesNullCheck.GetComponent<WindowLeagues> ().windowRewardsCrystal.SetActive(false);
			}
		}
	}	

	/** WINDOW SUPPORT EVENT > SHOW/HIDE (END) **/
	public void WindowSupportEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void WindowSupportEventHideEnd(){
		// Closing the support window clears windowActive, then rests the Animator and switches the
		// window off 0.1 s later.
		globalManager.windowActive = "empty";
		GetComponent<Animator> ().SetTrigger ("static");

		Invoke ("DelayWindowSupportEventHideEnd", 0.1f);
	}

	private void DelayWindowSupportEventHideEnd(){
		gameObject.SetActive (false);
	}	

	/** WINDOW POSTMESSAGE > SHOW/HIDE (END) **/
	public void WindowPostmessageEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	/// <summary>
	/// The postmessage window rests and unlocks, with deactivation deferred by 0.1 s.
	/// </summary>
	public void WindowPostmessageEventHideEnd(){
		GetComponent<Animator> ().SetTrigger ("static");
		globalManager.Lock (false, "default");

		Invoke ("DelayWindowPostmessageEventHideEnd", 0.1f);
		Debug.Log ("WindowPostmessageEventHideEnd " + globalManager.windowActive);

	}

	private void DelayWindowPostmessageEventHideEnd(){
		gameObject.SetActive (false);
	}	

	/** WINDOW CONTINUE EVENT (END) **/
	public void WindowContinueEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void WindowContinueEventHideEnd(){
		// If continue was chosen, the level resumes. Otherwise the next queued window opens.
		// BallShowEventEnd later turns isContinue into isAfterContinue.
		if (gameController.isContinue) {
			gameController.ContinueLevel ();
		} else {
			gameInterface.CheckQueueWindows ();
		}
		GetComponent<Animator> ().SetTrigger ("static");

		Invoke ("DelayWindowContinueEventHideEnd", 0.1f);
		globalManager.Lock (false, "default");
	}

	private void DelayWindowContinueEventHideEnd(){
		gameObject.SetActive (false);
	}


	/** WINDOW ACTION EVENT */
	public void WindowActionEventShowEnd(){
		globalManager.Lock (false, "default");
	}
	public void WindowActionEventHideEnd(){
		// The settings window, if present, fades its action panel before this object is switched
		// off 0.1 s later.
		GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
		if (windowSettingsNullCheck != null) {			
			windowSettingsNullCheck.GetComponent<WindowSettings> ().IWindowActionFade ();
		}

		Invoke ("DelayWindowActionEventHideEnd", 0.1f);
	}

	private void DelayWindowActionEventHideEnd(){
		gameObject.SetActive (false);
	}		

	/** BUTTON DOWN ANIM EVENT */
	public void ButtonDownAnimEventStart(){
		// Every button takes the lock when pressed except interface_button_settings, which takes
		// it later in ButtonDownAnimEventEnd.
		if (gameObject.name != "interface_button_settings") {
			globalManager.Lock (true, "default");
		}
	}
	/// <summary>
	/// The generic release applies to every button except the three settings toggles, which rest
	/// and unlock inside their own branches. Buttons not named below, such as
	/// window_info_button_ok, get only this rest trigger and unlock.
	/// </summary>
	public void ButtonDownAnimEventEnd(){
		if (gameObject.name != "window_losing_button_settings" && 
			gameObject.name != "interface_button_settings" && 
			gameObject.name != "window_pause_button_settings") {
			GetComponent<Animator> ().SetTrigger ("static");
			globalManager.Lock (false, "default");
		}

		if (gameObject.name == "interface_button_settings") {
			Debug.Log ("interface_button_settings gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
			// The lock is held while the interface settings group shows or hides, and
			// InterfaceButtonSettingsGroupEventShowEnd and HideEnd above both release it.
			globalManager.Lock(true, "default");
			// isButtonSettingDown chooses the direction: true opens the settings group, false
			// rests the button and closes the group.
			if (gameController.isButtonSettingDown) {
				Debug.Log ("InterfaceButtonSettingsGroupShow");
				gameInterface.interfaceButtons.GetComponent<InterfaceButtons> ().InterfaceButtonSettingsGroupShow ();
			} else {
				Debug.Log ("InterfaceButtonSettingsGroupHide");
				GetComponent<Animator> ().SetTrigger ("static");
				gameInterface.interfaceButtons.GetComponent<InterfaceButtons> ().InterfaceButtonSettingsGroupHide ();
			}
		} else if (gameObject.name == "interface_button_settings_music") {
			gameController.MusicChangeState ();	
		} else if (gameObject.name == "interface_button_settings_sound") {
			gameController.SoundChangeState ();	
		} else if (gameObject.name == "interface_button_settings_record") {
			gameController.RecordChangeState ();	
		} else if (gameObject.name == "interface_button_settings_everyplay") {
			globalManager.GetComponent<EveryplayController> ().EveryplayShowMenu();	
		} else if (gameObject.name == "interface_button_settings_info") {
			// Each settings-info button, whether in the interface, the losing window or the pause
			// window, leaves for the "settings" scene through the loading scene.
			globalManager.SetLoadLevel ("settings");
			SceneManager.LoadScene ("loading");
		}

		//login
		else if (gameObject.name == "button_play") {
			Debug.Log ("[button_play] click");

			// The three login buttons differ only in the string given to Login.Play: "guest", "fb"
			// or "vk".
			GameObject loginInterfaceNullCheck = GameObject.Find ("login_interface");
			if (loginInterfaceNullCheck != null) {  
				loginInterfaceNullCheck.GetComponent<Login> ().Play ("guest");
			}
		} else if (gameObject.name == "button_fb") {
			Debug.Log ("[button_fb] click");

			GameObject loginInterfaceNullCheck = GameObject.Find ("login_interface");
			if (loginInterfaceNullCheck != null) {  
				loginInterfaceNullCheck.GetComponent<Login> ().Play ("fb");
			}
		} else if (gameObject.name == "button_vk") {
			Debug.Log ("[button_vk] click");

			GameObject loginInterfaceNullCheck = GameObject.Find ("login_interface");
			if (loginInterfaceNullCheck != null) {  
				loginInterfaceNullCheck.GetComponent<Login> ().Play ("vk");
			}
		}
		//window_losing
		else if (gameObject.name == "window_losing_button_leagues") { 
			gameInterface.IWindowLosingButtonLeagues ();
		} else if (gameObject.name == "window_losing_button_replay") { 
			gameInterface.IWindowLosingButtonReplay ();
		} else if (gameObject.name == "window_losing_button_restart") { 
			gameInterface.IWindowLosingButtonRestart ();
		} else if (gameObject.name == "window_losing_button_skins") { 
			// Skins, chest, boxskin, leagues and settings buttons all leave the level by naming a
			// target and then loading the "loading" scene.
			globalManager.SetLoadLevel ("shopskin");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_losing_button_settings") { 
			Debug.Log ("window_losing_button_settings gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
		 
			// The losing-window settings button follows the same show or hide choice as
			// interface_button_settings, with the extra forced-close path described below.
			GameObject windowLosingNullCheck = GameObject.Find ("window_losing");
			if (windowLosingNullCheck != null) {
				if (gameController.isButtonSettingDown) {
					Debug.Log ("WindowLosingSettingsGroupShow");
					windowLosingNullCheck.GetComponent<WindowLosing> ().WindowLosingSettingsGroupShow ();
				} else {
					Debug.Log ("WindowLosingSettingsGroupHide");

					// A tap closes the group with its hide clip, whose end event releases the
					// lock. A close forced by restart, continue or resume (isCloseButtonSettings
					// false) resets the flag and drops the group at once, releasing the lock here.
					if (gameController.isCloseButtonSettings) {
						GetComponent<Animator> ().SetTrigger ("static");
						windowLosingNullCheck.GetComponent<WindowLosing> ().WindowLosingSettingsGroupHide ();
					} else {
						gameController.isCloseButtonSettings = true;

                		windowLosingNullCheck.GetComponent<WindowLosing> ().windowLosingSettingsGroup.GetComponent<Animator> ().enabled = false;
                		windowLosingNullCheck.GetComponent<WindowLosing> ().windowLosingSettingsGroup.GetComponent<Animator> ().enabled = true;

                		windowLosingNullCheck.GetComponent<WindowLosing> ().windowLosingSettingsGroup.SetActive(false);
						globalManager.Lock (false, "default");
					}
				}
			}
		} else if (gameObject.name == "window_losing_fb_click") {
			// Manual social login from the losing window passes "window_losing" so the controller
			// knows where the request came from.
			gameController.IFbLoginManual ("window_losing");
		} else if (gameObject.name == "window_losing_vk_click") {
			gameController.IVkLoginManual ("window_losing");
		} else if (gameObject.name == "window_losing_share_click") {
			gameController.WindowPostmessageShow();
		} else if (gameObject.name == "window_losing_bonus_ads") { 
			gameInterface.IWindowLosingBonusAds ();
		} else if (gameObject.name == "window_losing_bonus_chest") { 
			Debug.Log ("[window_losing_bonus_chest] click");
			globalManager.SetLoadLevel ("chest");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_losing_bonus_boxskin") { 
			Debug.Log ("[window_losing_bonus_boxskin] click");
			globalManager.SetLoadLevel ("boxskin");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_losing_bonus_waiting") { 
			Debug.Log ("[window_losing_bonus_waiting_click] click");
		} else if (gameObject.name == "window_losing_button_settings_music") {
			gameController.MusicChangeState ();	
		} else if (gameObject.name == "window_losing_button_settings_sound") {
			gameController.SoundChangeState ();	
		} else if (gameObject.name == "window_losing_button_settings_record") {
			gameController.RecordChangeState ();	
		} else if (gameObject.name == "window_losing_button_settings_everyplay") {
			globalManager.GetComponent<EveryplayController> ().EveryplayShowMenu();	
		} else if (gameObject.name == "window_losing_button_settings_info") {
			globalManager.SetLoadLevel ("settings");
			SceneManager.LoadScene ("loading");
		}
		//window_winning
		else if (gameObject.name == "window_winning_button_ok") {
			Debug.Log ("[window_winning_button_ok] click");

			GameObject windowWinningNullCheck = GameObject.Find ("window_winning");
			if (windowWinningNullCheck != null) { 
				// The OK button on the winning window hands over to its league transition check
				// rather than closing the window here.
				windowWinningNullCheck.GetComponent<WindowWinning> ().CheckLeagueTransition ();
			}
		}
		//window_pause
		else if (gameObject.name == "window_pause_icon") {
			// Tapping the pause icon starts the pause window's hide, which ends in
			// WindowPauseEventHideEnd.
			gameInterface.windowPause.GetComponent<WindowPause> ().WindowPauseHide ();
		} else if (gameObject.name == "window_pause_button_leagues") {
			globalManager.SetLoadLevel ("leagues");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_pause_button_skins") {
			globalManager.SetLoadLevel ("shopskin");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_pause_button_settings") {
			Debug.Log ("window_losing_button_settings gameController.isButtonSettingDown " + gameController.isButtonSettingDown);

			GameObject windowPauseNullCheck = GameObject.Find ("window_pause");
			if (windowPauseNullCheck != null) { 
				// This branch mirrors the losing-window settings branch step for step, including
				// the isCloseButtonSettings reset on a forced close.
				if (gameController.isButtonSettingDown) {
					Debug.Log ("WindowPauseSettingsGroupShow");
					windowPauseNullCheck.GetComponent<WindowPause> ().WindowPauseSettingsGroupShow ();
				} else {
					Debug.Log ("WindowPauseSettingsGroupHide");

					if (gameController.isCloseButtonSettings) {
						GetComponent<Animator> ().SetTrigger ("static");
						windowPauseNullCheck.GetComponent<WindowPause> ().WindowPauseSettingsGroupHide ();
					} else {
						gameController.isCloseButtonSettings = true;

                		windowPauseNullCheck.GetComponent<WindowPause> ().windowPauseSettingsGroup.GetComponent<Animator> ().enabled = false;
                		windowPauseNullCheck.GetComponent<WindowPause> ().windowPauseSettingsGroup.GetComponent<Animator> ().enabled = true;

                		windowPauseNullCheck.GetComponent<WindowPause> ().windowPauseSettingsGroup.SetActive(false);
						globalManager.Lock (false, "default");
					}
				}
			}
		} else if (gameObject.name == "window_pause_button_settings_music") {
			gameController.MusicChangeState ();	
		} else if (gameObject.name == "window_pause_button_settings_sound") {
			gameController.SoundChangeState ();	
		} else if (gameObject.name == "window_pause_button_settings_record") {
			gameController.RecordChangeState ();	
		} else if (gameObject.name == "window_pause_button_settings_everyplay") {
			globalManager.GetComponent<EveryplayController> ().EveryplayShowMenu();	
		} else if (gameObject.name == "window_pause_button_settings_info") {
			globalManager.SetLoadLevel ("settings");
			SceneManager.LoadScene ("loading");
		}
		//window_network_error
		else if (gameObject.name == "window_network_error_button_ok") {

			GameObject windowNetworkErrorNullCheck = GameObject.Find ("window_network_error");
			if (windowNetworkErrorNullCheck != null) { 
				// OK starts the error window's own "hide" animation rather than switching it off
				// directly.
				windowNetworkErrorNullCheck.GetComponent<Animator> ().SetTrigger ("hide");
			}
		}
		//window_boxskin
		else if (gameObject.name == "window_boxskin_button_backward") {

			GameObject windowBoxskinNullCheck = GameObject.Find ("window_boxskin");
			if (windowBoxskinNullCheck != null) { 
				// The box window's backward button calls ReturnGotoGame, and its get button calls
				// GetBall.
				windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().ReturnGotoGame ();
			}

		} else if (gameObject.name == "window_boxskin_button_get") {
			
			GameObject windowBoxskinNullCheck = GameObject.Find ("window_boxskin");
			if (windowBoxskinNullCheck != null) { 
				windowBoxskinNullCheck.GetComponent<WindowBoxskin> ().GetBall ();
			}
		}
		//window_leagues
		else if (gameObject.name == "window_leagues_button_backward") {
			globalManager.SetLoadLevel ("level");
			SceneManager.LoadScene ("loading");
		}
		//window_auth
		else if (gameObject.name == "window_auth_button_close") {
			Debug.Log ("[window_auth_button_close]");
			globalManager.SetLoadLevel ("level");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_auth_fb_login_click") {
			Debug.Log ("[window_auth_fb_login_click]");
			gameController.IFbLoginManual ("window_auth");
		} else if (gameObject.name == "window_auth_vk_login_click") {
			Debug.Log ("[window_auth_vk_login_click]");
			gameController.IVkLoginManual ("window_auth");
		}
		//window_shopskin
		else if (gameObject.name == "window_shopskin_button_backward") {
			globalManager.SetLoadLevel ("level");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_shopskin_button_buy") {
			
			GameObject windowShopskinNullCheck = GameObject.Find ("window_shopskin");
			if (windowShopskinNullCheck != null) { 
				// The shop's typeButton decides the action: "buy" starts a purchase and any other
				// value takes the get path.
				if (windowShopskinNullCheck.GetComponent<WindowShopSkin> ().typeButton == "buy") {
					windowShopskinNullCheck.GetComponent<WindowShopSkin> ().IWindowShopskinButtonBuy ();
				} else {
					windowShopskinNullCheck.GetComponent<WindowShopSkin> ().ShopButtonGetClick ();
				}
			}
		} else if (gameObject.name == "window_shopskin_button_ads_disable") {

			GameObject windowShopskinNullCheck = GameObject.Find ("window_shopskin");
			if (windowShopskinNullCheck != null) { 
				windowShopskinNullCheck.GetComponent<WindowShopSkin> ().IWindowShopskinButtonAdsDisable ();
			}
		} 
		//window_settings
		else if (gameObject.name == "window_settings_button_backward") {
			globalManager.SetLoadLevel ("level");
			SceneManager.LoadScene ("loading");
		} else if (gameObject.name == "window_settings_button_credits") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				Debug.Log ("[window_settings_button_credits]");
				// The credits, support, terms and policy buttons each call their matching
				// WindowSettings method, and only when window_settings is found.
				windowSettingsNullCheck.GetComponent<WindowSettings> ().CreditsShow ();
			}
		} else if (gameObject.name == "window_settings_button_support") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				Debug.Log ("[window_settings_button_support]");
				windowSettingsNullCheck.GetComponent<WindowSettings> ().OpenSupport ();
			}
		} else if (gameObject.name == "window_settings_button_terms") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				Debug.Log ("[window_settings_button_terms]");
				windowSettingsNullCheck.GetComponent<WindowSettings> ().OpenTermsOfUse ();
			}
		} else if (gameObject.name == "window_settings_button_policy") {
			
			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				Debug.Log ("[window_settings_button_policy]");
				windowSettingsNullCheck.GetComponent<WindowSettings> ().OpenPrivacyPolicy ();
			}
		} else if (gameObject.name == "window_settings_button_fb") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				// Both social buttons call the same WindowSettings method, differing only in "fb"
				// or "vk".
				windowSettingsNullCheck.GetComponent<WindowSettings> ().IWindowSettingsButtonSocial ("fb");
			}
		} else if (gameObject.name == "window_settings_button_vk") {

        GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				windowSettingsNullCheck.GetComponent<WindowSettings> ().IWindowSettingsButtonSocial ("vk");
			}
		} else if (gameObject.name == "window_credits_buttons_close") {
			
			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				Debug.Log ("[window_credits_buttons_close]");
				windowSettingsNullCheck.GetComponent<WindowSettings> ().CreditsHide ();
			}
		} else if (gameObject.name == "window_settings_button_guest") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				Debug.Log ("[window_settings_button_change_profile]");
				// window_settings is only checked for presence here; the guest session itself is
				// set through the game controller.
				gameController.ISetGuestSession ();
			}
		}
		//window_action_button_linking
		else if (gameObject.name == "window_action_button_linking") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				// The action panel's two buttons pass "linking" or "change_profile" to the same
				// WindowSettings social handler.
				windowSettingsNullCheck.GetComponent<WindowSettings> ().IWindowActionButtonSocial ("linking");
			}
		} else if (gameObject.name == "window_action_button_change_profile") {

			GameObject windowSettingsNullCheck = GameObject.Find ("window_settings");
			if (windowSettingsNullCheck != null) {
				windowSettingsNullCheck.GetComponent<WindowSettings> ().IWindowActionButtonSocial ("change_profile");
			}
		}
		//window_daily
		else if (gameObject.name == "window_daily_button_ok") {
			// The daily OK button uses the same three typeWindowDailyQuest values as
			// WindowDayliEventHideEnd, and any other value does nothing.
			if (gameInterface.typeWindowDailyQuest == "get") {
				gameInterface.windowDaily.GetComponent<WindowDaily> ().GetDailyQuestButtonOk ();
			} else if (gameInterface.typeWindowDailyQuest == "info") {
				gameInterface.windowDaily.GetComponent<WindowDaily> ().InfoDailyQuestButtonOk ();
			} else if (gameInterface.typeWindowDailyQuest == "done") {
				gameInterface.windowDaily.GetComponent<WindowDaily> ().DoneDailyQuestButtonOk ();
			}
		}
		//window_info
		else if (gameObject.name == "window_info_button_ok") {

		} else if (gameObject.name == "window_info_button_cancel") {

		} else if (gameObject.name == "window_info_button_ok_center") {

			GameObject windowInfoNullCheck = GameObject.Find ("window_info");
			if (windowInfoNullCheck != null) {
				// Only the centre OK button of window_info has a handler; it calls
				// HandlerButtonOkCenter on the window.
				windowInfoNullCheck.GetComponent<WindowInfo> ().HandlerButtonOkCenter ();
			}
		} 
		else if (gameObject.name == "window_postmessage_button_yes") {
			// The postmessage yes button runs the share, and no hides the window.
			gameController.ImplementShare();
		} 
		else if (gameObject.name == "window_postmessage_button_no") {
			gameController.WindowPostmessageHide();
		}
		else if (gameObject.name == "window_exit_button_yes") {

			GameObject windowExitNullCheck = GameObject.Find ("window_exit");
			if (windowExitNullCheck != null) {
				// Both exit buttons call WindowExitButtonClick on the exit window, with "yes" or
				// "no".
				windowExitNullCheck.GetComponent<WindowExit> ().WindowExitButtonClick ("yes");
			}
		} else if (gameObject.name == "window_exit_button_no") {

			GameObject windowExitNullCheck = GameObject.Find ("window_exit");
			if (windowExitNullCheck != null) {
				windowExitNullCheck.GetComponent<WindowExit> ().WindowExitButtonClick ("no");
			}
		}
		//window_continue
		else if (gameObject.name == "window_continue_button_ads") {
			// The continue window's ad and cancel buttons are handled by gameInterface.
			gameInterface.IWindowContinueButtonAds ();
		} else if (gameObject.name == "window_continue_button_cancel_click") {
			gameInterface.IWindowContinueButtonCancel ();
		}
	}		
}
