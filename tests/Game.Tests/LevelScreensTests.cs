/*
 * Each test makes a fresh data folder and level data, then runs one scripted player session
 * through Run. It then checks the returned text log and the JSON files the run left in the
 * persistent folder. Scripts are glued from shared fragments: Guest starts play, IntoFlight
 * reaches the flight, Burst ends a life on the water and EndCulling reports the finish block's
 * edges. Commands are echoed in the log behind "> ", so tests cut the log with After and Split to
 * check what one command printed. Tests that need earlier state run twice on one folder or edit a
 * save between runs.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// Jobs 10 to 15 through the player's level scene: finish, pause and exit, settings toggles,
/// daily quests, tutorial, league up and rewards from the server.
/// </summary>
public class LevelScreensTests
{
    /// <summary>
    /// Ends with a separator so more commands can be appended straight after the shared flight
    /// script.
    /// </summary>
    private const string IntoFlight = PlayerSession.IntoFlight + "; ";

    /// <summary>
    /// Most scripts open with it. The last-league test clicks play with its own 150 frames instead,
    /// and the server test signs in through button_vk instead.
    /// </summary>
    private const string Guest = "click button_play; frames 30; ";

    // A burst on the water, the continue window cancelled, the losing window shown.
    private const string Burst = "hit water_collider ball_1; event ball_1 BallExplosionEventEnd; frames 1; "
        + "event window_continue WindowContinueEventShowEnd; click window_continue_button_cancel_click; "
        + "event window_continue WindowContinueEventHideEnd; frames 2; event window_losing WindowLosingEventShowEnd; ";

    // The end block's variant is random: the culling is told of each possible edge.
    private static readonly string EndCulling = string.Concat(Enumerable.Range(1, 6).Select(v => "trigger collider_culling_top line_edge_block_end_" + v + "; "));

    /// <summary>
    /// Takes the command script before the level data and passes both to RunLevels in its own
    /// order. Extra options go through as given, such as the pause test's "--server" and URL pair.
    /// </summary>
    private static string Run(string data, string commands, string levels, params string[] options)
    {
        return PlayerSession.RunLevels(data, levels, commands, options);
    }

    /// <summary>
    /// Flies up, bursts, restarts, then crosses the finish. The win moves the guest from wood to
    /// bronze and adds the wood skin, and after OK the level is loaded again with the best height
    /// back at zero.
    /// </summary>
    [Fact]
    public void FinishShowsTheWinningWindowAndOkMovesToTheNextLeagueWithItsSkin()
    {
        string data = PlayerSession.NewFolder();
        // Only the two tests in this class that trigger finish_zone ask for level data with the
        // finish turned on.
        string levels = PlayerSession.LevelData(data, finish: true);
        // The script moves the ball to 30 and bursts it, declines the continue and restarts from
        // the losing window. It then waits for the ball to show again, reports all six end-block
        // edges, enters the finish zone and takes the winning window's OK.
        string output = Run(data, Guest + IntoFlight + "move ball_1 3.5 30; frames 1; " + Burst
            + "click window_losing_button_restart; event window_losing WindowLosingEventHideEnd; frames 70; show; event ball_1 BallShowEventEnd; "
            + EndCulling + "frames 1; trigger finish_zone ball_collider; event board_final_ball BallFlyWinEnd; frames 1; "
            + "event window_winning WindowWinningEventShowEnd; show; click window_winning_button_ok; frames 10; scene; show", levels);

        // 36 m is the best height the first flight left before its burst; it is checked anywhere
        // in the log.
        Assert.Contains("best_hight_value: \"36 m\"", output);
        string winning = PlayerSession.After(output, "show");
        Assert.Contains("window_winning_text_body: \"You reached the finish! Next league: Bronze\"", winning);
        Assert.Contains("board_back_leaf_left: triggers show", winning);
        // After the final scene command the level is loaded again and its best height reads 0 m,
        // in line with the reset saved below.
        Assert.Contains("scene level", PlayerSession.After(output, "scene"));
        Assert.Contains("best_hight_value: \"0 m\"", PlayerSession.After(output, "scene"));
        // The fields' serialized order is part of the check: best height and retries reset, the
        // league moves to bronze with wood as the last done league, and the wood skin joins skin
        // 1.
        string saves = PlayerSession.Persistent(data, "saves_guest.json");
        Assert.Contains("\"bestHeight\":0,\"retries\":0,\"league\":\"bronze\",\"lastDoneLeague\":\"wood\",\"skins\":[\"1\",\"wood\"]", saves);
    }

    /// <summary>
    /// A save edited to platinum makes the next win a plain restart. The winning window's OK logs
    /// RestartButtonClick, a second tap starts the new flight, and a burst at 10 saves a fresh best
    /// height with one retry.
    /// </summary>
    [Fact]
    public void AWinInTheLastLeagueRestartsTheLevelWithTheBestHeightResetForAFlightThatTheFirstTapStarts()
    {
        string data = PlayerSession.NewFolder();
        string levels = PlayerSession.LevelData(data, finish: true);
        // This first run only creates the guest save that the next line edits.
        Run(data, Guest + IntoFlight, levels);
        // Replace needs these fields in exactly this order and with these values. If the text is
        // not found the save is left as it was and the second run plays in wood instead of
        // platinum.
        File.WriteAllText(Path.Combine(data, "persistent", "saves_guest.json"), PlayerSession.Persistent(data, "saves_guest.json").Replace("\"bestHeight\":0,\"retries\":0,\"league\":\"wood\",\"lastDoneLeague\":\"\"", "\"bestHeight\":90,\"retries\":0,\"league\":\"platinum\",\"lastDoneLeague\":\"platinum\""));
        string output = Run(data, "click button_play; frames 150; event ball_1 BallShowEventEnd; tap; " + EndCulling + "frames 1; trigger finish_zone ball_collider; "
            + "event board_final_ball BallFlyWinEnd; frames 1; event window_winning WindowWinningEventShowEnd; click window_winning_button_ok; "
            + "event window_winning WindowWinningEventHideEnd; frames 80; event ball_1 BallShowEventEnd; tap; show interface_buttons; "
            + "move ball_1 0 10; hit water_collider ball_1; frames 1", levels);

        // The winning window's OK is reported as a restart rather than a league move.
        Assert.Contains("RestartButtonClick window_winning", output);
        // The pause button in the interface_buttons output shows the HUD is back for the restarted
        // flight.
        Assert.Contains("interface_button_pause (", PlayerSession.After(output, "show interface_buttons"));
        // A burst below the last league's former best keeps the win's reset (90 m is not written back).
        Assert.Contains("\"bestHeight\":16,\"retries\":1", PlayerSession.Persistent(data, "saves_guest.json"));
    }

    /// <summary>
    /// One run checks three things. The back key opens the exit window and holds the ball until No.
    /// Pause holds the ball until the 3, 2, 1 countdown ends. Yes on the exit window quits before
    /// the last scene command can run.
    /// </summary>
    [Fact]
    public void PauseHoldsTheBallUntilTheCountdownAndTheBackKeyOpensTheExitWindow()
    {
        string data = PlayerSession.NewFolder();
        // A server that takes the first request and never answers: the client sends nothing more,
        // so no network line falls between the countdown's lines however slow the machine is.
        using TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port. The URL below is built from the port actually
        // bound, and the using declaration stops the listener when the test ends.
        silent.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/rpc";
        // 185 frames cover the countdown from the icon click to the pause window's hide event. The
        // trailing scene command is there so the test can show it never runs after the quit.
        string output = Run(data, Guest + IntoFlight + "frames 1; key escape; show; show ball_1; click window_exit_button_no; show ball_1; "
            + "click interface_button_pause; frames 1; event window_pause WindowPauseEventShowEnd; show ball_1; "
            + "click window_pause_icon; show; frames 185; event window_pause WindowPauseEventHideEnd; show ball_1; "
            + "frames 10; key escape; click window_exit_button_yes; scene", PlayerSession.LevelData(data), "--server", url);

        Assert.Contains("window_exit_text: \"Leave the game?\"", PlayerSession.After(output, "key escape"));
        // While the exit window is open the ball's body is kinematic.
        Assert.Contains("Rigidbody2D kinematic", PlayerSession.After(output, "show ball_1"));
        // The split keeps only the stretch from No up to the pause click, where the body must no
        // longer be kinematic.
        Assert.DoesNotContain("kinematic", PlayerSession.After(output, "click window_exit_button_no").Split("> click interface_button_pause")[0]);
        string paused = PlayerSession.After(output, "event window_pause WindowPauseEventShowEnd");
        // Between the pause window's show end and the icon click the ball is held again.
        Assert.Contains("Rigidbody2D kinematic", paused.Split("> click window_pause_icon")[0]);
        string resumed = PlayerSession.After(output, "click window_pause_icon");
        Assert.Contains("window_pause_text: \"3\"", output);
        // The countdown must log 3, then 2, then 1, in that order after the icon click.
        Assert.True(resumed.IndexOf("tempTimesOut 3") < resumed.IndexOf("tempTimesOut 2") && resumed.IndexOf("tempTimesOut 2") < resumed.IndexOf("tempTimesOut 1"));
        // The pause window's hide follows the last count on the very next log line.
        Assert.Contains("tempTimesOut 1\nHIDE windowPause", resumed);
        Assert.Contains("[GamePauseOffEnd]", PlayerSession.After(resumed, "event window_pause WindowPauseEventHideEnd"));
        // From the hide end up to the next back key the ball moves freely.
        Assert.DoesNotContain("kinematic", PlayerSession.After(resumed, "event window_pause WindowPauseEventHideEnd").Split("> key escape")[0]);
        Assert.Contains("[Application] Quit", PlayerSession.After(output, "click window_exit_button_yes"));
        // The quit ends the session, so the trailing scene command never shows up in the log.
        Assert.DoesNotContain("> scene", output);
    }

    /// <summary>
    /// Each settings group flips one flag: music in the pause group, sound in the losing group and
    /// record in the HUD group. A second run on the same folder proves the first two were saved and
    /// read back, then flips the third.
    /// </summary>
    [Fact]
    public void SettingsTogglesFlipMuteAndSwapTheirButtonsAndHoldAcrossRuns()
    {
        string data = PlayerSession.NewFolder();
        string levels = PlayerSession.LevelData(data);
        // Pause group: music off. The group closes by a tap with its hide clip; the lock is then free.
        string first = Run(data, Guest + IntoFlight + "click interface_button_pause; frames 1; event window_pause WindowPauseEventShowEnd; "
            + "click window_pause_button_settings; frames 1; event window_pause_settings_group WindowPauseSettingsGroupEventShowEnd; "
            + "click window_pause_button_settings_music; show window_pause_settings_group; show audio_controller; "
            + "click window_pause_button_settings; event window_pause_button_settings ButtonDownAnimEventEnd; "
            + "event window_pause_settings_group WindowPauseSettingsGroupEventHideEnd; frames 10; "
            // Reopened, the group is closed by the resume; the losing group's next tap close then drops it at once.
            + "click window_pause_button_settings; frames 1; event window_pause_settings_group WindowPauseSettingsGroupEventShowEnd; click window_pause_icon; "
            // Losing group: sound off.
            + "frames 185; event window_pause WindowPauseEventHideEnd; " + Burst
            + "click window_losing_button_settings; frames 1; event window_losing_settings_group WindowLosingSettingsGroupEventShowEnd; "
            + "click window_losing_button_settings_sound; show window_losing_settings_group; "
            + "click window_losing_button_settings; event window_losing_button_settings ButtonDownAnimEventEnd; click window_losing_button_settings", levels);
        // Second run: the settings are back; interface group: record off.
        string second = Run(data, Guest + "event ball_1 BallShowEventEnd; show audio_controller; "
            + "click interface_button_settings; frames 1; event interface_button_settings_group InterfaceButtonSettingsGroupEventShowEnd; "
            + "show interface_button_settings_group; click interface_button_settings_record; show interface_button_settings_group", levels);

        // Right after the music toggle the pause group shows its music-off button, and up to the
        // audio check no music-on one.
        string pauseGroup = PlayerSession.After(first, "show window_pause_settings_group");
        Assert.Contains("window_pause_button_settings_music_off", pauseGroup);
        Assert.DoesNotContain("window_pause_button_settings_music_on", pauseGroup.Split("> show audio_controller")[0]);
        // The theme clip keeps playing while muted. The dot in the pattern matches any single
        // character of the clip name.
        Assert.Matches("clip audio/mus/audTheme. muted playing", PlayerSession.After(first, "show audio_controller"));
        // Resuming with the group open closes it through the pause window's hide.
        Assert.Contains("[WindowPauseHide]", PlayerSession.After(first, "click window_pause_icon"));
        // The losing group shows both flags flipped so far, music from the pause group and sound
        // just now, while record stays on.
        string losingGroup = PlayerSession.After(first, "show window_losing_settings_group");
        Assert.Contains("window_losing_button_settings_music_off", losingGroup);
        Assert.Contains("window_losing_button_settings_sound_off", losingGroup);
        Assert.Contains("window_losing_button_settings_record_on", losingGroup);
        // The input is free again: the button opens the group once more.
        Assert.Contains("WindowLosingSettingsGroupShow", PlayerSession.After(first, "event window_losing_button_settings ButtonDownAnimEventEnd"));

        // Only what the group showed before the record click counts as the restored state.
        string restored = PlayerSession.After(second, "show interface_button_settings_group").Split("> click interface_button_settings_record")[0];
        Assert.Contains("interface_button_settings_music_off", restored);
        Assert.Contains("interface_button_settings_sound_off", restored);
        Assert.Contains("interface_button_settings_record_on", restored);
        Assert.Matches("clip audio/mus/audTheme. muted playing", PlayerSession.After(second, "show audio_controller"));
        Assert.Contains("interface_button_settings_record_off", PlayerSession.After(second, "click interface_button_settings_record"));
        // The record click in the second run flips the last flag, so all three are stored as 0.
        Assert.Contains("\"isMusicOn\":0,\"isSoundfxOn\":0,\"isRecordOn\":0", PlayerSession.Persistent(data, "settings.json"));
    }

    /// <summary>
    /// A 120 m daily quest is picked, shown from the HUD button, and paid 20 crystals when a burst
    /// at height 120 finds it done. The save then clears the current quest and keeps the completed
    /// one's name.
    /// </summary>
    [Fact]
    public void DailyQuestIsChosenShownFromTheHudAndPaidWhenABurstFindsItDone()
    {
        string data = PlayerSession.NewFolder();
        // The show right after Guest checks the quest text before the flight. Moving the ball to
        // 120 before the burst completes the quest and reopens the daily window with its done
        // text.
        string output = Run(data, Guest + "show; " + IntoFlight + "frames 10; click interface_button_daily; frames 1; event window_daily WindowDayliEventShowEnd; "
            + "show window_daily; click window_daily_button_ok; event window_daily WindowDayliEventHideEnd; "
            + "move ball_1 3.5 120; frames 1; hit water_collider ball_1; event ball_1 BallExplosionEventEnd; frames 1; "
            + "event window_daily WindowDayliEventShowEnd; show; click window_daily_button_ok; event window_daily WindowDayliEventHideEnd; "
            + "frames 1; show", PlayerSession.LevelData(data));

        Assert.Contains("window_daily_text_body: \"Fly up 120 m\"", PlayerSession.After(output, "show"));
        Assert.Contains("Text \"Fly up 120 m\"", PlayerSession.After(output, "show window_daily"));
        Assert.Contains("[WindowDayliEventHideEnd] value = info", output);
        // The next quest is scheduled as a notification 86400 s, one day, ahead.
        Assert.Contains("[notification] #1 in 86400 s: game: A new daily quest is waiting for you!", output);
        Assert.Contains("window_daily_text_body: \"Daily quest done!\"", output);
        Assert.Contains("[analytics] CustomEventGetCrystal type_get=dailyquest_completed get_count=20", output);
        // The fresh save held nothing, so the 20 crystals from the analytics line are the whole
        // coin balance.
        Assert.Contains("\"coins\":20", PlayerSession.Persistent(data, "saves_guest.json"));
        Assert.Contains("\"currentQuest\":\"\",\"lastCompletedQuest\":\"hight_120\"", PlayerSession.Persistent(data, "saves_guest.json"));
    }

    /// <summary>
    /// The start and move hints appear during the flight script, and the red pipe hint at
    /// check_tutorial_0 stops the ball until a tap closes it. A second pass through the same check
    /// opens nothing. Seen hints are saved in the player's save, and a global flag in global.json.
    /// </summary>
    [Fact]
    public void TutorialHintsShowAtTheirEventsCloseOnATapAndAreRemembered()
    {
        string data = PlayerSession.NewFolder();
        // Replace inserts a show before the tutorial's show event. It relies on that exact event
        // text being in IntoFlight; if it is missing, the script runs without the extra show.
        string output = Run(data, Guest + IntoFlight.Replace("event window_tutorial WindowTutorialEventShowEnd", "show; event window_tutorial WindowTutorialEventShowEnd")
            + "show interface_buttons; trigger collider_culling_top line_edge_block_tutorial_start; frames 1; trigger check_tutorial_0 ball_1; frames 1; "
            + "show ball_1; event window_tutorial WindowTutorialEventShowEnd; show window_tutorial; tap; event window_tutorial WindowTutorialEventHideEnd; "
            + "show ball_bottom; trigger check_tutorial_0 ball_1; frames 1; show window_tutorial", PlayerSession.LevelData(data));

        Assert.Contains("tutorial_text: \"Tap to start the flight\"", output);
        Assert.Contains("tutorial_text: \"Tap on the left or right of the ball to move it\"", output);
        Assert.Contains("tutorial_ball_shell: triggers tutorial_start", output);
        Assert.Contains("interface_button_pause", PlayerSession.After(output, "show interface_buttons"));
        // The red pipe hint at check_tutorial_0 holds the ball until it closes, and comes once.
        Assert.Contains("Rigidbody2D kinematic", PlayerSession.After(output, "show ball_1"));
        Assert.Contains("Text \"Red pipes burst the ball: keep away from them\"", PlayerSession.After(output, "show window_tutorial"));
        // The split keeps only the lines printed by the ball_bottom show, where the body has a
        // velocity again.
        Assert.Contains("Rigidbody2D velocity", PlayerSession.After(output, "show ball_bottom").Split("\n> ")[0]);
        // Entering check_tutorial_0 a second time opens no tutorial window.
        Assert.Contains("No active object named window_tutorial", PlayerSession.After(output, "show ball_bottom"));
        Assert.Contains("\"tutorialFields\":[1,1,0,1,0,0,0,0]", PlayerSession.Persistent(data, "saves_guest.json"));
        // The whole global file must equal this single field.
        Assert.Equal("{\"isGlobalTutorial\":1}", PlayerSession.Persistent(data, "global.json"));
    }

    /// <summary>
    /// A signed-in player gets two server messages before the burst: a league up to bronze and a
    /// first-place reward in wood. Each opens an info window followed by a crystal reward window.
    /// Then the continue window comes up with the new balance.
    /// </summary>
    [Fact]
    public void LeagueUpAndRewardsFromTheServerShowTheInfoWindowAndPayCrystals()
    {
        string data = PlayerSession.NewFolder();
        // One pass through an info window and its crystal reward animation, ending on the centre
        // OK button. The script uses it twice, once for each server message.
        string info = "frames 1; event window_info WindowInfoEventShowEnd; frames 1; event window_rewards_crystal WindowRewardsCrystalEventShowEnd; "
            + "event window_rewards_crystal WindowRewardsCrystalEventGetEnd; frames 10; show; click window_info_button_ok_center; ";
        // Signs in through button_vk instead of Guest, so the save file checked below is named
        // after that account.
        string output = Run(data, "click button_vk; frames 1; event window_waiting WindowWaitingEventShowEnd; "
            + "event window_waiting WindowWaitingEventHideEnd; frames 10; " + IntoFlight
            + "server leagueup bronze 2; server rewards wood 1; frames 90; hit water_collider ball_1; event ball_1 BallExplosionEventEnd; "
            + info + "frames 10; " + info + "event window_info WindowInfoEventHideEnd; frames 1; show", PlayerSession.LevelData(data));

        Assert.Contains("[ServerLeagueUp] prevTopPlace = 2 leagueServer = bronze", output);
        Assert.Contains("[ServerRewards] topPlace = 1 league = wood", output);
        Assert.Contains("window_info_text_title: \"New league!\"", output);
        Assert.Contains("window_info_text_body: \"You have moved up to the league: Bronze\"", output);
        Assert.Contains("[AddCoinsAfterUpdateLeagues] numRewards = 2", output);
        Assert.Contains("window_info_text_body: \"You finished the Wood league in place 1!\"", output);
        // The 30 added to the 20 already held give the 50 checked on the continue window and in
        // the save.
        Assert.Contains("addedCountCoins = 30 currentCountCoins 20", output);
        // The window shows what is paid: the rewarded (wood) league's figure, not the current one's.
        Assert.Contains("window_info_server_reward_text: \"30\"", output);
        // After the rewards window the queue goes on to the next window.
        string last = PlayerSession.After(output, "event window_info WindowInfoEventHideEnd");
        Assert.Contains("window_continue_title: \"Continue?\"", last);
        Assert.Contains("coins_count: \"50\"", last);
        Assert.Contains("\"coins\":50", PlayerSession.Persistent(data, "saves_vk_200001.json"));
        Assert.Contains("\"league\":\"bronze\"", PlayerSession.Persistent(data, "saves_vk_200001.json"));
    }
}
