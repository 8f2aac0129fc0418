using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

// сцена: shopskin
// объект: window_shopskin
// задача: логика окна "магазин скинов"
public class WindowShopSkin : MonoBehaviour
{
	// объекты:
	public GameObject 			buttonBuy;					// кнопка "покупка"
	public GameObject 			buttonBuyPrice;				// о цена
	public GameObject 			buttonBuyName;				// о название
	public GameObject 			buttonBuyPriceFly;			// летящая цена
	public GameObject 			buttonRandomSkinCheckbox;	// кнопка - рандом
	public GameObject 			buttonAdsDisable;
	public GameObject 			nameSkinText;				// имя скина
	public GameObject 			skinsCountValue;			// число купленных скинов
	public GameObject 			windowShopskinNameSkin;		// name скина
	public GameObject 			windowShopskinWaiting;		// окно ожидания
	public GameObject 			windowNetworkError;			// окно ошибка сети
	public GameObject 			windowShopskinScrollcontainer;// точка для позиционирования префабов
	public GameObject 			windowShopskinStorage;  	// склад
	
	// кнопки
	public string 				currentSkin = string.Empty;	// текущий скин
	public string 				typeButton = "buy"; 		// тип кнопки

	// флаги
	public bool 				isPurchaseDone; 

	// переменные локальные
	private GameController 		gameController;				// контроллер
	private GlobalManager		globalManager;			 	// глобальные параметры
	private AudioController		audioController;			// контроллер аудио
	private SettingsSerialization settings;					// сетигн 
	private Purchaser 			purchaser;					// ссылка на покупку

	// внутренние переменные 
	private GameObject 			objCurrent;					// объект текущий
	private GameObject 			objNext;					// объект следующий
	private GameObject[] 		skinObjArray;				// массив объектов
	private Vector2 			centerPosButtonBuyName;		// центральная позицияя названия кнопки
	private Vector2 			topPosButtonBuyName;		// верхняя позиция названия кнопки
	private string 				typeProduct = string.Empty; // тип покупки "скин" или "реклама"

	// Directions
	private string 				directionGlobal; 			// глобальное направления для анимации

	// инициализация
	void Awake()
	{
		// links
		gameController			= GameObject.Find("game_controller").GetComponent<GameController>();
		globalManager 			= GameObject.Find("global_manager").GetComponent<GlobalManager>();
		audioController			= GameObject.Find("audio_controller").GetComponent<AudioController>();
		settings				= globalManager.GetComponent<SettingsSerialization>();
		purchaser 				= GameObject.Find ("purchaser").GetComponent<Purchaser> ();

		// загрузить префабы
		LoadPrefabs();
	}

	// Use this for initialization
	void Start () 
	{
		// инициализация переменных
		centerPosButtonBuyName = new Vector2 (0.9f, 7.2f);
		// The name sits at the centre when no price is shown and higher up when a price appears
		// below it.
		topPosButtonBuyName	   = new Vector2 (0f, 12f);

		// данные
		globalManager.SetLastWindowScene("shopskin");

		// общее количество скинов
		int valueSkins = globalManager.GetSkins().Count;
		UpdateCountSkins(valueSkins);

		CheckButtonRandomSkin ();
		// Must run after LoadPrefabs in Awake, since it moves the existing skin objects between
		// the scroll container and storage.
		CheckSkinLeagueReward ();

		// акция ADS отключена ?
		if (settings.GetIsAdsDisable() == 1) 
		{
			// A stored value of 1 means ads were already removed, so the offer is hidden.
			buttonAdsDisable.SetActive (false);
		}

	}

	// кнопка - рандомный скин
	private void CheckButtonRandomSkin()
	{
		bool isShow = false;
		if (globalManager.GetIsRandomSkin () == 1) 
		{
			isShow = true;
		}

		// update
		buttonRandomSkinCheckbox.SetActive (isShow);
	}

	// кнопка - рандомный скин
	public void ShopButtonRandomSkinClick()
	{
		// update
		globalManager.Lock (false, "default");

		// update
		bool isShow = false;
		if (globalManager.GetIsRandomSkin () == 0) 
		{
			isShow = true;
			globalManager.SetIsRandomSkin (1);
		} 
		else 
		{
			globalManager.SetIsRandomSkin (0);
		}

		// update
		buttonRandomSkinCheckbox.SetActive (isShow);
	}

	// спрятать окно "ожидания"
	public void WindowShopskinWaitingHide()
	{
		// update
		globalManager.Lock (true, "default");

		// спрятать окно ожидания
		windowShopskinWaiting.GetComponent<Animator>().SetTrigger("hide");
	}

	// кнопка "покупки" скина, BUY
	public void ShopButtonBuy()
	{
		// With no network the purchase is not tried and the waiting window is closed.
		if (globalManager.GetComponent<RequestsController> ().IsNetworkAvailable () == true) 
		{
			if (typeProduct == "skin") 
			{
				// An empty typeProduct also falls through to the ads product.
				purchaser.BuyMethod ("skin_" + currentSkin);
			} 
			else 
			{
				// disable ads
				purchaser.BuyMethod ("ads_disable");
			}
		} 
		else 
		{
			WindowShopskinWaitingHide ();
		}
	}

	// кнопка "выбора" скина, GET
	public void ShopButtonGetClick()
	{
		// update
		globalManager.SetCurrentSkin(currentSkin);
		
		// соло
		globalManager.SetLoadLevel("level");
		SceneManager.LoadScene("loading");
	}

	// результат покупки
	public void ShopPurchaseEnd()
	{
		// проверка на успешность покупки
		if(isPurchaseDone == true)
		{
			if(typeProduct == "skin")
			{
				// update
				globalManager.Lock(true, "default");

				// update
				buttonBuyPrice.SetActive(false);
				// After a purchase the button turns into "play", and typeButton switches to "get"
				// to match.
				buttonBuyName.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_shopskin_play");
				buttonBuyName.transform.localPosition = centerPosButtonBuyName;
				typeButton = "get";

				// добавление скина в массив скинов
				globalManager.AddedSkinToArray(currentSkin);
				int valueSkins = globalManager.GetSkins().Count;
				UpdateCountSkins(valueSkins);
				// The fly-off label shows the price from globalManager.currentPriceShop, not a
				// price for this skin.
				buttonBuyPriceFly.GetComponent<Text>().text = " - " + globalManager.currentPriceShop; // update
				buttonBuyPriceFly.GetComponent<Animator>().SetTrigger("fly");

				// звук
				audioController.PlayAudio("buy", "sfx", false, null);
			}
			else
			{
				// отключить кнопку ADS
				buttonAdsDisable.SetActive (false);

				// update
				settings.SetIsAdsDisable(1);

				// спрятать баннер
				globalManager.GetComponent<RewardsAds>().HideBanner();

				// активность на экране
				globalManager.Lock(false, "default");
			}
		}
		else
		{
			// A failed purchase of either product shows the network error window.
			gameController.WindowNetworkErrorEventShow("purchase");
		}

		// update
		typeProduct = string.Empty;
	}

	// создая префабы внутрь ScrollRect
	private void LoadPrefabs()
	{
		string pathPrefab						= "main_prefabs/shop/shop_skin";

		// инициализация массив объектов
		skinObjArray 							= new GameObject[globalManager.skins.Count];

		// Prefabs are built in the same order as globalManager.skins, so skinObjArray[i] matches
		// skins[i].
		for(int i = 0; i < globalManager.skins.Count; i ++)
		{
			// load Prefab
			skinObjArray[i] 						= Instantiate(Resources.Load ( pathPrefab)) as GameObject;
			
			// set name objects
			skinObjArray[i].name					= "window_shopskin_ball_" + globalManager.skins[i].skinsId;
			
			// get data textures for skin
			string pathBack							= "main_resources/ball/ball_" + globalManager.skins[i].skinsId;
			string pathBackglow						= pathBack + "_backglow";
			string pathOverglow						= pathBack + "_overglow";			

			// A missing base sprite is still assigned; only the glow layers are optional and get
			// hidden when missing.
			Sprite back								= Resources.Load<Sprite>(pathBack);
			Sprite backglow							= Resources.Load<Sprite>(pathBackglow);
			Sprite overglow							= Resources.Load<Sprite>(pathOverglow);

			// не активировать эффекты свечения без текстур эффектов свечения
			if(backglow == null)
			{ 
				skinObjArray[i].GetComponent<ShopSkin>().ballSkinBackglow.SetActive(false); 			
			}
			else
			{ 
				// установка текстуры
				skinObjArray[i].GetComponent<ShopSkin>().ballSkinBackglow.GetComponent<Image>().sprite = backglow;
			}
			if(overglow == null)
			{ 
				skinObjArray[i].GetComponent<ShopSkin>().ballSkinOverglow.SetActive(false);
			}
			else
			{
				// установка текстуры
				skinObjArray[i].GetComponent<ShopSkin>().ballSkinOverglow.GetComponent<Image>().sprite = overglow;
			}
			skinObjArray[i].GetComponent<ShopSkin>().ballSkinBack.GetComponent<Image>().sprite	= back;
			
			// update (добавить как дочерний объект для ббольшого прямоугольника)
			skinObjArray[i].transform.SetParent(windowShopskinScrollcontainer.transform, false);
			
			// anim progress indicators
			string state							= "state_";
			// Even and odd indices start different animation states so that neighbouring skins
			// alternate.
			if(i % 2 == 0) 
			{ 
				state								= state + "2"; 
			}
			else
			{
				state								= state + "1"; 
			}
			skinObjArray[i].GetComponent<ShopSkin>().ballSkinGroup.GetComponent<Animator>().SetTrigger(state);
		}
	}
	
	// обновление значений	
	public void UpdateValue(int indexObject, string pageObject)
	{
		// имя текущего скина
		currentSkin = pageObject.Replace("window_shopskin_ball_", string.Empty);

		// активация кнопки "играть"
		if(globalManager.GetSkins().Contains(currentSkin))
		{
			buttonBuyPrice.SetActive(false);
			buttonBuyName.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_shopskin_play");
			buttonBuyName.transform.localPosition = centerPosButtonBuyName;
			typeButton = "get";
		}
		else // активация кнопки "купить"
		{
			buttonBuyPrice.SetActive(true);
			buttonBuyName.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_shopskin_buy");
			// update
			if(globalManager.currentPriceShop != string.Empty)
			{
				buttonBuyName.transform.localPosition 	= topPosButtonBuyName;
				buttonBuyPrice.SetActive(true);
				buttonBuyPrice.GetComponent<Text>().text = globalManager.currentPriceShop;
				Debug.Log ("[WindowShopSkin][UpdateValue] globalManager.currentPriceShop " + globalManager.currentPriceShop);
			}
			else
			{
				buttonBuyName.transform.localPosition 	= centerPosButtonBuyName;
				buttonBuyPrice.SetActive(false);
			}
			typeButton = "buy";
		}

		// update
		nameSkinText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_window_shopskin_name_skin_" + currentSkin);
	}
	
	// отображения числа купленных скинов для игрока
	private void UpdateCountSkins(int value)
	{
		skinsCountValue.GetComponent<Text>().text = value.ToString();
	}

	private void CheckSkinLeagueReward()
	{
		List<string> saveSkinArray = globalManager.GetSkins ();

		// check
		for(int i = 0; i < globalManager.skins.Count; i ++)
		{
			// требует ли данный скин особых условий получения
			if(globalManager.skins[i].isLeagueReward == 1)
			{
				bool state = false;	
				foreach (string skinId in saveSkinArray) 
				{
					if(globalManager.skins[i].skinsId == skinId)
					{
						state = true;
						break;
					}
				}
				
				// League-reward skins not owned are moved into storage, which takes them out of
				// the scroll list.
				if(state == true) // возможно все условия соблюдены
				{
					// add node
					skinObjArray[i].transform.SetParent(windowShopskinScrollcontainer.transform, false);
					
				}
				else // убрать на склад
				{
					// add node
					skinObjArray[i].transform.SetParent(windowShopskinStorage.transform, false);
				}
			}
		}
	}

	// звук для скролла
	public void ShopButtonClickSound()
	{
		audioController.PlayAudio("audShopskinScroll", "sfx", false, null);
	}

		// обработчик кнопки "купить"
	public void IWindowShopskinButtonBuy()
	{
		List<string> saveSkinArray = globalManager.GetSkins();

		// проверка, скина в памяти игрока ?	
		if(!saveSkinArray.Contains(currentSkin))
		{
			// пользователя определил, что он хочет приобрести
			typeProduct = "skin";

			// disables image swipe
			globalManager.Lock(true, "default");
			// show waiting for transation purchase
			windowShopskinWaiting.SetActive(true);
			windowShopskinWaiting.GetComponent<Animator>().SetTrigger("show");
		}
	}

	// обработчик кнопки "отключить рекламу"
	public void IWindowShopskinButtonAdsDisable()
	{
		// пользователя определил, что он хочет приобрести
		typeProduct = "ads";
		// Input stays locked until the waiting window is hidden or the purchase ends.
		globalManager.Lock(true, "default");
		windowShopskinWaiting.SetActive(true);
		windowShopskinWaiting.GetComponent<Animator>().SetTrigger("show");
	}
}
