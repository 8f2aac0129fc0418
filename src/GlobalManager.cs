using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using LitJson;
using UnityEngine;

/// <summary>
/// Lives on global_manager, which the first scene builds and which stays across scenes. Holds the
/// input lock, the current profile's saves (saves_KEY.json under Application.persistentDataPath),
/// the screen state the scripts share, the leagues table players, the shipped game data
/// (Resources/game_data.json) and texts (Resources/texts_LANG.xml), and the block bases.
/// </summary>
public class GlobalManager : MonoBehaviour
{
    public class Skin
    {
        public string skinsId;
        public int isLeagueReward;
    }

    public class DailyQuest
    {
        public string name;
        public int rewards;
    }

    private class GameData
    {
        public string[] leagues;
        public List<Skin> skins;
        public List<DailyQuest> daily;
    }

    private class Saves
    {
        public string profileId = string.Empty;
        public int coins;
        public int bestHeight;
        public int retries;
        public string league = string.Empty;
        public string lastDoneLeague = string.Empty;
        public List<string> skins = new List<string>();
        public string currentSkin = string.Empty;
        public int isRandomSkin;
        public int[] tutorialFields = new int[8];
        public int tutorialCountDeath;
        public string currentQuest = string.Empty;
        public string lastCompletedQuest = string.Empty;
        public long dailyQuestTime;
        public int currentRewardsValue;
        public int currentRewardsEarnValue;
        public int currentTimeLock;
        public int currentPriceBox;
        public int windowChestCountShow;
        public string lastWindowScene = string.Empty;
        public long waitingRewardsTime = -1;
        public int isBufferServerReward;
        public string bufferServerLeague = string.Empty;
        public int bufferServerTopPlace;
    }

    // Device-wide, not per profile: once the first tutorial is done on this device, a new profile
    // does not repeat it.
    private class DeviceData
    {
        public int isGlobalTutorial;
    }

    // Inspector fields: the player sets the key and the folder from its options.
    public string keyCryptBlockBases = string.Empty;
    public string levelDataFolder = string.Empty;
    public int lengthRandom = 6;
    public int lengthTypeBlocks = 10;

    // Screen state shared by the scripts.
    public string[] queueWindowName = new string[10] { "", "", "", "", "", "", "", "", "", "" };
    public string queueLastActiveWindowName = string.Empty;
    public string windowActive = "empty";
    public string exitPlayState = string.Empty;
    public string typeConnectionFailed = string.Empty;
    public bool isEnableMainMusic;
    public bool isClientFirstRun = true;
    public int deathSession;
    public long serverTime = -1;
    public int prevTopPlace;
    public string leagueServer = string.Empty;
    public string currentPriceShop = string.Empty;

    /// <summary>
    /// The server table is written into bufferDataSocial by slot; dataSocial holds copies of its
    /// filled slots (user id set), made by SetPlayersStorageFromBuffer.
    /// </summary>
    public PlayerEntry[] bufferDataSocial;
    public PlayerEntry[] dataSocial;

    public List<Skin> skins;
    public List<DailyQuest> baseDaily;
    public Dictionary<string, List<Element>> blocks = new Dictionary<string, List<Element>>();

    private SettingsSerialization settings;
    private string[] leagues;
    private Saves saves;
    private string savesKey;
    private DeviceData device;
    private bool isLock;
    private string loadLevel = string.Empty;
    private bool isRewardsShowOne;
    private bool isContinueOneUse;
    private string failBlock = string.Empty;
    private Strings[] structStr;
    private string structStrLang;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        settings = GetComponent<SettingsSerialization>();

        GameData data = JsonMapper.ToObject<GameData>(Resources.Load<TextAsset>("game_data").text);
        leagues = data.leagues;
        skins = data.skins;
        baseDaily = data.daily;

        bufferDataSocial = new PlayerEntry[10];
        for (int i = 0; i < bufferDataSocial.Length; i++)
        {
            bufferDataSocial[i] = new PlayerEntry();
        }
        SetPlayersStorageFromBuffer();

        device = new DeviceData();
        if (File.Exists(DevicePath))
        {
            device = JsonMapper.ToObject<DeviceData>(File.ReadAllText(DevicePath));
        }
        LoadSaves(SavesKey(settings.GetTypeSession()));

        LoadBlocks();
    }

    // ---------------------------------------------------------------- input lock

    /// <summary>The tag names who locks or unlocks; there is one lock for all tags.</summary>
    public void Lock(bool isLock, string tag = "default")
    {
        if (this.isLock != isLock)
        {
            Debug.Log("[Lock] " + isLock + " (" + tag + ")");
        }
        this.isLock = isLock;
    }

    public bool IsLock()
    {
        return isLock;
    }

    // ---------------------------------------------------------------- saves

    private static string DevicePath
    {
        get { return Path.Combine(Application.persistentDataPath, "global.json"); }
    }

    private static string SavesPath(string key)
    {
        return Path.Combine(Application.persistentDataPath, "saves_" + key + ".json");
    }

    /// <summary>"guest" for a guest or an empty profile id, else the session type and the id.</summary>
    private string SavesKey(string type)
    {
        string id = settings.GetProfileId();
        if (type == "guest" || id == string.Empty)
        {
            return "guest";
        }
        return settings.GetTypeSession() + "_" + id;
    }

    private void LoadSaves(string key)
    {
        savesKey = key;
        if (File.Exists(SavesPath(key)))
        {
            saves = JsonMapper.ToObject<Saves>(File.ReadAllText(SavesPath(key)));
            return;
        }
        saves = new Saves();
        saves.profileId = key == "guest" ? string.Empty : settings.GetProfileId();
        saves.league = leagues[0];
        saves.skins.Add(FirstBoxSkin());
        saves.currentSkin = saves.skins[0];
    }

    private string FirstBoxSkin()
    {
        foreach (Skin skin in skins)
        {
            if (skin.isLeagueReward == 0)
            {
                return skin.skinsId;
            }
        }
        return skins[0].skinsId;
    }

    private void Save()
    {
        File.WriteAllText(SavesPath(savesKey), JsonMapper.ToJson(saves));
    }

    /// <summary>
    /// Picks the saves by the settings' session type and profile id, which the callers set first:
    /// "guest" loads the guest saves; "linking" keeps the current saves and stores them as the
    /// saves of the profile just signed in; any other value ("vk", "fb") loads the saves of the
    /// profile being signed in, fresh ones if it has none.
    /// </summary>
    public void InitSaves(string typeSaves)
    {
        if (typeSaves == "linking")
        {
            savesKey = SavesKey(settings.GetTypeSession());
            saves.profileId = settings.GetProfileId();
            Save();
            return;
        }
        LoadSaves(SavesKey(typeSaves));
    }

    public string GetProfileId() { return saves.profileId; }

    public void SetProfileId(string profileId)
    {
        saves.profileId = profileId;
        Save();
    }

    public int GetCoinsCount() { return saves.coins; }

    public void SetCoinsCount(int value)
    {
        saves.coins = value;
        Save();
    }

    /// <summary>Writes the saves. The callers pass 0 or -1 and nothing depends on the value.</summary>
    public void SaveResult(int value)
    {
        Save();
    }

    public int GetBestHeight() { return saves.bestHeight; }

    public void SetBestHeight(int value)
    {
        saves.bestHeight = value;
        Save();
    }

    public int GetRetries() { return saves.retries; }

    public void SetRetries(int value)
    {
        saves.retries = value;
        Save();
    }

    public string GetLeague() { return saves.league; }

    public void SetLeague(string league)
    {
        saves.league = league;
        Save();
    }

    public string lastDoneLeague
    {
        get { return saves.lastDoneLeague; }
        set
        {
            saves.lastDoneLeague = value;
            Save();
        }
    }

    /// <summary>The league's place in GetLeaguesList, -1 for an unknown league.</summary>
    public int GetLeagueNumber(string league)
    {
        return Array.IndexOf(leagues, league);
    }

    public string[] GetLeaguesList()
    {
        return (string[])leagues.Clone();
    }

    /// <summary>The skins the player owns.</summary>
    public List<string> GetSkins()
    {
        return new List<string>(saves.skins);
    }

    public void AddedSkinToArray(string skin)
    {
        if (!saves.skins.Contains(skin))
        {
            saves.skins.Add(skin);
        }
        Save();
    }

    /// <summary>Every skin id with its league-reward flag: 0 means the box of skins can give it.</summary>
    public Dictionary<string, int> GetSkinsList()
    {
        Dictionary<string, int> list = new Dictionary<string, int>();
        foreach (Skin skin in skins)
        {
            list[skin.skinsId] = skin.isLeagueReward;
        }
        return list;
    }

    public string GetCurrentSkin() { return saves.currentSkin; }

    public void SetCurrentSkin(string skin)
    {
        saves.currentSkin = skin;
        Save();
    }

    public int GetIsRandomSkin() { return saves.isRandomSkin; }

    public void SetIsRandomSkin(int value)
    {
        saves.isRandomSkin = value;
        Save();
    }

    public int GetTutorialField(int index) { return saves.tutorialFields[index]; }

    public void SetTutorialField(int index, int value)
    {
        saves.tutorialFields[index] = value;
        Save();
    }

    public int GetIsGlobalTutorial() { return device.isGlobalTutorial; }

    public void SetGlobalTutorialCompleted()
    {
        device.isGlobalTutorial = 1;
        File.WriteAllText(DevicePath, JsonMapper.ToJson(device));
    }

    public int GetTutorialCountDeath() { return saves.tutorialCountDeath; }

    public void SetTutorialCountDeath(int value)
    {
        saves.tutorialCountDeath = value;
        Save();
    }

    public string GetCurrentQuest() { return saves.currentQuest; }

    public void SetCurrentQuest(string quest)
    {
        saves.currentQuest = quest;
        Save();
    }

    public string GetLastCompletedQuest() { return saves.lastCompletedQuest; }

    public void SetLastCompletedQuest(string quest)
    {
        saves.lastCompletedQuest = quest;
        Save();
    }

    /// <summary>When the last daily quest was done, in Unix seconds; 0 before the first.</summary>
    public long GetDailyQuestTime() { return saves.dailyQuestTime; }

    public void SetDailyQuestTime(long time, bool isSave)
    {
        saves.dailyQuestTime = time;
        if (isSave)
        {
            Save();
        }
    }

    /// <summary>Unix seconds of the device clock.</summary>
    public long GetCurrentTimeLocal()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public int GetCurrentRewardsValue() { return saves.currentRewardsValue; }

    public void SetCurrentRewardsValue(int value)
    {
        saves.currentRewardsValue = value;
        Save();
    }

    public int GetCurrentRewardsEarnValue() { return saves.currentRewardsEarnValue; }

    public void SetCurrentRewardsEarnValue(int value)
    {
        saves.currentRewardsEarnValue = value;
        Save();
    }

    public int GetCurrentTimeLock() { return saves.currentTimeLock; }

    public void SetCurrentTimeLock(int value)
    {
        saves.currentTimeLock = value;
        Save();
    }

    public int GetCurrentPriceBox() { return saves.currentPriceBox; }

    public void SetCurrentPriceBox(int value)
    {
        saves.currentPriceBox = value;
        Save();
    }

    public int GetWindowChestCountShow() { return saves.windowChestCountShow; }

    public void SetWindowChestCountShow(int value)
    {
        saves.windowChestCountShow = value;
        Save();
    }

    public string GetLastWindowScene() { return saves.lastWindowScene; }

    public void SetLastWindowScene(string scene)
    {
        saves.lastWindowScene = scene;
        Save();
    }

    /// <summary>-1 until the first known server time is stored.</summary>
    public long GetWaitingRewardsTime() { return saves.waitingRewardsTime; }

    public void SetWaitingRewardsTime(long time)
    {
        saves.waitingRewardsTime = time;
        Save();
    }

    /// <summary>1 while a reward from the server waits to be paid (GetIsBufferServerReward).</summary>
    public void SetIsGetServerReward(int value)
    {
        saves.isBufferServerReward = value;
        Save();
    }

    public int GetIsBufferServerReward() { return saves.isBufferServerReward; }

    public string GetBufferServerLeague() { return saves.bufferServerLeague; }

    public void SetBufferServerLeague(string league)
    {
        saves.bufferServerLeague = league;
        Save();
    }

    public int GetBufferServerTopPlace() { return saves.bufferServerTopPlace; }

    public void SetBufferServerTopPlace(int place)
    {
        saves.bufferServerTopPlace = place;
        Save();
    }

    public void SetFailBlock(string block)
    {
        failBlock = block;
    }

    // ---------------------------------------------------------------- run flags

    public bool GetIsRewardsShowOne() { return isRewardsShowOne; }

    public void SetIsRewardsShowOne(bool isValue)
    {
        isRewardsShowOne = isValue;
    }

    public bool GetIsContinueOneUse() { return isContinueOneUse; }

    public void SetIsContinueOneUse(bool isValue)
    {
        isContinueOneUse = isValue;
    }

    /// <summary>The scene the loading scene loads next.</summary>
    public string GetLoadLevel() { return loadLevel; }

    public void SetLoadLevel(string level)
    {
        loadLevel = level;
    }

    // ---------------------------------------------------------------- leagues table

    public void SetPlayersStorageFromBuffer()
    {
        List<PlayerEntry> filled = new List<PlayerEntry>();
        foreach (PlayerEntry entry in bufferDataSocial)
        {
            if (entry != null && entry.userId != string.Empty)
            {
                filled.Add(entry.Copy());
            }
        }
        dataSocial = filled.ToArray();
    }

    // ---------------------------------------------------------------- texts

    public string GetLang()
    {
        return Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en";
    }

    /// <summary>The rows of Resources/texts_LANG.xml, or of texts_en.xml when there is none.</summary>
    public Strings[] GetStructStr()
    {
        string lang = GetLang();
        if (structStr == null || structStrLang != lang)
        {
            TextAsset asset = Resources.Load<TextAsset>("texts_" + lang);
            if (asset == null)
            {
                asset = Resources.Load<TextAsset>("texts_en");
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(asset.text);
            List<Strings> rows = new List<Strings>();
            foreach (XmlElement row in doc.DocumentElement.GetElementsByTagName("string"))
            {
                rows.Add(new Strings(row["id"], row["text"]));
            }
            structStr = rows.ToArray();
            structStrLang = lang;
        }
        return structStr;
    }

    // ---------------------------------------------------------------- level data

    /// <summary>
    /// A level data file in levelDataFolder (default: level_data under persistentDataPath);
    /// encrypted files end in .bytes, plain ones in .json.
    /// </summary>
    public string GetPathFile(string name, bool isCrypted)
    {
        string folder = levelDataFolder;
        if (folder == string.Empty)
        {
            folder = Path.Combine(Application.persistentDataPath, "level_data");
        }
        return Path.Combine(folder, name + (isCrypted ? ".bytes" : ".json"));
    }

    public string[] JsonListToArray(string json)
    {
        return JsonMapper.ToObject<string[]>(json);
    }

    /// <summary>
    /// Reads block_bases.bytes, a JSON object of block name -> element list encrypted with
    /// keyCryptBlockBases. Without the file or the key, blocks stays empty and an error is logged.
    /// </summary>
    private void LoadBlocks()
    {
        blocks = new Dictionary<string, List<Element>>();
        string path = GetPathFile("block_bases", true);
        if (!File.Exists(path))
        {
            Debug.LogError("[GlobalManager] block bases not found: " + path);
            return;
        }
        if (keyCryptBlockBases == string.Empty)
        {
            Debug.LogError("[GlobalManager] no key for the block bases (keyCryptBlockBases)");
            return;
        }
        string json = DataProtection.Decrypt(File.ReadAllText(path), keyCryptBlockBases);
        blocks = JsonMapper.ToObject<Dictionary<string, List<Element>>>(json);
    }
}
