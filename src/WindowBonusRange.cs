using UnityEngine;

/// <summary>
/// The overtake bonus popup: its body, where the star effect is parented.
/// </summary>
public class WindowBonusRange : MonoBehaviour
{
    public GameObject windowBonusRangeGame;
}
