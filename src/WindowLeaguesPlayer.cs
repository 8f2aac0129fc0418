/*
 * Holds the widget references of one leaderboard row, which WindowLeagues fills and restyles.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowLeaguesPlayer : MonoBehaviour
{	
	public Button button;
	public Text nameLabel;
	public Image icon;
	public Text bestHeightValue;
	public Text number;

    public Image iconFrame;
    public Image iconFrameMe;
}
