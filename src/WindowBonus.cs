using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The height bonus popup: its body (where the star effect is parented) and its two labels.
/// </summary>
public class WindowBonus : MonoBehaviour
{
    public GameObject windowBonusGame;
    public Text windowBonusGameHeight;
    public Text windowBonusGameCount;
}
