/*
 * Makes a pipe deadly: a collision with the ball object of the current skin, or with ball_bottom,
 * explodes the ball through GameController.
 */
using UnityEngine;





using UnityEngine.Advertisements;
using UnityEngine.UI;


public class Pipe : MonoBehaviour
{
    private GameObject gameControllerObj;
    private GameController gameController;

    private GameObject globalManagerObj;

    private void Start()
    {
        globalManagerObj = GameObject.Find("global_manager");

        if (globalManagerObj != null)
        {
            // game_controller is looked up only when global_manager exists. Otherwise
            // gameController stays null.
            gameControllerObj = GameObject.Find("game_controller");

            if (gameControllerObj != null)
            {
                gameController = gameControllerObj.GetComponent<GameController>();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        
        string curSkin = gameController.currentSkinLoad;

        if (collision.gameObject.name == "ball_" + curSkin || collision.gameObject.name == "ball_bottom")
        {
            // A ball that has already exploded or is being revived is not exploded again here.
            if (!gameController.isBallBoom && !gameController.isRevivalProcess)
            {
                gameController.BoomBall("pipe");
            }
        }
    }
}
