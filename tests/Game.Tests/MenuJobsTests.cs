/*
 * Each test plays the same opening to reach the losing window: play, dismiss the daily window,
 * burst, decline the continue. It then opens one menu scene from there or from the HUD settings,
 * and checks the log and the saved JSON. Run always builds default level data in the folder and
 * passes no options. Burst is reused after a chest or box scene returns to the level, so each
 * return lands on the losing window again. The box of skins test spends the crystals the chest
 * fragment grants, so the two fragments must run in that order.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 16 to 20: the skin shop, leagues, chest, box of skins and settings scenes, reached from the
/// level's losing window or its settings buttons through the loading scene.
/// </summary>
public class MenuJobsTests
{
    // A guest plays, bursts in the water, declines the continue: the losing window is up.
    private const string Burst = "frames 2; event ball_1 BallShowEventEnd; frames 2; hit water_collider ball_1; frames 2; "
        + "event ball_1 BallExplosionEventEnd; frames 2; event window_continue WindowContinueEventShowEnd; "
        + "click window_continue_button_cancel_click; frames 1; event window_continue WindowContinueEventHideEnd; frames 2; "
        + "event window_losing WindowLosingEventShowEnd; ";

    /// <summary>
    /// Dismisses the daily window the fresh save shows at the start before Burst.
    /// </summary>
    private const string ToLosing = "click button_play; frames 320; event window_daily WindowDayliEventShowEnd; "
        + "click window_daily_button_ok; frames 1; event window_daily WindowDayliEventHideEnd; " + Burst;

    /// <summary>
    /// Opens the chest from the losing window and collects its crystals. It ends with show and
    /// scene, so the chest texts and the return to the level can be checked.
    /// </summary>
    private const string OpenChest = "click window_losing_bonus_chest; frames 40; event chest_anim_controller WindowChestShowEnd; "
        + "click window_chest_button_open; frames 1; event chest_anim_controller WindowChestOpenEnd; "
        + "click window_chest_button_getcrystals; frames 150; show; event chest_anim_controller WindowChestGetEnd; frames 100; scene; ";

    private static string Run(string data, string commands)
    {
        return PlayerSession.RunLevels(data, PlayerSession.LevelData(data), commands);
    }

    [Fact]
    public void SkinShopShowsOwnedSkinsTogglesRandomBuysNothingUnpaidAndPlaysAnOwnedBall()
    {
        string data = PlayerSession.NewFolder();
        // One failed purchase: the waiting window comes and goes, the network error window
        // explains, and OK closes it. The script runs it once for skin 2 and once for ads removal.
        const string buy = "frames 1; event window_shopskin_waiting WindowShopskinWaitingEventShowEnd; "
            + "event window_shopskin_waiting WindowShopskinWaitingEventHideEnd; frames 1; show; "
            + "event window_network_error WindowNetworkErrorEventShowEnd; click window_network_error_button_ok; "
            + "event window_network_error WindowNetworkErrorEventHideEnd; frames 10; ";
        // Opens the shop from the losing window, pages to skin 2 and toggles random on and off. It
        // then tries to buy skin 2 and ads removal, pages back to skin 1 and presses its button,
        // which plays it and loads the level.
        string output = Run(data, ToLosing + "click window_losing_button_skins; frames 40; scene; show; "
            + "event window_shopskin_scrollcontainer NextScreen; show; click window_shopskin_button_random; show window_shopskin_button_random; "
            + "click window_shopskin_button_random; click window_shopskin_button_buy; " + buy
            + "click window_shopskin_button_ads_disable; " + buy
            + "event window_shopskin_scrollcontainer PreviousScreen; click window_shopskin_button_buy; frames 40; scene; show ball_1");

        string shop = PlayerSession.After(output, "show");
        Assert.Contains("scene shopskin", shop);
        // The first page is the owned skin 1, so its button reads Play and the owned count is 1.
        Assert.Matches("button_buy_name: \"Play\"\\n.*name_skin_text: \"Ball 1\"\\n.*skins_count_value: \"1\"", shop);
        Assert.Matches("button_buy_name: \"Buy\"\\n.*name_skin_text: \"Ball 2\"", PlayerSession.After(output, "event window_shopskin_scrollcontainer NextScreen"));
        Assert.Contains("button_random_skin_checkbox", PlayerSession.After(output, "show window_shopskin_button_random"));
        Assert.Contains("[store] Purchase skin_2 -> unpaid", output);
        Assert.Contains("[store] Purchase ads_disable -> unpaid", output);
        // One error text per failed purchase, two in all.
        Assert.Equal(2, Regex.Matches(output, "window_network_error_text_body: \"The purchase did not go through.\"").Count);
        Assert.Contains("scene level", PlayerSession.After(output, "event window_shopskin_scrollcontainer PreviousScreen"));
        Assert.Contains("ball_1 (", PlayerSession.After(output, "show ball_1"));
        // Nothing was paid and random was toggled twice, so the save still holds only skin 1 with
        // random off, and ads stay enabled.
        Assert.Contains("\"skins\":[\"1\"],\"currentSkin\":\"1\",\"isRandomSkin\":0", PlayerSession.Persistent(data, "saves_guest.json"));
        Assert.Contains("\"isAdsDisable\":0", PlayerSession.Persistent(data, "settings.json"));
    }

    /// <summary>
    /// A guest opening leagues sees the auth window. Signing in from it hides the window and fills
    /// the table. The player's own row, fifth at 0 m, gets the own-row frame and picture though the
    /// sign-in came after the scene started.
    /// </summary>
    [Fact]
    public void LeaguesShowTheAuthWindowToAGuestThenTheRankedPlayersOnceSignedIn()
    {
        string data = PlayerSession.NewFolder();
        string output = Run(data, ToLosing + "click window_losing_button_leagues; frames 40; scene; show; "
            + "event window_auth WindowAuthEventShowEnd; click window_auth_vk_login_click; frames 1; "
            + "event window_waiting WindowWaitingEventShowEnd; frames 5; event window_waiting WindowWaitingEventHideEnd; show window_auth; "
            + "event window_auth WindowAuthEventHideEnd; frames 100; "
            + "show window_leagues_content_panel; show window_leagues_strip; show window_leagues_current_league_icon; "
            + "show; click window_leagues_rewards_place2; frames 1; show window_info");

        Assert.Contains("scene leagues", output);
        Assert.Contains("window_auth_text: \"Sign in to see your league\"", PlayerSession.After(output, "show"));
        // Once signed in, the auth window hides too.
        Assert.Contains("Animator triggers [show, static, hide]", PlayerSession.After(output, "show window_auth"));
        // The player's own row is marked though the sign-in came after the scene started.
        string panel = PlayerSession.After(output, "show window_leagues_content_panel");
        // (Network lines, unindented, may fall between a row's indented lines.)
        Assert.Matches("(?s)\"Dmitry Orlov\".*icon_frame_me \\(0, 0, 0\\)\n(?:\\S[^\n]*\n)* +Image(?:\n\\S[^\n]*)*$", panel.Split("\n> ")[0]);
        // (?s) lets the dot cross lines, so the rows are checked in this order across the whole
        // panel output.
        Assert.Matches("(?s)\"Alex\".*\"250 m\".*\"1\".*\"Maria\".*\"Ivan\".*\"Kate\".*bot_picture_3.*"
            + "\"Dmitry Orlov\".*\"0 m\".*\"5\".*sprite http://127.0.0.1:\\d+/pic/200001.png", panel);
        string strip = PlayerSession.After(output, "show window_leagues_strip");
        // The wood icon is absent from the strip itself; wood shows only as the current league's
        // sprite, checked below.
        Assert.DoesNotContain("window_leagues_icon_wood", strip.Substring(0, strip.IndexOf("> show window_leagues_current")));
        Assert.Contains("window_leagues_icon_bronze (-38, 0, 0)", strip);
        Assert.Contains("sprite main_resources/icon_leagues/icon_league_wood", strip);
        Assert.Contains("window_leagues_current_league_name: \"Wood league\"", strip);
        // Place 2's rewards window lists 20 crystals on the line after the crystal reward text.
        Assert.Matches("(?s)window_info_text_title.*\"Rewards for the top three places\".*window_info_crystal_reward_text[^\\n]*\\n *Text \"20\"",
            PlayerSession.After(output, "show window_info"));
    }

    /// <summary>
    /// The chest pays 100 crystals and counts them up on screen. It shows 0 h 10 min until the next
    /// chest and returns to the level.
    /// </summary>
    [Fact]
    public void ChestGrantsCrystalsCountsThemUpShowsTheNextChestTimeAndReturnsToTheLevel()
    {
        string data = PlayerSession.NewFolder();
        string output = Run(data, ToLosing + OpenChest);

        Assert.Contains("[analytics] CustomEventGetCrystal type_get=chest_rewards get_count=100", output);
        string chest = PlayerSession.After(output, "show");
        Assert.Contains("window_chest/coins_count: \"100\"", chest);
        Assert.Contains("window_chest_message_time: \"0 h 10 min\"", chest);
        Assert.Contains("window_chest_count_crystal: \"100\"", chest);
        Assert.Contains("scene level", PlayerSession.After(output, "scene"));
        Assert.Contains("\"coins\":100", PlayerSession.Persistent(data, "saves_guest.json"));
    }

    [Fact]
    public void BoxOfSkinsGrantsAMissingSkinThatTheShopShowsOwned()
    {
        string data = PlayerSession.NewFolder();
        // Seven page turns, each followed by a show, print the first eight pages, so the granted
        // skin's page is in the log wherever it sits among them.
        string pages = string.Concat(System.Linq.Enumerable.Repeat("event window_shopskin_scrollcontainer NextScreen; show; ", 7));
        // The chest's 100 crystals pay for the box, leaving 0. After the box scene returns to the
        // level, Burst reaches the losing window again to open the shop.
        string output = Run(data, ToLosing + OpenChest
            + "event window_losing WindowLosingEventShowEnd; click window_losing_button_restart; frames 1; event window_losing WindowLosingEventHideEnd; "
            + Burst + "click window_losing_bonus_boxskin; frames 40; event box_anim_skin_controller WindowBoxSkinShowEnd; click window_boxskin_button_open; "
            + "frames 1; event box_anim_skin_controller WindowBoxSkinOpenEnd; event window_boxskin_price WindowBoxskinPriceEventHideEnd; frames 1; "
            + "event window_boxskin_button_get WindowBoxskinButtonGetEventShowEnd; show; click window_boxskin_button_backward; frames 40; scene; "
            + Burst + "click window_losing_button_skins; frames 40; " + pages);

        Assert.Contains("[analytics] CustomEventUseCrystal type_use=boxskin use_count=100", output);
        Assert.Contains("window_boxskin/coins_count: \"0\"", output);
        Assert.Contains("scene level", PlayerSession.After(output, "scene"));
        // Groups[1] is empty when the save holds no second skin, which the next assert rejects.
        string skin = Regex.Match(PlayerSession.Persistent(data, "saves_guest.json"), "\"skins\":\\[\"1\",\"(\\w+)\"\\]").Groups[1].Value;
        Assert.NotEqual(string.Empty, skin);
        // The granted skin's page reads Play and the owned count is 2.
        Assert.Matches("button_buy_name: \"Play\"\\n.*name_skin_text: \"Ball " + skin + "\"\\n.*skins_count_value: \"2\"", output);
    }

    /// <summary>
    /// From the HUD settings: credits and three links, then linking the guest to a button_vk
    /// account, which writes that account's save. Last comes the guest button, which logs out and
    /// stores a guest session.
    /// </summary>
    [Fact]
    public void SettingsShowCreditsLinksAndLinkAGuestToVkWithItsAccountThenBackToGuest()
    {
        string data = PlayerSession.NewFolder();
        string output = Run(data, "click button_play; frames 200; event window_daily WindowDayliEventShowEnd; click interface_button_settings; frames 1; "
            + "event interface_button_settings_group InterfaceButtonSettingsGroupEventShowEnd; click interface_button_settings_info; frames 60; "
            + "click window_settings_button_credits; show; click window_credits_buttons_close; click window_settings_button_support; "
            + "click window_settings_button_terms; click window_settings_button_policy; show window_settings_group; "
            + "click window_settings_button_vk; frames 1; event window_action WindowActionEventShowEnd; click window_action_button_linking; frames 1; "
            + "event window_action WindowActionEventHideEnd; frames 1; event window_waiting WindowWaitingEventShowEnd; frames 5; "
            + "event window_waiting WindowWaitingEventHideEnd; frames 100; show player_info; click window_settings_button_guest; frames 40; scene");

        Assert.Contains("window_credits_name_0: \"Game design\"", output);
        Assert.Contains("[OpenURL] http://developer.example/game-support/", output);
        Assert.Contains("[OpenURL] http://developer.example/terms-of-use/", output);
        Assert.Contains("[OpenURL] http://developer.example/privacy-policy/", output);
        // Before linking, the group offers the button_vk link and, up to the next click, shows no
        // player info.
        string guest = PlayerSession.After(output, "show window_settings_group");
        Assert.Contains("window_settings_button_vk", guest);
        Assert.DoesNotContain("player_info", guest.Substring(0, guest.IndexOf("> click")));
        Assert.Contains("[IWindowActionFade] typeAction linking", output);
        string account = PlayerSession.After(output, "show player_info");
        Assert.Matches("(?s)sprite http://127.0.0.1:\\d+/pic/200001.png.*Text \"Dmitry Orlov\".*player_info_vk", account);
        // Only the linked account's badge shows; the other badge is absent up to the next click.
        Assert.DoesNotContain("player_info_fb", account.Substring(0, account.IndexOf("> click")));
        Assert.True(File.Exists(Path.Combine(data, "persistent", "saves_vk_200001.json")));
        Assert.Contains("[vk] logout 200001", output);
        Assert.Contains("scene level", PlayerSession.After(output, "scene"));
        // settings.json keeps the session type, guest again after the logout.
        Assert.Contains("\"typeSession\":\"guest\"", PlayerSession.Persistent(data, "settings.json"));
    }
}
