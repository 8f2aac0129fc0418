/*
 * Handles clicks on debug buttons. Each click picks its action by the clicked object's own name:
 * continue after a loss, add 100 coins, move to the next league, or show or hide the cheat panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cheater : MonoBehaviour {

  private GameObject gameControllerObj;
  private GameObject gameInterfaceObj;
  private GameController gameController;
  private GameInterface gameInterface;
  private GlobalManager globalManager;

  void Start () {

    globalManager = GameObject.Find ("global_manager").GetComponent<GlobalManager> ();

    gameControllerObj = GameObject.Find ("game_controller");
    // Either lookup may find nothing, leaving that reference null.
    if (gameControllerObj != null) {
      gameController = gameControllerObj.GetComponent<GameController> ();
    }

    gameInterfaceObj = GameObject.Find ("game_interface");
    if (gameInterfaceObj != null) {
      gameInterface = gameInterfaceObj.GetComponent<GameInterface> ();
    }

  }

  void Update () {
    
  }

    void OnMouseDown () {

    // Skipping works only while a losing window is in the queue and play has stopped.
    if(globalManager.queueLastActiveWindowName.Contains("losing") && !gameController.isGameActive)
    {
      if(this.gameObject.name == "cheater_skip"){
        gameInterface.ContinueButtonClick ();
      }
    }

    if(this.gameObject.name == "cheater_add_crystal_100"){
        int coins = globalManager.GetCoinsCount();       
        coins += 100;        
        globalManager.SetCoinsCount(coins);
        // Writes the new total into the coin counter text so the display matches the stored count.
        gameInterface.coinsCount.GetComponent<Text>().text = coins.ToString();
    }

    if (this.gameObject.name == "cheater_next_league") {
        gameInterface.CheaterNextLeague ();
    } else if (this.gameObject.name == "cheater_btn") {
      gameInterface.cheaterBtn.SetActive (false);
      gameInterface.cheater.SetActive (true);
    } else if (this.gameObject.name == "cheater_hide") {
      gameInterface.cheaterBtn.SetActive (true);
      gameInterface.cheater.SetActive (false);
    }

  }

}
