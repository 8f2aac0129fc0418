using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The device settings beside GlobalManager on global_manager: session type ("guest", "vk", "fb"),
/// the signed-in profile id, the music, sound and record toggles and the ads-disabled flag. Every
/// setter writes settings.json under Application.persistentDataPath.
/// </summary>
public class SettingsSerialization : MonoBehaviour
{
    private class Data
    {
        public string typeSession = "guest";
        public string profileId = string.Empty;
        public int isMusicOn = 1;
        public int isSoundfxOn = 1;
        public int isRecordOn = 1;
        public int isAdsDisable = 0;
    }

    private Data data;

    // Loaded on first use, so GlobalManager's Awake can read it whichever Awake runs first.
    private Data Current
    {
        get
        {
            if (data == null)
            {
                Load();
            }
            return data;
        }
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "settings.json"); }
    }

    private void Load()
    {
        data = new Data();
        if (File.Exists(FilePath))
        {
            data = JsonMapper.ToObject<Data>(File.ReadAllText(FilePath));
        }
    }

    private void Save()
    {
        File.WriteAllText(FilePath, JsonMapper.ToJson(Current));
    }

    public string GetTypeSession() { return Current.typeSession; }

    public void SetTypeSession(string typeSession)
    {
        Current.typeSession = typeSession;
        Save();
    }

    public string GetProfileId() { return Current.profileId; }

    public void SetProfileId(string profileId)
    {
        Current.profileId = profileId;
        Save();
    }

    public int GetIsMusicOn() { return Current.isMusicOn; }

    public void SetIsMusicOn(int value)
    {
        Current.isMusicOn = value;
        Save();
    }

    public int GetIsSoundfxOn() { return Current.isSoundfxOn; }

    public void SetIsSoundfxOn(int value)
    {
        Current.isSoundfxOn = value;
        Save();
    }

    public int GetIsRecordOn() { return Current.isRecordOn; }

    public void SetIsRecordOn(int value)
    {
        Current.isRecordOn = value;
        Save();
    }

    /// <summary>1 once the "remove ads" purchase went through; 0 by default.</summary>
    public int GetIsAdsDisable() { return Current.isAdsDisable; }

    public void SetIsAdsDisable(int value)
    {
        Current.isAdsDisable = value;
        Save();
    }
}
