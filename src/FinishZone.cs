/*
 * Ends the level when an object named "ball_collider" enters this trigger. It does so by calling
 * FinishLevel on the scene's GameController, unless that controller's isFinishZone flag is already
 * set.
 */
using UnityEngine;

public class FinishZone : MonoBehaviour
{
    private GameObject gameControllerObj;
    private GameController gameController;

    // ============================================================
    //                          STANDARD
    // ============================================================
    // Use this for initialization
    void Start()
    {
        this.gameControllerObj = GameObject.Find("game_controller");

        if (this.gameControllerObj != null)
        {
            this.gameController = this.gameControllerObj.GetComponent<GameController>();
        }
    }

    /// <summary>
    /// gameController is assigned only when Start finds "game_controller", so this handler relies
    /// on that object being in the scene.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "ball_collider" && !this.gameController.isFinishZone)
        {
            this.gameController.FinishLevel();
        }
    }
}
