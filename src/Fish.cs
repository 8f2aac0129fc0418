/*
 * Holds inspector references to the fish's static, jumping and collider objects; Start and Update
 * are empty, so it adds no behaviour itself.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
    public GameObject fishStatic;
    public GameObject fishJump;
    public GameObject fishCollider;

    // ============================================================
    //                          STANDARD
    // ============================================================
    // ---- For Initialization
    void Start()
    {

    }

    // ---- Called once per frame
    void Update()
    {

    }
}
