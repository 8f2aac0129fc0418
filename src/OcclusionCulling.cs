/*
 * Keeps only the level blocks near the player active. A trigger collider records the edge line it
 * touches into the three-slot window GameController.stackBlocks, and its own name decides which
 * end of the window takes the new edge. It then switches every block in Block.allBlockGroup on or
 * off to match that window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine.Advertisements;
using UnityEngine.UI;

public class OcclusionCulling : MonoBehaviour
{
    private GameObject gameControllerObj;
    private GameController gameController;

    private Block blockObj;

    private List<GameObject> listBlocks;

    private void Start()
    {
        gameControllerObj = GameObject.Find("game_controller");

        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();

            blockObj = gameControllerObj.GetComponent<Block>();
        }

        // Requires game_controller with a Block component. The list is held by reference, so later
        // changes to allBlockGroup are seen here.
        listBlocks = blockObj.allBlockGroup;
    }

    private void OnTriggerEnter2D(Collider2D collider2d)
    {
        AddedToStack(this.name, collider2d.name);
        
    }

    private void AddedToStack(string direct_culling, string line_edge)
    {
        // An edge already in the window is ignored, so repeated triggers do not shift it.
        if (line_edge == gameController.stackBlocks[0] || line_edge == gameController.stackBlocks[1] || line_edge == gameController.stackBlocks[2])
        {
            return;
        }

        // The top collider pushes the new edge in at slot 0 and drops slot 2, while any other
        // collider pushes it in at slot 2 and drops slot 0. For example, window [a,b,c] with top
        // edge d becomes [d,a,b], and with another collider it becomes [b,c,d].
        if (direct_culling == "collider_culling_top")
        {
            gameController.stackBlocks[2] = gameController.stackBlocks[1];
            gameController.stackBlocks[1] = gameController.stackBlocks[0];
            gameController.stackBlocks[0] = line_edge;
        }
        else
        {
            gameController.stackBlocks[0] = gameController.stackBlocks[1];
            gameController.stackBlocks[1] = gameController.stackBlocks[2];
            gameController.stackBlocks[2] = line_edge;
        }

        EnableBlocks();
    }

    private void EnableBlocks()
    {
        foreach (GameObject block in listBlocks)
        {
            // Matching is by substring. A block stays active if its name appears anywhere inside
            // one of the three edge names.
            if (gameController.stackBlocks[0].Contains(block.name) || gameController.stackBlocks[1].Contains(block.name) || gameController.stackBlocks[2].Contains(block.name))
            {
                block.SetActive(true);
            }
            else
            {
                block.SetActive(false);
            }
        }
    }
}
