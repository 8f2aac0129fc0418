using UnityEngine;

/// <summary>
/// Starts the fish jump once, the first time a ball enters the trigger.
/// </summary>
public class WaterFish : MonoBehaviour {

    public GameObject fish;
    public bool isStartJump;

    private GameObject gameControllerObj;
    private GameController gameController;

    private void Start() {
        gameControllerObj = GameObject.Find("game_controller");
        if(gameControllerObj != null) {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        // isStartJump is never reset here, so each fish jumps only once.
        if(gameController.isGameActive && collider.name.Contains("ball_") && !isStartJump) {
            Debug.Log("fish jump start");
            isStartJump = true;
            // The idle animation is paused and the static fish hidden so that only the jump object
            // is shown moving.
            fish.GetComponent<Animator>().speed = 0.0f;
            fish.GetComponent<Fish>().fishStatic.SetActive(false);
            fish.GetComponent<Fish>().fishJump.SetActive(true);
            fish.GetComponent<Fish>().fishJump.GetComponent<Animator>().SetTrigger("jump");
        }
    }
}
