using UnityEngine;
using UnityEngine.UI;
using System;

// сцена: level
// объект: window_settings
// задача: диалоговое окошко для пользователя
public class WindowSettings : MonoBehaviour
{
	private GlobalManager 		globalManager;
	private SettingsSerialization settings;
	private FBHandler			fbHandler;
	private VKHandler			vkHandler;
	private GameObject 			socialController; 		// социальные контроллеры
	private GameController 		gameController;			// игровой контроллер 

	// группы
	public GameObject 			windowSettingsGroup;	// группа с настройками
	public GameObject 			windowCredits;			// кредиты
	public GameObject 			windowCreditsNameGroup;	// группа с именами для кредитов
	public GameObject 			windowAction;			// окно "экшен"
	public GameObject 			windowWaiting;			// окно "ожидания" соц. сетей
	public GameObject 			windowNetworkError;		// окно "ошибка сети"

	// кнопки
	public GameObject 			windowSettingsButtonFb; // кнопка для входа в соц. сети 
	public GameObject 			windowSettingsButtonVk; // кнопка для входа в соц. сети 
	public GameObject 			windowSettingsButtonGuest; // кнопка для входа как гость 
	public GameObject 			windowSettingsButtonGuestVk; // кнопка для входа как ВК 
	public GameObject 			windowSettingsButtonGuestFb; // кнопка для входа как ФБ

	// инфо об игроке
	public GameObject 			playerInfo; 			// родителя
	public Image 				playerInfoImage;		// картинка аватарки
	public Text 				playerInfoName;			// имя пользователя
	public GameObject 			playerInfoVk;			// иконка VK
	public GameObject 			playerInfoFb;			// иконка FB

	// переменные	
	private string 				typeAction; 			// тип действия вебсвязки вместе с окном "экшен"
	private string 				targetProfile = string.Empty;
	/// <summary>
	/// Must match the number of str_credits_name_ rows; each row gets its own prefab.
	/// </summary>
	private int					countRow = 46; 			// количество строк кредитов

	// кнопка социальная панель
	public GameObject windowSettingsButtonSocialPanel;

	void Start ()
	{
		// инициализация переменных
		socialController				    = GameObject.Find("social_controller");
		fbHandler						    = socialController.GetComponent<FBHandler>();
		vkHandler						    = socialController.GetComponent<VKHandler>();
		globalManager						= GameObject.Find("global_manager").GetComponent<GlobalManager>();
		settings							= globalManager.GetComponent<SettingsSerialization>();
		gameController						= GameObject.Find("game_controller").GetComponent<GameController>();
		
		// кредиты
		InitCredits();

		// авторизация
		if(fbHandler.IsLogin() == true || vkHandler.IsLogin() == true)
		{
			windowSettingsButtonGuest.SetActive (true);
			windowSettingsButtonSocialPanel.SetActive (true);
			// Any session type other than "vk" is treated as Facebook here.
			if(settings.GetTypeSession() == "vk")
			{
				windowSettingsButtonGuestVk.SetActive (true);
				playerInfoVk.SetActive (true);
				windowSettingsButtonGuestFb.SetActive (false);
				playerInfoFb.SetActive (false);
			}
			else
			{
				windowSettingsButtonGuestVk.SetActive (false);
				playerInfoVk.SetActive (false);
				windowSettingsButtonGuestFb.SetActive (true);
				playerInfoFb.SetActive (true);
			}
			SetPlayerInfo();
		}
	}

	// инициализация кредитов
	private void InitCredits()
	{
		// создание объектов для кредитов
		GameObject[] sCredits = new GameObject [countRow];
		for(int i = 0; i < countRow; i ++)
		{
			Quaternion quaternion = Quaternion.identity;
			// Rows are placed 19 units apart downward, so row 10 sits at y -190.
			Vector3 vector = new Vector3(0f, -19f * i, 0f);
			string pathPrefab = "main_prefabs/interface/window_credits_name";
			// The object is reparented straight after with its local values kept.
			sCredits[i] = Instantiate(Resources.Load(pathPrefab), vector, quaternion) as GameObject;
			sCredits[i].name = "window_credits_name_" + i.ToString(); 
			sCredits[i].transform.SetParent(windowCreditsNameGroup.transform, false);
			sCredits[i].GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_credits_name_" + i.ToString());	
		}

		// поиск по тегу "["" и смена цвета
		for(int i = 0; i < countRow; i ++)
		{
			string xmlString = sCredits[i].GetComponent<Text>().text;
			// A row wrapped in square brackets is a heading: the brackets are removed, and it is
			// drawn red and 2 points smaller.
			if(xmlString.Contains("["))
			{
				// цвет
				xmlString = xmlString.Replace("[", string.Empty);
				xmlString = xmlString.Replace("]", string.Empty);
				sCredits[i].GetComponent<Text>().text = xmlString;
				sCredits[i].GetComponent<Text>().color = new Color(1f, 0f, 0f);

				// шрифт
				sCredits[i].GetComponent<Text>().fontSize = sCredits[i].GetComponent<Text>().fontSize - 2;
			}
		}
	}

	// показать окно кредитов
	public void CreditsShow()
	{
		// поправка слоя
		windowCredits.SetActive(true);
		// Credits and the settings group swap visibility so that only one is shown at a time.
		windowSettingsGroup.SetActive(false);

		// воспроизведение анимации
		windowCreditsNameGroup.GetComponent<Animator>().SetTrigger("move");
	}

	// спрятать окно кредитов
	public void CreditsHide()
	{
		// поправка слоя
		windowCredits.SetActive(false);
		windowSettingsGroup.SetActive(true);

		// воспроизведение анимации
		windowCreditsNameGroup.GetComponent<Animator>().SetTrigger("static");
	}

	// открыть ссылку на поддержку
	public void OpenSupport()
	{
		Application.OpenURL("http://developer.example/game-support/");
	}

	// открыть ссылку на условия
	public void OpenTermsOfUse()
	{
		Application.OpenURL("http://developer.example/terms-of-use/");
	}

	// открыть ссылку на конфиденциальность
	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("http://developer.example/privacy-policy/");
	}

	// скрыть окно ожидания
	public void WindowWaitingHide()
	{
		Log.LogOutCustom("[LoginCallBack]");

		// спрятать окно фейт
		if (windowWaiting.activeSelf == true)
		{
			// спрятать окно ожидания
			windowWaiting.GetComponent<Animator>().SetTrigger("hide");

			// update
			playerInfo.SetActive(true);
			// A placeholder name made from the profile id is shown until SetPlayerInfo fills in
			// the real name.
			playerInfoName.text = "player_" + globalManager.GetProfileId();;
			windowSettingsButtonGuest.SetActive(true);
			windowSettingsButtonSocialPanel.SetActive (true);
			if(settings.GetTypeSession() == "vk")
			{
				windowSettingsButtonGuestVk.SetActive (true);
				playerInfoVk.SetActive (true);
				windowSettingsButtonGuestFb.SetActive (false);
				playerInfoFb.SetActive (false);
			}
			else
			{
				windowSettingsButtonGuestVk.SetActive (false);
				playerInfoVk.SetActive (false);
				windowSettingsButtonGuestFb.SetActive (true);
				playerInfoFb.SetActive (true);
			}
		}
		else
		{
			Debug.LogWarning("windowWaiting not active");
		}
	}

	// переинициализация имени и фото профиля
	public void ProcessInfoPlayer()
	{
		SetPlayerInfo ();
	}

	// использование информации о игроке в окне
	private void SetPlayerInfo()
	{
		// проверка массива на существование текущей записи
		for(int i = 0, j = globalManager.dataSocial.Length; i < j; i ++)
		{
			// Only the first entry matching the current profile id is used; with no match the
			// player info is left as it is.
			if(globalManager.dataSocial[i].userId == globalManager.GetProfileId())
			{
				// фотка
				Texture2D playerTexture = globalManager.dataSocial[i].texPic;
				if(playerTexture != null)
				{
					Rect rectTexture = new Rect(0, 0, playerTexture.width, playerTexture.height);
					Vector2 pivotSprite = new Vector2(0.5f, 0.5f);
					// The sprite covers the whole texture and is centred on it.
					Sprite playerSprite = Sprite.Create(playerTexture, rectTexture, pivotSprite);
					playerInfoImage.sprite = playerSprite;
				}

				// имя
				playerInfoName.text = globalManager.dataSocial[i].name;
				playerInfo.SetActive(true);

				break;
			}
		}
	}

	// кнопка социальной сети в настройках
	public void IWindowSettingsButtonSocial(string typeSession)
	{
		// update
		targetProfile = typeSession;
		// аккаунт гостя
		if(settings.GetTypeSession() == "guest")
		{
			// отключить окно
			globalManager.Lock (true, "default");
			// переход на окно "экшен"
			windowAction.SetActive(true);
			// A guest must pick in the action window whether to link or switch; the choice comes
			// back through IWindowActionButtonSocial.
			windowAction.GetComponent<Animator> ().SetTrigger ("show");
		}
		else // аккаунты ФБ и ВК
		{
			// переход на аккаунт ВК
			if(targetProfile == "vk")
			{
				gameController.IVkLoginManual("window_settings");
			}
			else // переход на аккаунт ФБ
			{
				// Any target other than "vk" goes to the Facebook login.
				gameController.IFbLoginManual("window_settings");
			}
		}
	}

	// вход через кнопку в окне экшен
	public void IWindowActionButtonSocial(string typeAction)
	{
		globalManager.Lock (true, "default");
		this.typeAction = typeAction;
		// The login is started once the hide animation calls IWindowActionFade, not here.
		windowAction.GetComponent<Animator>().SetTrigger("hide");
	}

	// спрятать окно
	public void IWindowActionFade()
	{
		// вход в линкованный или просто переход на другой аккаунт
		Debug.Log("[IWindowActionFade] typeAction " + typeAction);

		// Linking logs in straight away; any other action first sets changeProfile so the login
		// swaps to a different profile.
		if(typeAction == "linking")
		{
			// переход на аккаунт ВК
			if(targetProfile == "vk")
			{
				gameController.IVkLoginManual("window_settings");
			}
			else // переход на аккаунт ФБ
			{
				gameController.IFbLoginManual("window_settings");
			}
		}
		else
		{
			// переход в другой профиль
			gameController.changeProfile = targetProfile;
			// переход на аккаунт ВК
			if(targetProfile == "vk")
			{
				gameController.IVkLoginManual("window_settings");
			}
			else // переход на аккаунт ФБ
			{
				gameController.IFbLoginManual("window_settings");
			}
		}
	}
	
	// линкование аккаунта 
	private void Linking()
	{
	}
	
	// смена профиля
	private void ChangeProfile()
	{
	}
}
