/*
 * Runs the player program as a separate process to check the start and guest play. The first test
 * checks the login scene, the music and the first server call. The second goes from the guest
 * button through loading into the level, with level data written in a fresh folder. Both tests
 * read only the printed transcript and the save files.
 */
using System.IO;
using Xunit;

/// <summary>Jobs 1 and 2: the start, and play as a guest, through the player's own scenes.</summary>
public class StartJobsTests
{
    [Fact]
    public void StartOpensTheLocalisedLoginWithAlternatingThemesAndTheNetClientTalkingToTheServer()
    {
        string data = PlayerSession.NewFolder();
        // Prints the audio controller before and after 150 frames, so the music theme can be seen
        // to change.
        string output = PlayerSession.Run(data, "show; show audio_controller; frames 150; show audio_controller; scene");

        Assert.Contains("Start NetClient", output);
        Assert.Contains("[server] time.getServerTime -> time.setServerTime", output);
        Assert.Contains("button_play_text: \"Play\"", output);
        string first = PlayerSession.After(output, "show audio_controller");
        // Only the lines between the first print and the frames command are searched, so the first
        // theme is checked before it changes.
        Assert.Contains("audio/mus/audTheme1", first.Substring(0, first.IndexOf("> frames 150")));
        Assert.Contains("audio/mus/audTheme2", PlayerSession.After(output, "frames 150"));
        Assert.Contains("scene login", PlayerSession.After(output, "scene"));
        Assert.DoesNotContain("Exception:", output);
    }

    [Fact]
    public void PlayAsGuestLogsInThroughLoadingIntoTheRunningLevel()
    {
        string data = PlayerSession.NewFolder();
        string output = PlayerSession.RunLevels(data, PlayerSession.LevelData(data), "click button_play; frames 1; scene; frames 180; scene; show");

        // A guest has an empty guid, which leaves two spaces in the printed line.
        Assert.Contains("#call ServerAuth guid  globalManager.typeAuth auth_guest", output);
        Assert.Contains("scene loading", PlayerSession.After(output, "frames 1"));
        Assert.Contains("[server] auth.login -> auth.setUserId user_1", output);
        Assert.Contains("scene level", PlayerSession.After(output, "frames 180"));
        // Flight starts at 0 m, and the level marker shows 20 m.
        Assert.Contains("hight_value: \"0 m\"", output);
        Assert.Contains("level_metr_text: \"20 m\"", output);
        Assert.True(File.Exists(Path.Combine(data, "persistent", "saves_guest.json")));
        Assert.DoesNotContain("Error:", output);
    }
}
