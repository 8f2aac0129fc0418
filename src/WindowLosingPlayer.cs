/*
 * Holds the widget references of one slot in the losing screen's leaderboard, set by WindowLosing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowLosingPlayer : MonoBehaviour
{	
	public GameObject namePlayer;
	public GameObject height;
	public GameObject position;
    public GameObject points;
	public Image iconImage;
    public Image iconFrame;
    public Image iconFrameMe;
}
