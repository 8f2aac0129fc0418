/*
 * Drives the player program through chained command strings to check sign-in, the server session,
 * sharing, friends' pictures, ads, recording and the debug panel. Most tests build a chain from
 * the shared constants (Guest or Vk into flight, Burst to lose at 36 m, Again to restart and lose
 * once more), run it through Run, and search the printed transcript or the save files. Server
 * tests start a GameServer.Server, seed a friend with raw RPC batches through Post, and point the
 * player at it with --server. NoServer is an address where the tests expect every RPC to fail. One
 * test hosts Player.Session in this process so it can change ad results between steps, and it must
 * restore the console and global engine state when it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Discord;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Jobs 3, 4 and 21 to 25: sign-in, the server session, sharing, friends' pictures, ads, video
/// recording and the debug panel, through the player's scenes.
/// </summary>
public class ServiceJobsTests
{
    private const string IntoFlight = PlayerSession.IntoFlight;
    private const string Guest = PlayerSession.Guest;
    /// <summary>
    /// Shows and hides the waiting window; sign-in, sharing and the ad videos below each pass
    /// through it.
    /// </summary>
    private const string Waiting = "frames 1; event window_waiting WindowWaitingEventShowEnd; frames 1; event window_waiting WindowWaitingEventHideEnd";
    /// <summary>
    /// VK sign-in from the login scene, then the same steps into flight as a guest takes.
    /// </summary>
    private const string Vk = "click button_vk; " + Waiting + "; " + IntoFlight;
    // A burst at 36 m, the continue window declined, the losing window shown.
    private const string Burst = "move ball_1 0 30; frames 2; hit water_collider ball_1; event ball_1 BallExplosionEventEnd; frames 2; "
        + "event window_continue WindowContinueEventShowEnd; click window_continue_button_cancel_click; "
        + "event window_continue WindowContinueEventHideEnd; frames 2; event window_losing WindowLosingEventShowEnd";
    /// <summary>
    /// Restarts from the losing window, waits for the ball's show clip, taps to launch and bursts
    /// again. Each use adds one burst, so Guest, Burst and two Agains make three.
    /// </summary>
    private const string Again = "click window_losing_button_restart; event window_losing WindowLosingEventHideEnd; frames 70; "
        + "event ball_1 BallShowEventEnd; tap; " + Burst;
    private const string NoServer = "http://127.0.0.1:9/rpc";

    /// <summary>
    /// Each run writes its own level data under the data folder. RunLevels also fails the test if
    /// the player logged an exception.
    /// </summary>
    private static string Run(string data, string commands, params string[] options)
    {
        return PlayerSession.RunLevels(data, PlayerSession.LevelData(data), commands, options);
    }

    /// <summary>
    /// Sends one RPC batch, a JSON array of [component, method, params] entries, and blocks until
    /// the reply body is read.
    /// </summary>
    private static string Post(GameServer.Server server, string batch)
    {
        using (HttpClient client = new HttpClient())
        {
            return client.PostAsync(server.Url, new StringContent(batch, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>A friend (VK 200002) in the wood league with a best height of 20 m.</summary>
    private static void SeedFriend(GameServer.Server server)
    {
        // The login and startGame share one batch, so the friend's league and best height are
        // stored before the player asks for its table.
        Post(server, "[[\"auth\",\"login\",{\"accessToken\":\"200002\",\"deviceId\":\"friend\"}],[\"user\",\"startGame\",{\"socialId\":\"200002\","
            + "\"league\":\"wood\",\"bestHeight\":20,\"isFirstRun\":0,\"sendPlayerCallback\":{\"componentId\":\"user\",\"methodName\":\"GetPlayer\"}}]]");
    }

    [Fact]
    public void SignInFromLoginLoadsTheProfileAndFromTheLosingWindowLinksTheGuestSaves()
    {
        string data = PlayerSession.NewFolder();
        // With --account fb=none the Facebook sign-in fails, so the network error window has to be
        // closed before the VK sign-in can go ahead.
        string output = Run(data, "click button_fb; " + Waiting + "; frames 2; show; event window_network_error WindowNetworkErrorEventShowEnd; click window_network_error_button_ok; "
            + "event window_network_error WindowNetworkErrorEventHideEnd; frames 1; " + Vk + "; scene", "--account", "fb=none");
        Assert.Contains("window_network_error_text_body: \"Could not sign in with Facebook. Please try again.\"", output);
        Assert.Contains("#VKLoginParse uid 200001", output);
        Assert.Contains("#call ServerAuth guid 200001 globalManager.typeAuth auth_vk", output);
        Assert.Contains("[server] user.startGame -> user.GetTable league wood", output);
        Assert.Contains("its me 200001", output);
        Assert.Contains("scene level", PlayerSession.After(output, "scene"));
        // A VK account keeps its saves in a file named after the VK id, not in saves_guest.json.
        Assert.True(File.Exists(Path.Combine(data, "persistent", "saves_vk_200001.json")));

        // Second case in a fresh folder: a guest loses once, then signs in from the losing window.
        // The retry count from that burst must appear in the VK save file, which shows that the
        // guest saves were carried over.
        data = PlayerSession.NewFolder();
        output = Run(data, Guest + "; " + Burst + "; click window_losing_vk_click; " + Waiting + "; frames 120; show");
        Assert.Contains("#call ServerAuth guid 200001 globalManager.typeAuth auth_vk", output);
        Assert.Contains("its me 200001", output);
        Assert.Contains("window_losing_player_4/name_player: \"Dmitry Orlov\"", PlayerSession.After(output, "show"));
        Assert.Contains("\"retries\":1", PlayerSession.Persistent(data, "saves_vk_200001.json"));
    }

    [Fact]
    public void ServerSessionFillsTheTableUploadsTheBestHeightOvertakesAndPlayGoesOnWithoutTheServer()
    {
        using (GameServer.Server server = new GameServer.Server())
        {
            server.Start();
            SeedFriend(server);
            // A second of play after the burst lets the best height's upload reach the server.
            string output = Run(PlayerSession.NewFolder(), Vk + "; " + Burst + "; frames 60", "--server", server.Url);
            // The session first syncs the server time, then starts the game with the VK auth type.
            Assert.Contains("\"setServerTime\",{\"serverTime\":", output);
            Assert.Contains("#call ServerStartGame typeAuth auth_vk", output);
            // The seeded friend logged in first, so it is user_1 in the table; the player becomes
            // user_2.
            Assert.Contains("userId 200002 listPlayers[i].userId user_1", output);
            Assert.Contains("its me 200001", output);
            Assert.Contains("#call ServerSaveData", output);
            // The friend's next request brings the overtake.
            string pushed = Post(server, "[[\"auth\",\"login\",{\"accessToken\":\"200002\",\"deviceId\":\"friend\"}]]");
            // The best height of 36 matches the burst height, so the upload from this run reached
            // the server.
            Assert.Contains("[\"user\",\"GetPlayer\",{\"userId\":\"user_2\",\"socialId\":\"200001\",\"bestHeight\":36", pushed);
        }

        // With no server answering, the guest flight must still reach the burst analytics and the
        // losing window.
        string down = Run(PlayerSession.NewFolder(), Guest + "; " + Burst, "--server", NoServer);
        Assert.Contains("Error: Error in RPC", down);
        // The login is retried each round, one login in a batch.
        string[] logins = down.Split('\n').Where(line => line.Contains("[\"auth\",\"login\"")).ToArray();
        Assert.True(logins.Length > 1);
        // When IndexOf equals LastIndexOf, each printed batch line holds exactly one login
        // request.
        Assert.All(logins, line => Assert.Equal(line.IndexOf("[\"auth\",\"login\""), line.LastIndexOf("[\"auth\",\"login\"")));
        Assert.Contains("[analytics] CustomEventBalloonBurst cause_fail=water league_name=wood height=36", down);
        Assert.Contains("[ShowWindowLosing]", down);
    }

    [Fact]
    public void ShareSendsTheHeightAndLeagueToVkAndTheStatusWindowSaysSo()
    {
        // Asserts that the post goes to the signed-in user's own wall with the burst height and
        // the league name.
        string output = Run(PlayerSession.NewFolder(), Vk + "; " + Burst + "; click window_losing_share_click; frames 2; "
            + "event window_postmessage WindowPostmessageEventShowEnd; click window_postmessage_button_yes; " + Waiting + "; show window_info");
        Assert.Contains("[vk] Api wall.post owner_id=200001 message=\"I flew up 36 m in the Wood league!", output);
        Assert.Contains("Text \"Your post was shared.\"", PlayerSession.After(output, "show window_info"));
    }

    [Fact]
    public void FriendsPicturesAreDownloadedFromTheServerAndTheTableRedrawn()
    {
        using (GameServer.Server server = new GameServer.Server())
        {
            server.Start();
            SeedFriend(server);
            // 150 frames give the sign-in, the table and the picture downloads time to finish
            // before the icons are printed.
            string commands = "click button_vk; " + Waiting + "; frames 150; show top_panel_range_icons";
            string output = Run(PlayerSession.NewFolder(), commands, "--server", server.Url);
            // The picture base is the RPC URL with /rpc swapped for /pic/, with one PNG per social
            // id.
            string pictures = server.Url.Replace("/rpc", "/pic/");
            Assert.Contains("\"photo_50\":\"" + pictures + "200002.png\"", output);
            Assert.Contains("\"photo_50\":\"" + pictures + "200001.png\"", output);
            // One texture was loaded, the friend's, and its completion message was printed.
            Assert.Contains("#LoadPictureCallbackAfterDataSocial countLoadTex 1", output);
            Assert.Contains("[CheckStatusLoadTexture] удачная загрузка текстур", output);
            Assert.Contains("Image sprite " + pictures + "200002.png", output);

            // The server answers RPC on any path but pictures only under /pic/: here they fail
            // with 404 and the row gets the error texture.
            string failed = Run(PlayerSession.NewFolder(), commands, "--server", server.Url.Replace("/rpc", "/x/rpc"));
            // Moving the RPC URL under /x/ also moves the picture base to /x/pic/, which the
            // server does not serve.
            Assert.Contains("Image sprite error " + server.Url.Replace("/rpc", "/x/pic/") + "200002.png", failed);
        }
    }

    [Fact]
    public void AdsShowTheInterstitialAtTheThirdBurstTheRewardedCrystalsAndTheBannerOutsideTheLevel()
    {
        // Without a server the prize timer stays unknown, so the third losing window offers the video.
        string output = Run(PlayerSession.NewFolder(), Guest + "; " + Burst + "; " + Again + "; " + Again + "; "
            + "click window_losing_bonus_ads; " + Waiting + "; frames 70; show window_rewards_crystal; "
            + "event window_rewards_crystal WindowRewardsCrystalEventGetEnd; click window_losing_button_leagues; frames 100; scene",
            "--server", NoServer);
        // Exactly one interstitial over three bursts, counted as non-overlapping matches.
        Assert.Equal(1, CountOf(output, "show_fullscreen_ads"));
        Assert.Contains("[ads] Show video -> Finished", output);
        Assert.Contains("[ads] Show rewardedVideo -> Finished", output);
        // The rewarded video earns 100 crystals, and the rewards window shows the same number.
        Assert.Contains("type_get=earn_ads get_count=100", output);
        Assert.Contains("Text \"100\"", PlayerSession.After(output, "show window_rewards_crystal"));
        // The banner appears once the player leaves the level for the leagues scene.
        Assert.Contains("[ads] Banner.Show banner", output);
        Assert.Contains("scene leagues", PlayerSession.After(output, "scene"));
    }

    [Fact]
    public void ASkippedVideoHidesTheBonusAndAFailedOneShowsTheNetworkError()
    {
        // Runs in this process rather than as a separate program, so the test can set the next ad
        // result between steps. Console output goes to a StringWriter.
        string data = PlayerSession.NewFolder();
        StringWriter written = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(written);
        try
        {
            Player.Session session = new Player.Session(Player.Options.Parse(new[] { "--data", data, "--seed", "7",
                "--level-data", PlayerSession.LevelData(data), "--level-key", PlayerSession.LevelKey, "--server", NoServer }));
            session.Start();
            // Splits commands the same way PlayerSession.Run does, one session.Execute for each
            // command.
            Action<string> run = commands => Array.ForEach(commands.Split("; "), line => session.Execute(line));
            // Stops after the waiting window's show clip and before the video plays, so that
            // video's result can be set to skipped.
            run(Guest + "; " + Burst + "; " + Again + "; " + Again + "; click window_losing_bonus_ads; frames 1; event window_waiting WindowWaitingEventShowEnd");
            Advertisement.SetNextResultForTest(ShowResult.Skipped);
            run("frames 1; event window_waiting WindowWaitingEventHideEnd; frames 2");
            Assert.Contains("[REWARDS][SkipAfterEarn]", written.ToString());
            // After a skipped video the bonus ads button is gone from the scene.
            Assert.Null(GameObject.Find("window_losing_bonus_ads"));

            // With ads not ready, the video started from the continue window fails.
            Advertisement.SetReadyForTest(false);
            // This is Again without its trailing Burst, followed by a burst written out by hand
            // that picks the continue window's ads button instead of declining.
            run(Again.Replace("; " + Burst, string.Empty) + "; move ball_1 0 30; frames 2; hit water_collider ball_1; "
                + "event ball_1 BallExplosionEventEnd; frames 2; event window_continue WindowContinueEventShowEnd; "
                + "click window_continue_button_ads; " + Waiting + "; frames 2");
            Assert.Contains("[REWARDS][RewardedVideoContinueFail]", written.ToString());
            Assert.Equal("The video could not be loaded. Please try again later.",
                GameObject.Find("window_network_error_text_body").GetComponent<UnityEngine.UI.Text>().text);
            session.Dispose();
        }
        finally
        {
            // Restores the console, the ad readiness, the core and the engine, so later tests do
            // not inherit this session's state.
            Console.SetOut(console);
            Advertisement.SetReadyForTest(true);
            Core.RemoveCore();
            Engine.Reset();
        }
        // Checked after the session has ended, over everything it printed.
        Assert.DoesNotContain("Exception:", written.ToString());
    }

    [Fact]
    public void RecordingRunsDuringPlayPausesWithThePauseWindowStopsAtTheBurstAndReplays()
    {
        // The pause button, then the pause window's show clip; it is used twice below.
        string pause = "click interface_button_pause; frames 1; event window_pause WindowPauseEventShowEnd; ";
        string paused = Guest + "; " + pause;
        // 200 frames pass between the resume click and the hide clip, so recording resumes while
        // the window is still closing.
        string resume = "click window_pause_icon; frames 200; event window_pause WindowPauseEventHideEnd; ";
        // Leaving to the leagues from the pause window and coming back starts a second flight,
        // which bursts and is then replayed.
        string output = Run(PlayerSession.NewFolder(), paused + resume + pause + "click window_pause_button_leagues; frames 40; "
            + "event window_auth WindowAuthEventShowEnd; click window_leagues_button_backward; frames 60; event ball_1 BallShowEventEnd; frames 1; "
            + Burst + "; click window_losing_button_replay");
        // Collects the everyplay events in print order. Stop and replay lines are kept whole so
        // their recording numbers and height can be compared.
        string order = string.Join(",", System.Text.RegularExpressions.Regex.Matches(output, @"\[everyplay\] (StartRecording|PauseRecording|ResumeRecording|StopRecording[^\n]*|PlayLastRecording[^\n]*)")
            .Select(m => m.Groups[1].Value));
        // The flight after leaving from the pause window is a recording of its own.
        Assert.Equal("StartRecording,PauseRecording,ResumeRecording,PauseRecording,StopRecording -> recording #1,"
            + "StartRecording,StopRecording -> recording #2 height=36,PlayLastRecording #2", order);

        // Recording switched off in the pause window leaves the replay button's collider off: the tap reaches nothing.
        string off = Run(PlayerSession.NewFolder(), paused + "click window_pause_button_settings; frames 1; "
            + "event window_pause_settings_group WindowPauseSettingsGroupEventShowEnd; click window_pause_button_settings_record; "
            + resume + Burst + "; click window_losing_button_replay");
        // The off setting leaves the replay button's collider disabled.
        Assert.Contains("window_losing_button_replay's Collider2D is disabled (not clickable)", off);
        Assert.DoesNotContain("PlayLastRecording", off);
    }

    [Fact]
    public void DebugPanelAddsCrystalsSkipsTheLosingWindowAndMovesToTheNextLeague()
    {
        string data = PlayerSession.NewFolder();
        // Adds 100 crystals from the debug panel, bursts, skips the losing window, then moves on
        // to the next league.
        string output = Run(data, Guest + "; click cheater_btn; click cheater_add_crystal_100; show coins_count; " + Burst
            + "; click cheater_skip; frames 2; show window_losing; click cheater_next_league; frames 100; scene");
        Assert.Contains("Text \"100\"", PlayerSession.After(output, "show coins_count"));
        // The skip hides the losing window right after it was shown.
        Assert.Contains("Animator triggers [show, hide]", PlayerSession.After(output, "show window_losing"));
        Assert.Contains("scene level", PlayerSession.After(output, "scene"));
        string saves = PlayerSession.Persistent(data, "saves_guest.json");
        Assert.Contains("\"coins\":100", saves);
        // The league after wood is bronze, and it is stored in the guest save.
        Assert.Contains("\"league\":\"bronze\"", saves);
    }

    /// <summary>
    /// Counts occurrences by how much the text shrinks when every copy of part is removed. For
    /// example, "ab" twice in a 10-character text leaves 6 characters, so (10 - 6) / 2 = 2.
    /// </summary>
    private static int CountOf(string text, string part)
    {
        return (text.Length - text.Replace(part, string.Empty).Length) / part.Length;
    }
}
