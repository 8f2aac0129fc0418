/*
 * Pushes the current-skin ball sideways for as long as it stays inside the trigger of an object
 * named "board_pipe_wind". On entry it also turns off ball-area clicks for 0.4 seconds.
 */
using UnityEngine;

public class Wind : MonoBehaviour {

    [HideInInspector]
    public string direction; // left, right

    private GameObject gameControllerObj;
    private GameController gameController;

    private bool isClickDisable; // To disable click ball on wind board pipe (stuck ball fix).

    private void Start() {
        gameControllerObj = GameObject.Find("game_controller");
        if(gameControllerObj != null) {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
    }

    private void Update() {
    }

    private void OnTriggerStay2D(Collider2D collider) {
        string currentSkinLoadStr = gameController.currentSkinLoad;
        if(collider.name == "ball_" + currentSkinLoadStr && gameObject.name == "board_pipe_wind") {
            // The ball is looked up again by the collider's name. GameObject.Find returns the
            // first active match.
            GameObject ball = GameObject.Find(collider.name);
            // Only "right" flips the sign. "left", an empty string or any other value pushes
            // toward positive x.
            float direct = 1.0f;
            if(direction == "left") {

            }
            else if(direction == "right") {
                direct = -1.0f;
            }
            // Force value.
            Vector2 velocity = new Vector2(0.75f * direct, 0.0f);
            ball.GetComponent<Rigidbody2D>().AddForce(velocity);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        string currentSkinLoadStr = gameController.currentSkinLoad;
        // isClickDisable stops repeated entries from scheduling overlapping Invoke calls.
        // BallAreaClickActive clears it and restores clicks 0.4 seconds later.
        if(collider.name == "ball_" + currentSkinLoadStr && gameObject.name == "board_pipe_wind" && !isClickDisable) {
            isClickDisable = true;
            gameController.isBallAreaClickEnable = false;
            Invoke("BallAreaClickActive", 0.4f);
        }
    }

    private void BallAreaClickActive() {
        isClickDisable = false;
        gameController.isBallAreaClickEnable = true;
    }
}
