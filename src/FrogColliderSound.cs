/*
 * Tracks whether the frog is in the camera's culling range. The flag turns true when a trigger
 * whose name contains "collider_culling_camera_long" enters and false when it exits. Frog reads
 * the flag to decide whether to play its mouth sound.
 */
using UnityEngine;

public class FrogColliderSound : MonoBehaviour
{
    [HideInInspector]
    public bool isFrogAvailable;

    // ============================================================
    //                          STANDARD
    // ============================================================
    // Use this for initialization
    void Start()
    {
        this.isFrogAvailable = false;
    }

    void OnTriggerEnter2D(Collider2D collider2d)
    {
        if (collider2d.gameObject.name.Contains("collider_culling_camera_long"))
        {
            this.isFrogAvailable = true;
        }
    }

    void OnTriggerExit2D(Collider2D collider2d)
    {
        if (collider2d.gameObject.name.Contains("collider_culling_camera_long"))
        {
            this.isFrogAvailable = false;
        }
    }
}
