/*
 * Drives the frog's reaction to water and its mouth sound. Entering "water_collider" during active
 * play freezes the frog on "frog_static" and stops its insect particles. FrogMouthSound plays only
 * while the linked FrogColliderSound marks the frog as available.
 */
using UnityEngine;

public class Frog : MonoBehaviour
{
    private GameObject gameControllerObj;
    private GameController gameController;
    private AudioController audioController;

    public GameObject frogInsectsFx;
    public FrogColliderSound frogColliderSound;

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

        // This lookup has no null check, unlike the game controller one, so the scene must contain
        // "audio_controller".
        this.audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
    }

    void OnTriggerEnter2D(Collider2D collider2d)
    {
        if (this.gameController.isGameActive && collider2d.gameObject.name == "water_collider")
        {
            // Playing from normalized time 0 and then setting the speed to 0 holds the frog on the
            // first frame of that pose.
            this.GetComponent<Animator>().Play("frog_static", 0, 0);
            this.GetComponent<Animator>().speed = 0;

            this.frogInsectsFx.GetComponent<ParticleSystem>().Stop();
        }
    }

    public void FrogMouthSound()
    {
        // The flag is true only while the frog's sound collider overlaps the culling camera
        // trigger.
        if (this.frogColliderSound.isFrogAvailable)
        {
            this.audioController.PlayAudio("audFrogMouth", "sfx", false, null);
        }
    }
}
