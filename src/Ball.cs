using UnityEngine;

/// <summary>
/// The ball prefab's script: its second body (the bottom one), made kinematic while the ball is
/// held, and the taps on the ball's area. The first tap of a flight starts it; every tap pushes
/// the ball away from the tap's point.
/// </summary>
public class Ball : MonoBehaviour
{
    public Rigidbody2D ballBottomRigidbody;

    /// <summary>The size of a tap's push.</summary>
    private const float TapForce = 300f;

    private GameController gameController;
    private GameInterface gameInterface;
    private GlobalManager globalManager;

    private void Start()
    {
        gameController = GameObject.Find("game_controller").GetComponent<GameController>();
        gameInterface = GameObject.Find("game_interface").GetComponent<GameInterface>();
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
    }

    private void Update()
    {
        if (!Input.GetMouseButtonDown(0) || !gameController.isGameActive || !gameController.isBallAreaClickEnable || globalManager.IsLock())
        {
            return;
        }
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        // The first tap of a flight frees the ball and swaps the settings button for the pause
        // button, as the tutorial's click_proportion step does.
        if (!gameController.isStartClick)
        {
            gameController.isStartClick = true;
            gameController.isBallStatic = false;
            body.isKinematic = false;
            ballBottomRigidbody.isKinematic = false;
            gameInterface.EnableButtonSettings(false);
            gameInterface.EnableButtonPause(true);
            if (globalManager.GetCurrentQuest() != string.Empty)
            {
                gameInterface.EnableButtonDaily(true);
            }
        }
        Vector2 tap = gameController.cameraObject.ScreenToWorldPoint(Input.mousePosition);
        body.AddForce(((Vector2)transform.position - tap).normalized * TapForce);
    }
}
