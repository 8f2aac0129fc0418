/*
 * On a 2D collision from the current-skin ball ("ball_" plus currentSkinLoad) or "ball_bottom",
 * explodes the ball with cause "water". This happens only while the game is active, the ball has
 * not already exploded and no revival is under way.
 */
using UnityEngine;

public class WaterCollider : MonoBehaviour {

    private GameController gameController;

    private void Start() {
        gameController = GameObject.Find("game_controller").GetComponent<GameController>();
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        string currentSkinLoadStr = gameController.currentSkinLoad;
        if(collision.gameObject.name == "ball_" + currentSkinLoadStr || collision.gameObject.name == "ball_bottom") { 
            if(gameController.isGameActive && !gameController.isBallBoom && !gameController.isRevivalProcess) {
                gameController.BoomBall("water");
            }
        }
    }
}
