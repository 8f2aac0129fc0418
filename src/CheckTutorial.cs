using UnityEngine;

/// <summary>
/// Tutorial check point that Block places (check_tutorial_N): the ball reaching check_tutorial_0
/// shows the red pipe hint, once (Tutorial checks its field).
/// </summary>
public class CheckTutorial : MonoBehaviour
{
    private GameController gameController;

    void Start()
    {
        gameController = GameObject.Find("game_controller").GetComponent<GameController>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (name == "check_tutorial_0" && other.name == "ball_" + gameController.currentSkinLoad)
        {
            gameController.GetComponent<Tutorial>().CheckTutorialShow("pipe_red");
        }
    }
}
