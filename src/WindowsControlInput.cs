/*
 * Handles mouse clicks on world-space buttons and blockers across the game's screens, choosing
 * what to do by the name of the clicked object. OnMouseDown ignores the click while the global
 * input lock is set, takes the lock itself, and then runs the first branch whose name matches.
 * Most branches only play a click sound and fire the object's "down" animator trigger; a few call
 * into windows found by name or into the game interface. The three settings buttons share one
 * down/up flag on the game controller, so their toggling state is common to all of them.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class WindowsControlInput : MonoBehaviour {

	/// <summary>
	/// Filled by name lookup in Start; game_controller and game_interface may be absent from a
	/// scene, in which case these references stay null.
	/// </summary>
	GameObject gameControllerObj, gameInterfaceObj;
	GameController gameController;
	GameInterface gameInterface;

	AudioController audioController;
	GlobalManager globalManager;
	
	// Use this for initialization
	void Start () {
		// The global manager and the audio controller are looked up without a null check, so every
		// scene using this component must contain both objects.
		globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();

		gameControllerObj = GameObject.Find("game_controller");
		if(gameControllerObj != null) 
			gameController = gameControllerObj.GetComponent<GameController>();

		gameInterfaceObj = GameObject.Find("game_interface");
		if(gameInterfaceObj != null) 
			gameInterface = gameInterfaceObj.GetComponent<GameInterface>();

		audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
	}
	
	/// <summary>
	/// Unity calls this when the mouse is pressed over this object's collider. The lock check comes
	/// first so a second click while a window or animation holds the lock is dropped before
	/// anything else runs.
	/// </summary>
	void OnMouseDown() {      
		// block all input
		if(globalManager.IsLock()) {
			Debug.Log("LOCK click");
			return;
		}

		// lock input
		globalManager.Lock(true, "default");
		
		// The lock is already taken at this point, so it stays set for lock objects and names that
		// match no branch; the waiting slot releases it.
		Debug.Log("gameObject.name " + gameObject.name);
		if(gameObject.name == "lock_object" || gameObject.name == "lock_interface") {
			Debug.Log("click to lock-object " + gameObject.name);
		}
		else if(gameObject.name == "interface_button_settings") {
			audioController.PlayAudio("click", "sfx", false, null);

			if(!gameController.isButtonSettingDown) {
				Debug.Log("[interface_button_settings] gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
				gameController.isButtonSettingDown = true;
				GetComponent<Animator>().SetTrigger("down");
			}
			else {
				Debug.Log("[interface_button_settings] gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
				gameController.isButtonSettingDown = false;
				GetComponent<Animator>().SetTrigger("up");
			}
		}

		else if(name == "interface_button_settings_music") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "interface_button_settings_sound") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "interface_button_settings_record") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "interface_button_settings_everyplay") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "interface_button_settings_info") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		
		else if(gameObject.name == "interface_button_pause") {
			Debug.Log("[interface_button_pause] click");
			audioController.PlayAudio("click", "sfx", false, null);

			// Unlike most buttons, this opens the pause window directly with no button animation;
			// gameInterface must be set, so it relies on game_interface being in the scene.
			gameInterface.windowPause.GetComponent<WindowPause>().WindowPauseShow();
		}
		else if(gameObject.name == "interface_button_daily") {
			Debug.Log("[interface_button_daily] click");
			// No click sound is played here; the game interface handles the rest of this button.
			gameInterface.IInterfaceButtonDaily();
		}
		
		else if(gameObject.name == "button_play") {
			Debug.Log("[button_play] click");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "button_fb") {
			Debug.Log("[button_fb] click");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "button_vk") {
			Debug.Log("[button_vk] click");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		
		else if(gameObject.name == "window_pause_icon") {
			Debug.Log("[window_pause_icon] click");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_pause_button_leagues") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_pause_button_replay") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_pause_button_skins") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_pause_button_settings") {
			audioController.PlayAudio("click", "sfx", false, null);

			// Same shared toggle as the interface settings button, so the down/up state carries
			// over between the two.
			if(!gameController.isButtonSettingDown) {
				Debug.Log("[window_pause_button_settings] gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
				gameController.isButtonSettingDown = true;
				GetComponent<Animator>().SetTrigger("down");
			}
			else {
				Debug.Log("[window_pause_button_settings] gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
				gameController.isButtonSettingDown = false;
				GetComponent<Animator>().SetTrigger("up");
			}	
		}
		else if(name == "window_pause_button_settings_music") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_pause_button_settings_sound") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_pause_button_settings_record") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_pause_button_settings_everyplay") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_pause_button_settings_info") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_network_error_button_ok") {
			Debug.Log("[window_network_error_button_ok] click");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		
		else if(gameObject.name == "window_losing_button_leagues") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_button_replay") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_button_restart") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_button_skins") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_button_settings") {
			audioController.PlayAudio("click", "sfx", false, null);

			// Third user of the shared settings flag; it also requires the game controller to be
			// present.
			if(!gameController.isButtonSettingDown) {
				Debug.Log("[window_losing_button_settings] gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
				gameController.isButtonSettingDown = true;
				GetComponent<Animator>().SetTrigger("down");
			}
			else {
				Debug.Log("[window_losing_button_settings] gameController.isButtonSettingDown " + gameController.isButtonSettingDown);
				gameController.isButtonSettingDown = false;
				GetComponent<Animator>().SetTrigger("up");
			}
		}

		else if(gameObject.name == "window_losing_bonus_ads") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_bonus_chest") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_bonus_boxskin") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_bonus_waiting") {
			// Only logs, and releases the lock taken above.
			Debug.Log("[window_losing_bonus_waiting_click] click");
			globalManager.Lock(false);
		}

		else if(name == "window_losing_button_settings_music") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_losing_button_settings_sound") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_losing_button_settings_record") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_losing_button_settings_everyplay") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(name == "window_losing_button_settings_info") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_losing_fb_click") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_vk_click") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_losing_share_click") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_winning_button_ok") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_settings_button_backward") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_settings_button_credits") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_settings_button_support") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_settings_button_terms") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_settings_button_policy") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_settings_button_fb") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_settings_button_vk") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_credits_buttons_close") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		
		else if(gameObject.name == "window_settings_button_guest") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_chest_button_open") {
			Debug.Log("[window_chest_button_open] click");
			// The chest window is found by name on every click; if it is not in the scene nothing
			// is called and the lock taken above stays set.
			GameObject win_chest = GameObject.Find("window_chest");
			if(win_chest != null) win_chest.GetComponent<WindowChest>().OpenChest();
		}
		else if(gameObject.name == "window_chest_button_getcrystals") {
			Debug.Log("[window_chest_button_getcrystals] click");
			GameObject win_chest = GameObject.Find("window_chest");
			if(win_chest != null) win_chest.GetComponent<WindowChest>().GetRewardsFromChest();
		}
		else if(gameObject.name == "window_chest_button_exit") {
			Debug.Log("[window_chest_button_exit] click");
			GameObject win_chest = GameObject.Find("window_chest");
			if(win_chest != null) win_chest.GetComponent<WindowChest>().ReturnGotoGame();
		}

		else if(gameObject.name == "window_boxskin_button_backward") {
			Debug.Log("[window_boxskin_button_backward] click");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_boxskin_button_open") {
			Debug.Log("[window_boxskin_button_open] click");
			GameObject win_boxskin = GameObject.Find("window_boxskin");
			// Same lookup pattern as the chest: the box window is searched by name and the call is
			// skipped when it is missing.
			if(win_boxskin != null) win_boxskin.GetComponent<WindowBoxskin>().OpenBox();
		}
		else if(gameObject.name == "window_boxskin_button_getball") {
			Debug.Log("[window_boxskin_button_getball] click");
			GameObject win_boxskin = GameObject.Find("window_boxskin");
			if(win_boxskin != null) win_boxskin.GetComponent<WindowBoxskin>().GetBall();
		}
		else if(gameObject.name == "window_boxskin_button_get") {
			// This branch plays no click sound, only the animation.
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_shopskin_button_backward") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_shopskin_button_buy") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_shopskin_button_random") {
			Debug.Log("[window_shopskin_button_random] click");
			audioController.PlayAudio("click", "sfx", false, null);

			// Calls the shop window directly after the sound, with no button animation.
			GameObject windowShopSkin = GameObject.Find("window_shopskin");
			if(windowShopSkin != null)
				windowShopSkin.GetComponent<WindowShopSkin>().ShopButtonRandomSkinClick();
		}
		else if(gameObject.name == "window_shopskin_button_ads_disable") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_leagues_button_backward") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_auth_button_close") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
			Debug.Log("[window_auth_button_close]");
		}
		else if(gameObject.name == "window_auth_fb_login_click") {
			Debug.Log("[window_auth_fb_login_click]");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_auth_vk_login_click") {
			Debug.Log("[window_auth_vk_login_click]");
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name.Contains("window_leagues_rewards_place")) {
			audioController.PlayAudio("click", "sfx", false, null);
			Debug.Log("[window_leagues_rewards_place_click]");
			for(int i=0; i<3; i++) {
				string place = (i+1).ToString();
				if(gameObject.name.Contains(place)) {
					GameObject w_leagues = GameObject.Find("window_leagues");
						if(w_leagues != null) w_leagues.GetComponent<WindowLeagues>().ShowWindowInfoRewardsPlace(place);
					break;
				}
			}
		}

		else if(gameObject.name == "window_daily_button_ok") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_rewards_crystal_click") {
			// The scene name is tested for "level" before "leagues", so a name containing both
			// goes to the game interface. If it contains neither, nothing happens. No click sound
			// is played in either case.
			if(SceneManager.GetActiveScene().name.Contains("level")) {
				gameInterface.WindowRewardsCrystalGet();
			}
			else if(SceneManager.GetActiveScene().name.Contains("leagues")) {
				GameObject w_leagues = GameObject.Find("window_leagues");
				if(w_leagues != null) w_leagues.GetComponent<WindowLeagues>().WindowRewardsCrystalGet();
			}
		}

		else if(gameObject.name == "window_info_button_ok") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_info_button_cancel") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_info_button_ok_center") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_leagueup_button_ok") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_postmessage_button_yes") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_postmessage_button_no") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_exit_button_yes") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_exit_button_no") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_continue_button_ads") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_continue_button_cancel_click") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}

		else if(gameObject.name == "window_action_button_linking") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}
		else if(gameObject.name == "window_action_button_change_profile") {
			audioController.PlayAudio("click", "sfx", false, null);
			GetComponent<Animator>().SetTrigger("down");
		}		
	}
}
