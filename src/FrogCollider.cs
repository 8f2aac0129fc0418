/*
 * Destroys the ball when it touches the frog. It calls BoomBall("frog") for the current skin's
 * ball or "ball_bottom", unless a boom or revival is already in progress.
 */
using UnityEngine;

public class FrogCollider : MonoBehaviour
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
        // Unlike FishCollider, this check does not require isGameActive, so a hit counts whenever
        // the boom and revival flags are clear.
        if (collision.gameObject.name == "ball_" + skin ||
                collision.gameObject.name == "ball_bottom")
        {
            if (!this.gameController.isBallBoom && !this.gameController.isRevivalProcess)
            {
                this.gameController.BoomBall("frog");
            }
        }
    }
}
