using UnityEngine;

/// <summary>
/// Starts the fish jump when a ball enters the trigger; the jump's end (FishEventJumpEnd) readies it again.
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
        // isStartJump is reset by WindowsEvent.FishEventJumpEnd, so a fish jumps once at a time.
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
