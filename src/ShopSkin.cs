using UnityEngine;

/// <summary>
/// One skin in the shop's scroll list: its animated group and its back, backglow and overglow
/// images.
/// </summary>
public class ShopSkin : MonoBehaviour
{
    public GameObject ballSkinGroup;
    public GameObject ballSkinBack;
    public GameObject ballSkinBackglow;
    public GameObject ballSkinOverglow;
}
