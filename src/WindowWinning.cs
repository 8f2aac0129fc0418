using UnityEngine;
using UnityEngine.SceneManagement;

// сцена: level
// объект: window_winning 
// задача: скрипт для победного окна
public class WindowWinning : MonoBehaviour
{
	// ссылки
	private GameController 		gameController; 		// он
	private GlobalManager 		globalManager; 			// он
	private GameInterface 		gameInterface; 			// он
	
	// объекты
	public GameObject 			windowWinningTextBody;	// титул
	public GameObject 			windowWinningTextBodyBig;
	public GameObject 			windowWinningSkinGroup;
	public GameObject 			windowWinningSkin;
	public GameObject 			windowWinningSkinBackglow;
	public GameObject 			windowWinningSkinOverglow;

	// Use this for initialization
	void Start ()
	{
		// links
		gameController				= GameObject.Find("game_controller").GetComponent<GameController>();
		globalManager				= GameObject.Find("global_manager").GetComponent<GlobalManager>();
		gameInterface				= GameObject.Find("game_interface").GetComponent<GameInterface>();
		
		// выключить объект
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	// анализ текущей лиги для игрока
	public void CheckLeagueTransition()
	{
		string currentLeague = globalManager.GetLeague();
		// A change from the last finished league loads the level through the loading scene;
		// otherwise the game restarts as it would after losing.
		if(currentLeague != globalManager.lastDoneLeague)
		{
			// выйти в зал
			globalManager.SetLoadLevel("level");
			SceneManager.LoadScene("loading");	
		}
		else
		{
			gameInterface.IWindowLosingButtonRestart();
		}
	}

	// показ окна 
	public void WindowWinningShow()
	{
		// установка состояния игры
		gameController.isGameActive = false;

		// меняю состояние кнопки
		globalManager.windowActive = "window_winning";

		// включить окно
		gameInterface.windowWinning.SetActive (true);
		// The dark backdrop is turned on after the window with its own show trigger.
		gameInterface.windowWinning.GetComponent<Animator>().SetTrigger("show");
		
		// включить затемнение
		gameInterface.interfaceWindowsDark.SetActive(true);
		gameInterface.interfaceWindowsDark.GetComponent<Animator>().SetTrigger("show");
	}
}
