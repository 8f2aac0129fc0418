/*
 * Spawns a pipe drop as a child of this object every 2 to 4 seconds while the game is active.
 */
using UnityEngine;

public class DropGenerate : MonoBehaviour
{
    private bool isStartGenerate;
    private GameObject gameControllerObj;
    private GameController gameController;

    // Use this for initialization
    void Start()
    {
        gameControllerObj = GameObject.Find("game_controller");
        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
        Invoke("GenerateDrop", Random.Range(2.0f, 4.0f));
    }

    void GenerateDrop()
    {
        // gameController must have been found in Start, or this line throws.
        if (gameController.isGameActive)
        {
            Quaternion qua = new Quaternion(0.0f, 0.0f, 96.0f, 0.0f);
            Vector3 position = new Vector3(-1.8f, -1.429f, 0.5f);
            GameObject pipeDrop = Instantiate(Resources.Load("main_prefabs/other/pipe_drop"), position, qua) as GameObject;
            pipeDrop.transform.SetParent(this.gameObject.transform);
            pipeDrop.transform.localPosition = position;
            pipeDrop.transform.localRotation = qua;

            // The start trigger is only set when the Animator reports it has initialized.
            if (pipeDrop.GetComponent<Animator>().isInitialized)
            {
                pipeDrop.GetComponent<Animator>().SetTrigger("start");
            }
        }
        // This reschedules itself by name whether or not a drop was made, so the timer keeps
        // running while the game is inactive.
        Invoke("GenerateDrop", Random.Range(2.0f, 4.0f));
    }
}
