using UnityEngine;

/// <summary>
/// A secret room's input or output board (board_input_room, board_output_room): the ball reaching
/// the input board moves it into the room, and reaching the output board (armed once the ball is
/// in) moves it back to the game. The direction is the one the room's board_ball_move_ names.
/// </summary>
public class SecretRoomBoard : MonoBehaviour
{
    private GameController gameController;

    void Start()
    {
        gameController = GameObject.Find("game_controller").GetComponent<GameController>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name != "ball_" + gameController.currentSkinLoad)
        {
            return;
        }
        GameObject boardOutputRoom = null;
        GameObject boardBallMove = null;
        foreach (Transform child in transform.parent)
        {
            if (child.name == "board_output_room")
            {
                boardOutputRoom = child.gameObject;
            }
            else if (child.name.StartsWith("board_ball_move_"))
            {
                boardBallMove = child.gameObject;
            }
        }
        string direction = boardBallMove.name.Substring("board_ball_move_".Length);
        if (name == "board_input_room")
        {
            gameController.BallMoveToSecretRoom(direction, gameObject, boardOutputRoom, boardBallMove);
        }
        else
        {
            gameController.BallMoveToGame(direction);
        }
    }
}
