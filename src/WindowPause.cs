using UnityEngine;
using UnityEngine.UI;

// сцена: level
// объект: window_pause
// задача: логика окна "пауза"
public class WindowPause : MonoBehaviour
{	
	// переменные:
	private GameInterface		gameInterface; 			// игровой интерфейс
	private GameController		gameController; 		// игровой контроллер
	private GlobalManager		globalManager; 			// глобальные параметры игры

	// объекты:
	public GameObject 			windowPauseBack; 		// задник 
	public GameObject 			windowPauseIcon; 		// иконка с шариком
	public GameObject 			windowPauseText; 		// текст обратного отсчета
	public GameObject 			windowPauseButtonIcon; 	// кнопка "шарик"
	public GameObject 			windowPauseButtonLeagues; // кнопка "выбор лиги"
	public GameObject 			windowPauseButtonSkins; // кнопка "магазин скинов"
	public GameObject 			windowPauseSettingsGroup; // группа с кнопками 
	public GameObject 			windowPauseButtonSettings; // кнопка "настройки"
	public GameObject 			windowPauseButtonReplay; // кнопка "replay"
	public GameObject 			windowPauseButtonSettingsMusicOn; // кнопка "с флагом музыки владельца"
	public GameObject 			windowPauseButtonSettingsMusicOff; // кнопка "без флага музыки владельца"
	public GameObject 			windowPauseButtonSettingsSoundOn; // кнопка "с флагом звука"
	public GameObject 			windowPauseButtonSettingsSoundOff; // кнопка "без флага звука"
	public GameObject 			windowPauseButtonSettingsRecordOn;
	public GameObject 			windowPauseButtonSettingsRecordOff;

	// переменные таймера отсчета
	private int 				tempTimesOut;
	private float 				times;

	// флаги:
	[HideInInspector] public bool isStartPause;			// есть запуск паузы?

	// действия при старте
	void Start()
	{
		// инициализация переменных
		gameController			= GameObject.Find("game_controller").GetComponent<GameController>();
		gameInterface			= GameObject.Find("game_interface").GetComponent<GameInterface>();
		globalManager			= GameObject.Find("global_manager").GetComponent<GlobalManager>();

		// флаги
		isStartPause			= false;

		// инициализация переменных
		tempTimesOut			= 3;
		times					= 3f;

		// выключить окно
		this.gameObject.SetActive(false);
	}
	
	// каждый кадр:
	void Update()
	{
		// The countdown runs only after WindowPauseHide sets this flag; showing the window alone
		// never starts it.
		if(isStartPause == true)
		{
			// отсчет
			if(times > 0f)
			{
				// если текущий отсчет стал ниже текущего, то
				int currentTempTimesOut = Mathf.RoundToInt(times);
				// RoundToInt makes the shown digit step down at each half second, so the label is
				// one ahead of the rounded value, hence the +1 below.
				if(currentTempTimesOut < tempTimesOut)
				{
					Debug.Log ("tempTimesOut " + tempTimesOut);
					tempTimesOut = currentTempTimesOut;
					// Example: times 2.4 rounds to 2, below 3, so the label reads 3; at 1.4 it
					// reads 2; at 0.4 it reads 1.
					windowPauseText.GetComponent<Text>().text = (tempTimesOut + 1).ToString();
				}
				// вычитание времени
				times -= Time.deltaTime;
			}

			// срез переменной times
			if(times < 0f)
			{
				// Clamping to exactly zero lets the equality test below fire on the frame the time
				// runs out.
				times = 0f;
			}

			// если отсчет закончен
			if(times == 0f)
			{
				Debug.Log ("HIDE windowPause");
				isStartPause = false;
				// Both animator flags are set so the window leaves the show state and plays the
				// hide state.
				gameInterface.windowPause.GetComponent<Animator>().SetBool("isShow", false);
				gameInterface.windowPause.GetComponent<Animator>().SetBool("isHide", true);
				gameInterface.EnableButtonPause(true);
				// если есть ивент
                if (globalManager.GetCurrentQuest() != string.Empty)
                {
                    // The daily button is restored only when a quest is present, matching the
                    // check used on show.
                    gameInterface.EnableButtonDaily(true);
                }
			}
		}
	}

	// показать окно паузы
	public void WindowPauseShow()
	{
		// Input stays locked while the pause window is open; the countdown end does not unlock it
		// here.
		globalManager.Lock(true, "default");

		// если идет запись видео, приостановить запись
		if(globalManager.GetComponent<EveryplayController>().IsEveryplayRecording() == true)
			globalManager.GetComponent<EveryplayController>().EveryplayPauseRecording();

		// выключить верхнюю плашку
		gameInterface.SetStateTopPanel(false);

		// update
		windowPauseIcon.SetActive (true);
		// The countdown label is hidden while paused and shown again only when resuming starts.
		windowPauseText.GetComponent<Text> ().enabled = false;

		gameInterface.windowPause.SetActive(true);
		gameInterface.windowPause.GetComponent<Animator>().SetBool("isStatic", false);
		gameInterface.windowPause.GetComponent<Animator>().SetBool("isShow", true);

		// The game is paused before the pause button is disabled so it cannot be pressed again
		// mid-show.
		gameController.GamePauseOn();
		gameInterface.EnableButtonPause(false);
        if (globalManager.GetCurrentQuest() != string.Empty)
        {
            gameInterface.EnableButtonDaily(false);
        }
	}

	// спрятать окно паузы
	public void WindowPauseHide()
	{
		// инициализация переменных
		tempTimesOut			= 3;
		// Both counters reset together; tempTimesOut must start at 3 so the first rounded value
		// below 3 updates the label.
		times					= 3f;

		Debug.Log("[WindowPauseHide]");

		// update
		windowPauseIcon.SetActive(false);
		windowPauseText.GetComponent<Text> ().enabled = true;
		// The label shows 3 right away, before Update changes it.
		windowPauseText.GetComponent<Text> ().text = tempTimesOut.ToString();
		globalManager.Lock(true, "default");
		// время обратного отсчета
		isStartPause = true;


		// для отмены
		if (gameController.isButtonSettingDown == true) 
		{
			// Resuming also closes an open settings button, so it is not left pressed when play
			// returns.
			gameController.isButtonSettingDown = false;
			gameController.isCloseButtonSettings = false;
			windowPauseButtonSettings.GetComponent<Animator> ().SetTrigger ("up");
		}
	}
	
	// показать группу "настроек" в паузе
	public void WindowPauseSettingsGroupShow()
	{
		windowPauseSettingsGroup.SetActive(true);
		windowPauseSettingsGroup.GetComponent<Animator>().SetTrigger("show");
	}
	
	// спрятать группу "настроек" в паузе
	public void WindowPauseSettingsGroupHide()
	{
		windowPauseSettingsGroup.GetComponent<Animator>().SetTrigger("hide");
	}
}
