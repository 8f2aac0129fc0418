using UnityEngine;

/// <summary>
/// The level's top panel (height, crystals); topPanelInfo is hidden during the finish.
/// </summary>
public class TopPanelGroup : MonoBehaviour
{
    public GameObject topPanelInfo;
}
