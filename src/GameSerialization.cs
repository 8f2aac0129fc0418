/*
 * Takes the replies of the VK and Facebook logins and of the game server and writes them into
 * shared state: the session type and profile id in SettingsSerialization and GlobalManager, and
 * the leaderboard slots in GlobalManager.bufferDataSocial. The login parsers choose their
 * follow-up from the active scene name. They either let the login screen continue or close a
 * waiting window in game scenes. Server table and player updates rebuild or patch slots, then ask
 * the VK or Facebook handler for names or picture links. The users-data parsers write those into
 * matching slots and start the picture loader. Start must run first, since every public method
 * uses the references it caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class GameSerialization : MonoBehaviour {

	private SettingsSerialization settings;
	private GlobalManager globalManager;

	private GameObject socialController;
	private GameController gameController;


	/// <summary>
	/// Collaborators are found by object name. GameController must sit on this object, and objects
	/// named global_manager and social_controller must exist, because the parsers use these fields
	/// without null checks.
	/// </summary>
	void Start () {
		gameController = GetComponent<GameController> ();
		globalManager = GameObject.Find ("global_manager").GetComponent<GlobalManager> ();
		settings = globalManager.GetComponent<SettingsSerialization>();
		socialController = GameObject.Find ("social_controller");
	}


	/// <summary>
	/// The VK user id sits at response[0].id. The session type becomes vk in any scene. Further
	/// work runs only when the scene name contains login, or contains level, leagues or settings.
	/// </summary>
	public void VKLoginParse (string jsonString) {
		Log.LogOutCustom ("VKLoginParse");

		settings.SetTypeSession ("vk");

		if (SceneManager.GetActiveScene ().name.Contains ("login")) {
			JsonData jsonData = JsonMapper.ToObject (jsonString);
			JsonData jsonDataFriends = jsonData ["response"] [0];

			string uid = jsonDataFriends ["id"].ToString ();

			settings.SetProfileId (uid);

			globalManager.InitSaves ("vk");
			globalManager.SetProfileId (uid);

			Log.LogOutCustom ("VKLoginParse uid " + uid);
			GameObject loginObject = GameObject.Find ("login_interface");
			if (loginObject != null) {
				loginObject.GetComponent<Login> ().LoadingAfterAuth ();
			}
		} else if (SceneManager.GetActiveScene ().name.Contains ("level") || SceneManager.GetActiveScene ().name.Contains ("leagues") || SceneManager.GetActiveScene ().name.Contains ("settings")) {
			JsonData jsonData = JsonMapper.ToObject (jsonString);
			JsonData jsonDataFriends = jsonData ["response"] [0];
			
			string uid = jsonDataFriends ["id"].ToString ();
			
			settings.SetProfileId (uid);

			// A pending profile change on GameController picks which saves to initialise and is
			// cleared after one use. With none pending, the saves are initialised as linking.
			if (gameController.changeProfile != string.Empty) {
				globalManager.InitSaves (gameController.changeProfile);
				gameController.changeProfile = string.Empty;
			} else {
				globalManager.InitSaves ("linking");
			}

			globalManager.SetProfileId (uid);

			Log.LogOutCustom ("VKLoginParse uid " + uid);
			gameController.WindowWaitingAuthHide ();
		}
	}


	/// <summary>
	/// Each VK user fills the first slot with the same userId. Its name is first_name and last_name
	/// joined by a space, so A and B give A B, and its picture link comes from photo_50. Users
	/// without a slot are skipped. The picture loader starts once, even if nothing matched.
	/// </summary>
	public void VKUsersDataParse (string jsonString) {
		Log.LogOutCustom ("VKUsersDataParse");

		JsonData jsonData = JsonMapper.ToObject (jsonString);
		JsonData jsonDataFriends = jsonData ["response"];

		for (int i = 0; i < jsonDataFriends.Count; i++) {
			for (int j = 0; j < globalManager.bufferDataSocial.Length; j++) {
				if (globalManager.bufferDataSocial [j].userId == jsonDataFriends [i] ["id"].ToString()) {
					globalManager.bufferDataSocial [j].name = jsonDataFriends [i] ["first_name"].ToString() + " " + jsonDataFriends [i] ["last_name"].ToString();
					globalManager.bufferDataSocial [j].urlPic = jsonDataFriends [i] ["photo_50"].ToString();
					break;
				}
			}
		}
		
		socialController.GetComponent<PicLoader> ().LoadPictureHandler ();
	}


	/// <summary>
	/// Same scene branching and save handling as VKLoginParse, but the id is read from the
	/// top-level id field and the raw reply is logged.
	/// </summary>
	public void FBLoginParse (string jsonString) {
		Log.LogOutCustom ("FBLoginParse");

		settings.SetTypeSession ("fb");

		Debug.Log ("FB jsonString " + jsonString);

		if (SceneManager.GetActiveScene ().name.Contains ("login")) {
			JsonData jsonData = JsonMapper.ToObject (jsonString);
			
			string uid = jsonData ["id"].ToString ();
			
			settings.SetProfileId (uid);
			globalManager.InitSaves ("fb");
			globalManager.SetProfileId (uid);

			Log.LogOutCustom ("FBLoginParse uid " + uid);
			GameObject loginObject = GameObject.Find ("login_interface");
			if (loginObject != null) {
				loginObject.GetComponent<Login> ().LoadingAfterAuth ();
			}
		} else if (SceneManager.GetActiveScene ().name.Contains ("level") || SceneManager.GetActiveScene ().name.Contains ("settings") || SceneManager.GetActiveScene ().name.Contains ("leagues")) {
			
			JsonData jsonData = JsonMapper.ToObject (jsonString);
			
			string uid = jsonData ["id"].ToString ();
			
			settings.SetProfileId (uid);

			if (gameController.changeProfile != string.Empty) {
				globalManager.InitSaves (gameController.changeProfile);
				gameController.changeProfile = string.Empty;
			} else {
				globalManager.InitSaves ("linking");
			}
			
			globalManager.SetProfileId (uid);

			Log.LogOutCustom ("FBLoginParse uid " + uid);
			gameController.WindowWaitingAuthHide ();
		}
		
	}


	/// <summary>
	/// The data is keyed by user id, and each id updates only the first slot with that userId. With
	/// typeData url_pic, values carry data.url and the loader starts afterwards. Otherwise, values
	/// may carry name, and picture links are requested afterwards.
	/// </summary>
	public void FBUsersDataParse (IDictionary<string, object> fbDataDict, string typeData) {
		if (typeData == "url_pic") {
			foreach (KeyValuePair<string, object> entry in fbDataDict) {
				string userId = entry.Key.ToString();
				Dictionary<string, object> objDict = entry.Value as Dictionary<string, object>;
				// Every value must be a dictionary holding a data dictionary with url, or this
				// throws.
				Dictionary<string, object> dataDict = objDict["data"] as Dictionary<string, object>;
				string urlPic = dataDict["url"].ToString();

				for (int j = 0; j < globalManager.bufferDataSocial.Length; j++) {
					if (globalManager.bufferDataSocial [j].userId == userId) {
						globalManager.bufferDataSocial [j].urlPic = urlPic;
						break;
					}
				}
			}

			socialController.GetComponent<PicLoader> ().LoadPictureHandler ();
		} else {
			foreach (KeyValuePair<string, object> entry in fbDataDict) {
				string userId = entry.Key.ToString ();

				for (int j = 0; j < globalManager.bufferDataSocial.Length; j++) {
					if (globalManager.bufferDataSocial [j].userId == userId) {
						Dictionary<string, object> objDict = entry.Value as Dictionary<string, object>;
						object nameObj;
						// A missing, null or non-dictionary value gives player_ plus the id, so
						// user 42 becomes player_42.
						string name = (objDict != null && objDict.TryGetValue ("name", out nameObj) && nameObj != null) ? nameObj.ToString () : null;
						if (name == null)
							name = "player_" + userId;
						globalManager.bufferDataSocial [j].name = name;
						break;
					}
				}
			}

			socialController.GetComponent<FBHandler> ().FBGetUrlPic ();
		}
	}


	/// <summary>
	/// Slot i is built from row i, so bufferDataSocial needs at least as many slots as the table
	/// has rows. If the server league is lower, or higher outside the first run, the slots stay
	/// untouched, but the social request at the end still runs.
	/// </summary>
	public void ServerTableParse(ClientUnit.Game.TableParticipantArguments data) {
		string leagueServer = data.league;
		int isFirstRunInt = data.isFirstRun;
		List<ClientUnit.Game.EntryRow> listPlayers = data.listPlayers;

		int indexLeagueClient 		= globalManager.GetLeagueNumber (globalManager.GetLeague ());
		int indexLeagueServer	= globalManager.GetLeagueNumber (leagueServer);

		Log.LogOutCustom ("!!! [ServerTableParse] isFirstRunInt " + isFirstRunInt + " leagueServer " + leagueServer);

		Debug.Log ("[ServerTableParse] GET TABLE START");
		Debug.Log ("indexLeagueClient " + indexLeagueClient + " indexLeagueServer " + indexLeagueServer);

		//Если лига с сервера болше лиги на клиенте и идет первый забег ИЛИ лиги на сервере и на клиенте равны то записываем лиги игроков с сервера
		if ((indexLeagueServer > indexLeagueClient && isFirstRunInt == 1) || indexLeagueServer == indexLeagueClient) {
			for (int i = 0; i < listPlayers.Count; i++) {
				string socialId = listPlayers [i].socialId;

				Debug.Log ("userId " + socialId + " listPlayers[i].userId " + listPlayers [i].userId);
			
				//есть ли в списке социальная информация через сервер vk/fb по конкретному игроку, если есть, то по userId определяется кто есть кто 
				//и userId делается равно socialId и запись сохраняется в bufferDataSocial в определенное место списка
				if (socialId == globalManager.GetProfileId ()) {
					Debug.Log ("its me " + socialId);
					// The own entry is rebuilt too (the slot may have held another player).
					globalManager.bufferDataSocial [i] = new PlayerEntry ();
					//ЕСЛИ ЛИГИ СОВПАДАЮТ
					if (indexLeagueServer == indexLeagueClient) {
						// Local 120 against server 100 keeps 120 and uploads it. Local 100 against
						// server 120 keeps 120. Equal heights take the server value without an
						// upload.
						if (globalManager.GetBestHeight () > listPlayers [i].bestHeight) {
							//если лучший локальный счет больше того что хранится на сервере, то
							globalManager.bufferDataSocial[i].bestHeight = globalManager.GetBestHeight ();

							//выгружаем лучший результат на сервер
							globalManager.GetComponent<RequestsController>().ServerSaveData();
						} else {
							//иначе наоборот - локальное значение лучшего результата обновляется
							globalManager.bufferDataSocial [i].bestHeight = listPlayers[i].bestHeight;
						}
					} else {
						// A higher server league on a first run: the server's best height.
						globalManager.bufferDataSocial [i].bestHeight = listPlayers [i].bestHeight;
					}

					// Only the own slot gets isGetBonusOvertake set. Every other rebuilt slot gets
					// false.
					globalManager.bufferDataSocial [i].isBot = false;
					globalManager.bufferDataSocial [i].userId = socialId;

					globalManager.bufferDataSocial [i].isGetBonusOvertake = true;
				//иначе у пользователя определяется статус бота, если нет, то из поля идет вытаскивание bestHeight
				} else {
					globalManager.bufferDataSocial [i] = new PlayerEntry ();
					if (!socialId.Contains("bot_social")) {
						globalManager.bufferDataSocial [i].isBot = false;
						globalManager.bufferDataSocial [i].userId = socialId;
					} else {
						globalManager.bufferDataSocial [i].isBot = true;
						// A bot keeps the server userId, which is the value ServerPlayerParse
						// compares botId against.
						globalManager.bufferDataSocial[i].userId = listPlayers[i].userId;
						globalManager.bufferDataSocial [i].name = listPlayers [i].botName;
						// The suffix after bot_social_ is read as a 16-bit number, so bot_social_3
						// gives 3. A non-numeric suffix throws.
						globalManager.bufferDataSocial [i].botNumPicture = Convert.ToInt16 (socialId.Replace ("bot_social_", string.Empty));
					}

					//счет остальных игроков берем из listPlayers[i].bestHeight
					globalManager.bufferDataSocial [i].bestHeight = listPlayers [i].bestHeight;
					globalManager.bufferDataSocial [i].isGetBonusOvertake = false;
				}
							
				// Rebuilt slots start with no picture link or texture until a users-data parser
				// supplies one.
				globalManager.bufferDataSocial [i].urlPic = string.Empty;
				globalManager.bufferDataSocial [i].texPic = null;
			}

			globalManager.SetPlayersStorageFromBuffer ();
		}

		Debug.Log ("[ServerTableParse] GET TABLE END");

		// Any session type other than vk takes the Facebook path, which asks for names before
		// picture links.
		if (settings.GetTypeSession () == "vk") {
			socialController.GetComponent<VKHandler> ().VKGetUrlPic ();
		} else {
			socialController.GetComponent<FBHandler> ().FBGetName ();
		}
	}

	/**
* от сервера получается высота жертвы которую нужно обойти
*/
	public void ServerPlayerParse(ClientUnit.Game.SendInfoParticipantArguments data) {
		string socialId = data.socialId;
		int bestHeight = data.bestHeight;
		string botId = data.botId;

		// Slots are scanned in order, and the first slot whose userId equals botId or socialId
		// ends the scan. The botId test comes first within a slot. If nothing matches, nothing
		// changes.
		for (int i = 0; i < globalManager.bufferDataSocial.Length; i++) {
			if (botId == globalManager.bufferDataSocial[i].userId) {
				//если нашли юзера с аватаром бота, то:
				//меняем имя, определяем статус бота в false, обновляем низшую точку 
				//в bufferDataSocial присваиваем данные по индексу
				globalManager.bufferDataSocial[i].userId = socialId;
				// The name holds the social id until a users-data parser writes a real one.
				globalManager.bufferDataSocial[i].name = socialId;
				globalManager.bufferDataSocial[i].bestHeight = bestHeight;
				globalManager.bufferDataSocial[i].isGetBonusOvertake = false;
				globalManager.bufferDataSocial[i].isBot = false;
				//делаем копию буферных данных в хранилище
				globalManager.SetPlayersStorageFromBuffer ();

				//грузим аватарки и имена
				if (settings.GetTypeSession () == "vk") {
					socialController.GetComponent<VKHandler> ().VKGetUrlPic ();
				} else {
					socialController.GetComponent<FBHandler> ().FBGetName ();
				}

				break;
			} else if (socialId == globalManager.bufferDataSocial[i].userId) {
				//если нашли, что индекс равен socialId, то обновляем только bestHeight
				globalManager.bufferDataSocial[i].bestHeight = bestHeight;
				// A known player only gets a new height. The top list is then reprocessed, with no
				// storage copy or social request.
				gameController.ImplementProcessTopList ();
				break;
			}
		}
	}

	/**
* полуение и обработка лиги юзера в случае если его обошли
*/
	public void ServerLeagueUp(ClientUnit.Game.SendLeagueUpArguments data) {
		// Nothing is compared here. The values are stored as given and LeagueUpHandler makes the
		// decisions.
		globalManager.prevTopPlace = data.prevTopPlace;
		globalManager.leagueServer = data.league;

		Debug.Log ("[ServerLeagueUp] prevTopPlace = " + globalManager.prevTopPlace + " leagueServer = " + globalManager.leagueServer);

		gameController.LeagueUpHandler ();
	}

	/**
* получение наград по окончании сессии на сервере:
* лига и место игрока ставятся в хранилище
*/
	public void ServerRewards(ClientUnit.Game.SendRewardsArguments data) {
		Debug.LogWarning("[ServerRewards] topPlace = " + data.topPlace + " league = " + data.league);

		// Rewards are only buffered: the flag is set to 1 and the league and place are stored, and
		// nothing else is triggered.
		globalManager.SetIsGetServerReward(1);
		globalManager.SetBufferServerLeague(data.league);
		globalManager.SetBufferServerTopPlace(data.topPlace);
	}

}
