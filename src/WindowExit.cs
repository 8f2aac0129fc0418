/*
 * Hides the exit window when one of its buttons is clicked and passes that button's id to
 * GameController.WindowExitButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowExit : MonoBehaviour {

	public GameObject windowExitPic;

	private GameController gameController;

	// Use this for initialization
	void Start () {
		gameController = GameObject.Find("game_controller").GetComponent<GameController>();
	}
	
	public void WindowExitButtonClick(string idButton) {
		this.gameObject.SetActive(false);
		gameController.WindowExitButtonClick(idButton);
	}
}
