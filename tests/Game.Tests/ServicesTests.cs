using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : IDisposable
{
    private readonly bool pacing = Engine.Pacing;

    private static void StartEngine()
    {
        Engine.Reset();
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Engine.Pacing = false;
    }

    // The engine is static: later tests get it back as they found it.
    public void Dispose()
    {
        Engine.Reset();
        Engine.Pacing = pacing;
    }

    // Login and the level alternate the two menu themes through this callback.
    [Fact]
    public void AudioControllerCallsBackOnceWhenTheClipEnds()
    {
        StartEngine();
        AudioController audio = new GameObject("audio_controller").AddComponent<AudioController>();
        int clipFrames = Mathf.RoundToInt(Engine.PlaceholderClipLength / Engine.FrameTime);
        int ended = 0;

        audio.PlayAudio("audTheme1", "mus", false, () => ended++);
        Engine.RunFrames(clipFrames / 2);
        Assert.Equal(0, ended);

        Engine.RunFrames(clipFrames);
        Assert.Equal(1, ended);

        Engine.RunFrames(clipFrames * 2);
        Assert.Equal(1, ended);
    }

    // The store stand-in answers unpaid: the shop ends the purchase with an error and no skin.
    [Fact]
    public void APurchaseAnsweredUnpaidLeavesTheSkinUnowned()
    {
        StartEngine();
        Store.AppStore.AnswerPaidForTest(false);
        WindowShopSkin shop = null;
        Player.Prefabs.Register();
        Engine.RegisterPrefab("net_client", () => new GameObject("net_client"));
        Engine.RegisterScene("shopskin", () => shop = BuildShopskinScene());
        Engine.LoadFirstScene("shopskin");
        Engine.RunFrames(2);

        GlobalManager globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
        List<string> owned = globalManager.GetSkins();
        string skin = globalManager.skins.Find(s => s.isLeagueReward == 0 && !owned.Contains(s.skinsId)).skinsId;

        // The buy button, then the waiting window's animation events as the player delivers them.
        shop.currentSkin = skin;
        shop.IWindowShopskinButtonBuy();
        Engine.RunFrames(1);
        shop.windowShopskinWaiting.SendMessage("WindowShopskinWaitingEventShowEnd");
        Assert.False(shop.isPurchaseDone);
        Assert.Contains("hide", shop.windowShopskinWaiting.GetComponent<Animator>().TriggerHistory);

        shop.windowShopskinWaiting.SendMessage("WindowShopskinWaitingEventHideEnd");
        Engine.RunFrames(10);

        Assert.Equal(owned, globalManager.GetSkins());
        Assert.DoesNotContain(skin, globalManager.GetSkins());
        Assert.True(shop.windowNetworkError.activeSelf);
    }

    private static WindowShopSkin BuildShopskinScene()
    {
        GameObject manager = new GameObject("global_manager");
        manager.AddComponent<SettingsSerialization>();
        manager.AddComponent<GlobalManager>();
        manager.AddComponent<RequestsController>();
        manager.AddComponent<RewardsAds>();
        new GameObject("audio_controller").AddComponent<AudioController>();
        new GameObject("purchaser").AddComponent<Purchaser>();

        GameObject root = new GameObject("game_root_object");
        GameObject controller = new GameObject("game_controller");
        controller.AddComponent<GameController>().gameRootObject = root;
        controller.AddComponent<GameXmlParser>();

        GameObject window = Child("window_shopskin", root);
        WindowShopSkin shop = window.AddComponent<WindowShopSkin>();
        shop.buttonBuy = Child("window_shopskin_button_buy", window);
        shop.buttonBuyPrice = Label("window_shopskin_button_buy_price", window);
        shop.buttonBuyName = Label("window_shopskin_button_buy_name", window);
        shop.buttonBuyPriceFly = Label("window_shopskin_button_buy_price_fly", window);
        shop.buttonBuyPriceFly.AddComponent<Animator>();
        shop.buttonRandomSkinCheckbox = Child("window_shopskin_button_random_checkbox", window);
        shop.buttonAdsDisable = Child("window_shopskin_button_ads_disable", window);
        shop.nameSkinText = Label("window_shopskin_name_skin_text", window);
        shop.skinsCountValue = Label("window_shopskin_skins_count_value", window);
        shop.windowShopskinScrollcontainer = Child("window_shopskin_scrollcontainer", window);
        shop.windowShopskinStorage = Child("window_shopskin_storage", window);

        shop.windowShopskinWaiting = Child("window_shopskin_waiting", window);
        shop.windowShopskinWaiting.AddComponent<Animator>();
        shop.windowShopskinWaiting.AddComponent<WindowsEvent>();
        shop.windowShopskinWaiting.SetActive(false);

        // Active in the scene: its Start hides it until an error shows it.
        shop.windowNetworkError = Child("window_network_error", window);
        shop.windowNetworkError.AddComponent<Animator>();
        shop.windowNetworkError.AddComponent<WindowNetworkError>().windowNetworkErrorTextBody = Label("window_network_error_text_body", shop.windowNetworkError);
        return shop;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static GameObject Label(string name, GameObject parent)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<Text>();
        return go;
    }
}
