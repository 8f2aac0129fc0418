/*
 * Tracks which block the camera is in. When its trigger meets a collider whose name contains
 * line_edge_, it stores the rest of the name in GameController.currentBlock.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using UnityEngine.UI;



public class OcclusionCullingCamera : MonoBehaviour
{
    private GameObject gameControllerObj;
    private GameController gameController;

    private void Start()
    {
        gameControllerObj = GameObject.Find("game_controller");

        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
    }

    private void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D collider2d)
    {
        if (collider2d.name.Contains("line_edge_"))
        {
            // For example, line_edge_7 becomes "7". Colliders without that text are ignored.
            gameController.currentBlock = collider2d.name.Replace("line_edge_", string.Empty);
        }
    }
}
