using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common;

/// <summary>
/// Runs the player program (stubs/Player) as a user would: options, typed commands, and the
/// transcript it prints. Level data for the tests is made here, encrypted with the tests' own key.
/// </summary>
public static class PlayerSession
{
    public const string LevelKey = "tests-own-key";

    /// <summary>
    /// From the level's start into flight on a first run: the daily quest window, the ball's show
    /// clip and the tutorial's two hints, as the clips and a player would go through them.
    /// </summary>
    public const string IntoFlight = "frames 180; event window_daily WindowDayliEventShowEnd; click window_daily_button_ok; "
        + "event window_daily WindowDayliEventHideEnd; frames 5; event ball_1 BallShowEventEnd; frames 1; "
        + "event window_tutorial WindowTutorialEventShowEnd; tap; event window_tutorial WindowTutorialEventHideEnd; "
        + "event tutorial_ball_shell TutorialBallShellEventStartEnd; event window_tutorial WindowTutorialEventShowEnd; tap; "
        + "event window_tutorial WindowTutorialEventHideEnd";
    public const string Guest = "click button_play; " + IntoFlight;

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-player-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Runs the commands, one a line; returns everything the player printed.</summary>
    public static string Run(string dataFolder, string commands, params string[] options)
    {
        List<string> args = new List<string> { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", dataFolder, "--seed", "7" };
        args.AddRange(options);
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        args.ForEach(start.ArgumentList.Add);
        using (Process player = Process.Start(start))
        {
            player.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
            player.StandardInput.Close();
            string output = player.StandardOutput.ReadToEnd();
            output += player.StandardError.ReadToEnd();
            if (!player.WaitForExit(180000))
            {
                player.Kill();
            }
            return output;
        }
    }

    /// <summary>A file the game wrote in the player's persistent data folder.</summary>
    public static string Persistent(string dataFolder, string file)
    {
        return File.ReadAllText(Path.Combine(dataFolder, "persistent", file));
    }

    /// <summary>Runs with the level files in levels, under the tests' key; the player may log no exception.</summary>
    public static string RunLevels(string dataFolder, string levels, string commands, params string[] options)
    {
        string output = Run(dataFolder, commands, new[] { "--level-data", levels, "--level-key", LevelKey }.Concat(options).ToArray());
        Xunit.Assert.DoesNotContain("Exception:", output);
        return output;
    }

    /// <summary>
    /// A small level for every league: a tutorial block (a crystal, the red pipe hint's check point
    /// and a secret room), then blocks of types 1 and 2 (pairs of them), each type with six
    /// variants holding a pipe and a crystal, type 1 also a frog and type 2 a wind pipe; with
    /// finish, an end block ("end", six variants of the finish body) on top. Returns the folder
    /// for --level-data.
    /// </summary>
    public static string LevelData(string folder, int pairs = 2, bool finish = false)
    {
        string levels = Path.Combine(folder, "levels");
        Directory.CreateDirectory(levels);
        string body = Item("body_block", 0, 0f, 0f);
        Dictionary<string, string> blocks = new Dictionary<string, string>();
        blocks["block_tutorial_start"] = "[" + body + "," + Item("coin", 1, 0f, 4f) + "," + Item("check_tutorial", 0, 0f, 12f) + "," + Item("secretroom", 1, 0f, 16f) + "]";
        foreach (string type in new[] { "1", "2" })
        {
            for (int variant = 1; variant <= 6; variant++)
            {
                string extra = type == "1" ? Item("frog", 1, 2f, 14f) : Item("pipe_wind", 2, 0f, 14f);
                blocks["block_" + type + "_" + variant] = "[" + body + "," + Item("pipe", 1, -1.5f, 3f) + "," + Item("coin", 2, 1f, 8f) + "," + extra + "]";
            }
        }
        for (int variant = 1; finish && variant <= 6; variant++)
        {
            blocks["block_end_" + variant] = "[" + Item("body_block_end", 0, 0f, 0f) + "]";
        }
        string bases = "{" + string.Join(",", blocks.Select(b => "\"" + b.Key + "\":" + b.Value)) + "}";
        File.WriteAllText(Path.Combine(levels, "block_bases.bytes"), DataProtection.Encrypt(bases, LevelKey));
        foreach (string league in new[] { "wood", "bronze", "silver", "gold", "platinum" })
        {
            File.WriteAllText(Path.Combine(levels, "league_" + league + ".bytes"),
                DataProtection.Encrypt("[\"tutorial_start\"" + string.Concat(Enumerable.Repeat(",\"1\",\"2\"", pairs)) + (finish ? ",\"end\"]" : "]"), LevelKey));
        }
        return levels;
    }

    private static string Item(string type, int index, float x, float y)
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "{{\"itemType\":\"{0}\",\"itemIndex\":{1},\"itemPosX\":{2},\"itemPosY\":{3},\"itemRotateY\":0,\"itemRotateZ\":0}}",
            type, index, x, y);
    }

    /// <summary>The lines the player printed after the given command's echo.</summary>
    public static string After(string output, string command)
    {
        int at = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
        return at < 0 ? string.Empty : output.Substring(at);
    }
}
