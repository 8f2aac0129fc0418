using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// GlobalManager and SettingsSerialization on global_manager: saves kept per profile on disk, the
/// input lock and the shipped texts.
/// </summary>
public class GlobalManagerTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GlobalManagerTests()
    {
        Engine.Reset();
        Engine.DataFolder = folder;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    // A fresh start of the game on the same data folder: Awake loads settings and saves.
    private static GlobalManager Start()
    {
        Engine.Reset();
        GameObject go = new GameObject("global_manager");
        go.AddComponent<SettingsSerialization>();
        return go.AddComponent<GlobalManager>();
    }

    private static void SignIn(GlobalManager gm, string type, string uid, string typeSaves)
    {
        SettingsSerialization settings = gm.GetComponent<SettingsSerialization>();
        settings.SetTypeSession(type);
        settings.SetProfileId(uid);
        gm.InitSaves(typeSaves);
        gm.SetProfileId(uid);
    }

    [Fact]
    public void SavesWrittenByOneRunAreReadByTheNext()
    {
        GlobalManager gm = Start();
        Assert.Equal(gm.GetLeaguesList()[0], gm.GetLeague());
        gm.SetCoinsCount(42);
        gm.SaveResult(0);
        gm.SetLeague("silver");
        gm.SetTutorialField(2, 1);
        gm.AddedSkinToArray("3");
        gm.GetComponent<SettingsSerialization>().SetIsMusicOn(0);

        gm = Start();
        Assert.Equal(42, gm.GetCoinsCount());
        Assert.Equal("silver", gm.GetLeague());
        Assert.Equal(1, gm.GetTutorialField(2));
        Assert.Contains("3", gm.GetSkins());
        Assert.Equal(0, gm.GetComponent<SettingsSerialization>().GetIsMusicOn());
    }

    [Fact]
    public void ProfilesKeepApartAndLinkingCarriesTheCurrentSaves()
    {
        GlobalManager gm = Start();
        gm.InitSaves("guest");
        gm.SetCoinsCount(42);

        SignIn(gm, "vk", "111", "vk");
        Assert.Equal(0, gm.GetCoinsCount());
        gm.SetCoinsCount(7);

        SignIn(gm, "guest", string.Empty, "guest");
        Assert.Equal(42, gm.GetCoinsCount());

        // Linking ties the guest saves to a new Facebook profile.
        SignIn(gm, "fb", "222", "linking");
        gm = Start();
        Assert.Equal("222", gm.GetProfileId());
        Assert.Equal(42, gm.GetCoinsCount());

        SignIn(gm, "vk", "111", "vk");
        Assert.Equal(7, gm.GetCoinsCount());
        Assert.Equal("111", gm.GetProfileId());
    }

    [Fact]
    public void TheLockHoldsUntilReleasedWhateverTheTag()
    {
        GlobalManager gm = Start();
        Assert.False(gm.IsLock());
        gm.Lock(true);
        Assert.True(gm.IsLock());
        gm.Lock(false, "WindowEvent.cs WindowTutorialEventShowEnd");
        Assert.False(gm.IsLock());
    }

    [Fact]
    public void TextsComeFromTheShippedFile()
    {
        Start();
        GameObject root = new GameObject("game_root_object");
        GameObject label = new GameObject("label");
        label.transform.SetParent(root.transform);
        Text text = label.AddComponent<Text>();
        text.text = "str_window_shopskin_buy";
        GameXmlParser parser = new GameObject("game_controller").AddComponent<GameXmlParser>();
        Engine.RunFrame();

        Assert.Equal("Buy", text.text);
        Assert.Equal("h", parser.GetRowText("str_hour"));
        Assert.Equal("You finished the <param1> league in place <param2>!", parser.GetRowText("str_window_league_server_reward_body"));
        Assert.Equal(string.Empty, parser.GetRowText("str_no_such_text"));
    }
}
