using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 5 to 9: level build, flight, burst, continue and the losing window, through the player's
/// level scene on the tests' own level (eleven blocks, fifteen in the build test; seed 7), plus the
/// window-queue insert.
/// </summary>
public class LevelJobsTests
{
    private const string IntoFlight = PlayerSession.IntoFlight;
    private const string Guest = PlayerSession.Guest;
    private const string Vk = "click button_vk; frames 2; event window_waiting WindowWaitingEventShowEnd; frames 10; "
        + "event window_waiting WindowWaitingEventHideEnd; frames 20; " + IntoFlight;
    private const string Cancel = "event window_continue WindowContinueEventShowEnd; click window_continue_button_cancel_click; "
        + "event window_continue WindowContinueEventHideEnd; frames 2; event window_losing WindowLosingEventShowEnd";

    // The clips' events of a secret room's way in and out, a fish jump and back, drops for 5 s.
    private const string SecretRoomFishAndDrops = "trigger board_input_room ball_1; trigger board_output_room ball_1; event board_ball_move_left BallBoardEventInputEnd left; "
        + "event camera_target_small CameraSecretRoomEventShowEnd left; event board_ball_move_left BallBoardEventOutputEnd left; "
        + "show board_ball_move_left; trigger board_output_room ball_1; event board_ball_move_left BallBoardEventInputGameEnd left; "
        + "event camera_target_small CameraSecretRoomEventHideEnd left; event board_ball_move_left BallBoardEventOutputGameEnd left; "
        + "show secretroom_1; trigger fish_water_collider ball_1; event fish_jump FishEventJumpEnd; trigger fish_water_collider ball_1; "
        + "frames 300; show pipe_drop_generate; move pipe_drop(Clone) -4.8 2; frames 1; hit pipe_drop(Clone) water_collider; show fx_spray(Clone)";

    private static string Run(string data, string commands, int pairs = 5)
    {
        return PlayerSession.RunLevels(data, PlayerSession.LevelData(data, pairs), commands);
    }

    private static string Edges(string output, string command)
    {
        string after = PlayerSession.After(output, command);
        int end = after.IndexOf("\n> ", 2);
        return string.Join(",", Regex.Matches(end < 0 ? after : after.Substring(0, end), @"line_edge_block_\w+").Select(m => m.Value));
    }

    [Fact]
    public void LevelIsBuiltFromTheLevelDataCulledAroundTheCameraAndReshuffledOnRestart()
    {
        // Seven blocks of each type, one more than its variants.
        string output = Run(PlayerSession.NewFolder(), Guest + "; show; trigger collider_culling_top line_edge_block_tutorial_start; "
            + "trigger collider_culling_top line_edge_block_1_1; trigger collider_culling_camera line_edge_block_1_1; frames 1; show board_pipe_group_root; "
            + "move ball_1 -1.5 23; hit pipe_1 ball_1; event fx_explosion_ball_1 BallExplosionEventEnd; frames 1; " + Cancel + "; "
            + "click window_losing_button_restart; event window_losing WindowLosingEventHideEnd; frames 70; show board_pipe_group_root", 7);

        Assert.Contains("level_metr_text: \"260 m\"", output);
        string shown = PlayerSession.After(output, "show board_pipe_group_root");
        Assert.Contains("\n  block_tutorial_start (0, 0, 0)", shown);
        Assert.Contains("\n  block_1_1 (0, 20.48, 0)", shown);
        Assert.Contains("pipe_1 (-1.5, 23.48, 0)", shown);
        Assert.Contains("coin_2 (1, 28.48, 0)", shown);
        Assert.Contains("frog_1 (2, 34.48, 0)", shown);
        Assert.DoesNotContain("\n  block_2_", shown.Substring(0, shown.IndexOf("\n> ", 2)));
        Assert.Contains("block_name=block_1_1", output);
        string first = Edges(output, "show board_pipe_group_root");
        string restarted = Edges(output.Substring(output.IndexOf("> frames 70")), "show board_pipe_group_root");
        Assert.Equal(15, first.Split(',').Length);
        Assert.StartsWith("line_edge_block_tutorial_start,line_edge_block_1_", restarted);
        Assert.NotEqual(first, restarted);
    }

    [Fact]
    public void FlightFollowsTheBallAndPaysCrystalsBonusesAndOvertakes()
    {
        string output = Run(PlayerSession.NewFolder(), Vk + "; show top_panel_range_icons; trigger collider_culling_top line_edge_block_tutorial_start; "
            + "trigger collider_culling_top line_edge_block_1_1; trigger collider_culling_top line_edge_block_2_1; frames 1; "
            + "move ball_1 0 4; trigger coin_1 ball_1; frames 40; show coins_count; move ball_1 0 50; trigger board_pipe_wind ball_1 stay; frames 3; "
            + "show ball_1; move ball_1 0 94.5; frames 3; show main_camera; show; " + SecretRoomFishAndDrops);

        Assert.Contains("top_panel_enemy_icon_3 (0, 40, 0)", output);
        Assert.Contains("Text \"1\"", PlayerSession.After(output, "show coins_count"));
        // The tutorial's tap pushed the ball away from the screen's centre, to (2.11, -4.53); the
        // wind's push makes x 2.13.
        string ball = PlayerSession.After(output, "show ball_1").Split("\n> ")[0];
        Assert.Contains("ball_1 (0, 50, -3.6)", ball);
        Assert.Contains("Rigidbody2D velocity (2.13, -4.53)", ball);
        Assert.Contains("type_get=overtaking get_count=1", output);
        Assert.Contains("main_camera (0, 94.5, 0)", output);
        string shown = PlayerSession.After(output, "show");
        Assert.Contains("hight_value: \"100 m\"", shown);
        Assert.Contains("window_bonus_game_height: \"Height bonus: 100 m\"", shown);
        Assert.Contains("window_bonus_game_count: \"+ 5\"", shown);
        Assert.Contains("coins_count: \"8\"", shown);
        // The secret room takes the ball in and, its way out armed once the ball is in, lets it
        // out again; the fish jumps each time the ball enters its water; the dripping pipe drips
        // and the drops splash.
        Assert.Contains("A Collider2D of board_output_room or ball_1 is disabled (no contact)", output);
        Assert.Contains("ball_1 (", PlayerSession.After(output, "show board_ball_move_left"));
        string room = PlayerSession.After(output, "show secretroom_1");
        Assert.Contains("Animator triggers [left_input, left_output, left_input_game, left_output_game, left_static]", room);
        Assert.DoesNotContain("ball_1 (", room.Substring(0, room.IndexOf("\n> ", 2)));
        Assert.Equal(2, Regex.Matches(output, "fish jump start").Count);
        Assert.Contains("pipe_drop(Clone) (", PlayerSession.After(output, "show pipe_drop_generate"));
        Assert.Contains("fx_spray(Clone) (", PlayerSession.After(output, "show fx_spray(Clone)"));
    }

    [Fact]
    public void TheFirstTapStartsTheFlightAndEachTapPushesTheBallAwayFromIt()
    {
        string data = PlayerSession.NewFolder();
        Run(data, Guest);
        // A second run: the ball waits at (3.5, -5.5), the camera at (0, 2); a tap's point is taken
        // from the camera. The wind pipe turns taps off for 0.4 s.
        string output = Run(data, "click button_play; frames 150; event ball_1 BallShowEventEnd; trigger collider_culling_top line_edge_block_tutorial_start; "
            + "trigger collider_culling_top line_edge_block_1_1; trigger collider_culling_top line_edge_block_2_1; frames 1; tap -3 -7.5; "
            + "show interface_buttons; show ball_1; trigger board_pipe_wind ball_1; tap 9 -7.5; show ball_1; frames 30; tap 9 -7.5; tap 9 -7.5; "
            + "show ball_1; key escape; click window_exit_button_no");

        string buttons = PlayerSession.After(output, "show interface_buttons").Split("\n> ")[0];
        Assert.Contains("interface_button_pause (", buttons);
        Assert.DoesNotContain("interface_button_settings", buttons);
        Assert.Contains("Rigidbody2D velocity (5, 0)", PlayerSession.After(output, "show ball_1").Split("\n> ")[0]);
        Assert.Contains("Rigidbody2D velocity (5, 0)", PlayerSession.After(output, "tap 9 -7.5").Split("> frames 30")[0]);
        Assert.Contains("Rigidbody2D velocity (-5, 0)", PlayerSession.After(output, "frames 30"));
        Assert.Contains("[GamePauseOffEnd]", PlayerSession.After(output, "click window_exit_button_no"));
    }

    [Fact]
    public void BurstCountsAndSavesThenQueuesDailyContinueAndLosingWithItsChest()
    {
        string data = PlayerSession.NewFolder();
        string output = Run(data, Guest + "; move water_group 0 120; move ball_1 0 120; frames 2; hit water_collider ball_1; "
            + "event fx_explosion_ball_1 BallExplosionEventEnd; frames 1; show; event window_daily WindowDayliEventShowEnd; click window_daily_button_ok; "
            + "event window_daily WindowDayliEventHideEnd; frames 2; show window_continue; " + Cancel + "; show window_losing; "
            + "click window_losing_bonus_waiting; frames 300; "
            + "show window_losing_rewards; click window_losing_bonus_chest; frames 30; scene");

        Assert.Contains("CustomEventBalloonBurst cause_fail=water league_name=wood height=126", output);
        Assert.Contains("window_daily_text_body: \"Daily quest done!\"", PlayerSession.After(output, "show"));
        Assert.StartsWith("> show window_continue\nwindow_continue (", PlayerSession.After(output, "show window_continue"));
        Assert.StartsWith("> show window_losing\nwindow_losing (", PlayerSession.After(output, "show window_losing"));
        // A tap on the waiting label (the time is not known yet) leaves the window's buttons live;
        // once the server time is known the chest is due: its field opens the chest scene.
        Assert.Contains("[window_losing_bonus_waiting_click] click", output);
        Assert.Contains("window_losing_bonus_chest (", PlayerSession.After(output, "show window_losing_rewards"));
        Assert.Contains("scene chest", PlayerSession.After(output, "scene"));
        string saves = PlayerSession.Persistent(data, "saves_guest.json");
        Assert.Contains("\"bestHeight\":126,\"retries\":1", saves);
        Assert.Contains("\"tutorialCountDeath\":1", saves);
    }

    [Fact]
    public void ContinueByRewardedVideoRevivesTheBallAndLowersTheWater()
    {
        string output = Run(PlayerSession.NewFolder(), Guest + "; move water_group 0 9; move ball_1 0.5 12; frames 2; hit water_collider ball_1; "
            + "event fx_explosion_ball_1 BallExplosionEventEnd; frames 1; event window_continue WindowContinueEventShowEnd; click window_continue_button_ads; "
            + "frames 1; event window_waiting WindowWaitingEventShowEnd; frames 1; event window_waiting WindowWaitingEventHideEnd; frames 70; "
            + "event window_continue WindowContinueEventHideEnd; frames 60; show ball_1; show water_group");

        Assert.Contains("[ads] Show rewardedVideo -> Finished", output);
        Assert.Contains("[RewardedVideoCompleted]", output);
        string ball = PlayerSession.After(output, "show ball_1");
        Assert.Contains("Animator triggers [show, static, show]", ball);
        Assert.Contains("fx_continue (", ball);
        // On the first life too the ball comes back where it burst, and the water 2 below.
        Assert.Contains("ball_1 (0.5, 12, -3.6)", ball);
        Assert.Contains("water_group (0, 7, 0)", PlayerSession.After(output, "show water_group"));
    }

    [Fact]
    public void LosingWindowShowsTheTableAndTheRewardFieldAndOpensTheLeagues()
    {
        string output = Run(PlayerSession.NewFolder(), Vk + "; move water_group 0 10; move ball_1 0 10; frames 2; hit water_collider ball_1; "
            + "event fx_explosion_ball_1 BallExplosionEventEnd; frames 1; " + Cancel + "; frames 120; show; server rewards gold 2; frames 120; "
            + "click window_losing_button_leagues; frames 30; scene; show");

        string shown = PlayerSession.After(output, "show");
        Assert.Contains("window_losing_player_1/name_player: \"Alex\"", shown);
        Assert.Contains("window_losing_player_1/height: \"250m\"", shown);
        Assert.Contains("window_losing_player_4/name_player: \"Dmitry Orlov\"", shown);
        Assert.Contains("window_losing_player_4/position: \"5\"", shown);
        // The uploaded best height comes back from the server as the player's own row.
        Assert.Contains("window_losing_player_4/height: \"16m\"", shown);
        // A signed-in player's server time is known too, so the chest is due.
        Assert.Contains("window_losing_title_text: \"Open the chest\"", shown);
        Assert.Contains("scene leagues", PlayerSession.After(output, "scene"));
        // A server reward that came meanwhile shows there with the rewarded (gold) league's figure.
        Assert.Contains("window_info_server_reward_text: \"80\"", PlayerSession.After(output, "scene"));
    }

    /// <summary>
    /// Inserting a window at the head of the queue (level start's daily window, the burst's daily
    /// window, a league-up) moves every queued window back one slot and loses none.
    /// </summary>
    [Fact]
    public void WindowQueueInsertKeepsEveryQueuedWindow()
    {
        string data = PlayerSession.NewFolder();
        string[] args = { "--data", data, "--seed", "7", "--level-data", PlayerSession.LevelData(data, 5), "--level-key", PlayerSession.LevelKey };
        Engine.Reset();
        try
        {
            using (Session session = new Session(Options.Parse(args)))
            {
                session.Start();
                session.Execute("click button_play");
                session.Execute("frames 1");
                GlobalManager gm = GameObject.Find("global_manager").GetComponent<GlobalManager>();
                string[] queue = gm.queueWindowName;
                queue[0] = "window_info_server_rewards";
                queue[1] = "window_continue";
                session.Execute("frames 180");
                // Level start: the daily window went in first and has been shown.
                Assert.Equal(new[] { "window_info_server_rewards", "window_continue", "window_losing", "" }, queue.Take(4));

                GameController gc = GameObject.Find("game_controller").GetComponent<GameController>();
                gm.leagueServer = "silver";
                Set(queue, "window_daily", "window_info_server_rewards", "window_continue");
                gc.LeagueUpHandler();
                Assert.Equal(new[] { "window_daily", "window_info_league_up", "window_info_server_rewards", "window_continue", "" }, queue.Take(5));
                Set(queue, "window_info_server_rewards", "window_continue");
                gc.LeagueUpHandler();
                Assert.Equal(new[] { "window_info_league_up", "window_info_server_rewards", "window_continue", "" }, queue.Take(4));

                // A burst above 120 m with the daily quest taken: the done window goes first.
                gm.SetCurrentQuest("hight_120");
                gc.currentHeight = 130;
                Set(queue, "window_info_league_up", "window_info_server_rewards");
                gc.BoomBallAnimEnd();
                Assert.Equal(new[] { "window_info_league_up", "window_info_server_rewards", "window_continue", "window_losing", "" }, queue.Take(5));
            }
        }
        finally
        {
            Engine.Reset();
        }
    }

    private static void Set(string[] queue, params string[] names)
    {
        for (int i = 0; i < queue.Length; i++)
        {
            queue[i] = i < names.Length ? names[i] : string.Empty;
        }
    }
}
