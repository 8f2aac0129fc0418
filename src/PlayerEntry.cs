using UnityEngine;

/// <summary>
/// One player of the leagues table. A new entry is an empty slot: no user id, no picture, and
/// botNumPicture -1 (no bot picture).
/// </summary>
public class PlayerEntry
{
    public string userId = string.Empty;
    public string name = string.Empty;
    public string urlPic = string.Empty;
    public Texture2D texPic;
    public int bestHeight;
    public bool isBot;
    public int botNumPicture = -1;
    public bool isGetBonusOvertake;

    public PlayerEntry Copy()
    {
        return (PlayerEntry)MemberwiseClone();
    }
}
