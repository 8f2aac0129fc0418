/*
 * Destroys the ball when it hits a fish. On a 2D collision during active play, it calls
 * BoomBall("fish") on the GameController if the other object is the current skin's ball or
 * "ball_bottom".
 */
using UnityEngine;

public class FishCollider : MonoBehaviour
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

    private void OnCollisionEnter2D(Collision2D collision)
    {
        string skin = this.gameController.currentSkinLoad;
        if (this.gameController.isGameActive)
        {
            // With currentSkinLoad "red", for example, the names that match are "ball_red" and
            // "ball_bottom".
            if (collision.gameObject.name == "ball_" + skin ||
                collision.gameObject.name == "ball_bottom")
            {
                // Skipping while a boom or revival is under way stops repeated contacts from
                // calling BoomBall again.
                if (!this.gameController.isBallBoom && !this.gameController.isRevivalProcess)
                {
                    this.gameController.BoomBall("fish");
                }
            }
        }
    }
}
