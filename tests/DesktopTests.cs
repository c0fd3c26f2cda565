/*
 * Drives the example desktop through text commands and checks the lines it prints, each stamped
 * with the engine clock to two decimals. Every test starts from a fresh Desktop.Load in the
 * constructor, and Run captures console output for one batch of commands. The clock and the
 * desktop's state carry on from one Run call to the next within a test, so later assertions see
 * only what the newer batch printed.
 */
using System;
using System.IO;
using Xunit;

public class DesktopTests
{
    public DesktopTests()
    {
        Desktop.Load();
    }

    // Types the commands into the example and returns what it prints.
    public static string Run(params string[] commands)
    {
        // Console.SetOut swaps the process-wide writer, which is why the assembly turns off
        // parallel tests; each call starts a new writer, so text from earlier batches is not
        // returned.
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands)
            Desktop.Command(command);
        return output.ToString();
    }

    [Fact]
    public void BootShowsTheDesktopThenPlaysTheBootSoundThenMusic()
    {
        string output = Run("wait 10");
        Assert.Contains("2.50 Desktop: alpha 1", output);
        Assert.Contains("3.70 OSBoot: plays", output);
        Assert.Contains("9.72 Music source 2: plays Desktop Music", output);
    }

    [Fact]
    public void AClickSelectsAnIconAndTheDesktopDeselects()
    {
        string output = Run("click Puzzle", "click Candy", "click Desktop");
        // Assert.Equal rather than Contains, so any extra line fails: a new selection hides the
        // previous one first, and the desktop click only hides.
        Assert.Equal("0.02 Puzzle Selected: shown\n0.03 Puzzle Selected: hidden\n0.03 Candy Selected: shown\n0.05 Candy Selected: hidden\n", output);
    }

    [Fact]
    public void StartMenuLogsOutAndCancelUndoesIt()
    {
        Assert.Contains("Logout Panel: shown", Run("click Start"));
        string output = Run("click Logout", "click Start");
        Assert.Contains("Logout Panel: hidden", output);
        Assert.Contains("Start Button: interactable False", output);
        Assert.Contains("Quit Window: Open = True", output);
        Assert.Contains("nothing to click: Start", output);
        output = Run("click Cancel");
        Assert.Contains("Start Button: interactable True", output);
        Assert.Contains("Quit Window: Open = False", output);
    }

    [Fact]
    public void QuitShutsDownAndQuitsFourSecondsLater()
    {
        string output = Run("click Start", "click Logout", "click Quit", "wait 5");
        Assert.Contains("0.05 Desktop: trigger Shutdown", output);
        Assert.Contains("0.05 OSShutdown: plays", output);
        Assert.EndsWith("4.05 Application: Quit\n", output);
    }

    [Fact]
    public void MuteSilencesSoundAndMusicUntilUnmuted()
    {
        string output = Run("click Mute", "look", "wait 10");
        Assert.Contains("Mute Button: Sound Off", output);
        // Covers the boot sound and desktop music that the boot test shows playing when unmuted.
        Assert.DoesNotContain("plays", output);
        Assert.Contains("Music source 2: plays Desktop Music", Run("click Mute"));
        Assert.Contains("Music source 2: stops", Run("click Mute"));
    }
}
