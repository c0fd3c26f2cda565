/*
 * Plays the three minigames through the desktop with Run from DesktopTests, and checks winning,
 * losing, refusal of a second game and the final completion. Helpers chain on the shared engine
 * clock: Open waits out the boot and then opens an icon, and each Win helper feeds inputs whose
 * timing the tests expect to succeed.
 */
using System.Linq;
using Xunit;
using static DesktopTests;

public class MinigameTests
{
    public MinigameTests()
    {
        Desktop.Load();
    }

    static string Open(string icon)
    {
        // The first click only selects the icon, as the desktop tests show; the second is the one
        // expected to open it.
        return Run("wait 10", "click " + icon, "click " + icon);
    }

    // The right answer to the line puzzle shown, by its background.
    static string RightAnswer()
    {
        string look = Run("look");
        // ": Line Puzzle " is 14 characters long, so this reads the digit after it; subtracting
        // '1' turns '1' to '3' into 0 to 2 for the table, so '2' gives index 1 and "click Answer
        // 0".
        return "click Answer " + new[] { 2, 0, 1 }[look[look.IndexOf(": Line Puzzle ") + 14] - '1'];
    }

    static string SolvePuzzle()
    {
        string output = Open("Puzzle");
        for (int i = 0; i < 3; i++)
            output += Run(RightAnswer(), "click Next");
        return output;
    }

    static string WinCandy()
    {
        // Twelve jump-and-wait pairs are flattened into 24 commands after an opening wait of 3.5,
        // which makes 15.14 seconds of play in all.
        return Open("Candy") + Run(Enumerable.Repeat(new[] { "press Mouse0", "wait 0.97" }, 12).SelectMany(c => c).Prepend("wait 3.5").ToArray());
    }

    static string WinRace()
    {
        // One press command carries 120 keys, with D and A alternating.
        return Open("Race") + Run("wait 5", "press " + string.Join(" ", Enumerable.Repeat("D A", 60)));
    }

    [Fact]
    public void AnOpenMinigameRefusesAnotherIcon()
    {
        string output = Open("Puzzle");
        Assert.Contains("Minigame Window: Open = True", output);
        Assert.Contains("Music source 1: plays Puzzle Music", output);
        Assert.DoesNotContain("Candy Music", Run("click Candy", "click Candy"));
    }

    [Fact]
    public void PuzzleSolvedTicksItsIconFourSecondsLater()
    {
        string output = SolvePuzzle();
        Assert.Equal(3, output.Split("Correct Answer: plays").Length - 1);
        Assert.Contains("Puzzle Victory: plays", output);
        Assert.DoesNotContain("Tick", Run("wait 3.9"));
        output = Run("wait 0.2");
        Assert.Contains("Puzzle Tick: shown", output);
        Assert.Contains("Minigame Window: Open = False", output);
    }

    [Fact]
    public void PuzzleAnswerClickedTwiceCountsOnce()
    {
        Open("Puzzle");
        Run(RightAnswer(), RightAnswer(), "click Next");
        // If the repeated click had counted twice, this second round would already make three
        // correct answers and win.
        Assert.DoesNotContain("Puzzle Victory", Run(RightAnswer(), "click Next"));
    }

    [Fact]
    public void PuzzleWrongAnswerLosesAndClosesSevenSecondsLater()
    {
        // The table only yields answers 0 to 2, so Answer 3 is never right.
        string output = Open("Puzzle") + Run("click Answer 3", "wait 6.9");
        Assert.Contains("Incorrect Answer: plays", output);
        Assert.Contains("Defeat: plays", output);
        Assert.DoesNotContain("Open = False", output);
        output = Run("wait 0.2");
        Assert.Contains("Minigame Window: Open = False", output);
        Assert.DoesNotContain("Tick", output);
    }

    [Fact]
    public void CandyJumpedThroughEveryOpeningWins()
    {
        string output = WinCandy();
        Assert.Contains("Candy Player Jump: plays", output);
        Assert.Contains("Candy Victory: plays", output);
        Assert.DoesNotContain("Candy Death", output);
        // Input after the win no longer makes the player jump.
        Assert.DoesNotContain("Candy Player Jump", Run("press Mouse0"));
        Assert.Contains("Candy Tick: shown", Run("wait 4"));
    }

    [Fact]
    public void CandyWithoutJumpsFallsOutOfTheFirstOpening()
    {
        string output = Open("Candy") + Run("wait 20");
        Assert.Contains("Candy Death: plays", output);
        Assert.Contains("Defeat: plays", output);
        Assert.DoesNotContain("Tick", output);
    }

    [Fact]
    public void RaceWonByAlternatingKeys()
    {
        string output = WinRace();
        Assert.Contains("Race Victory: plays", output);
        Assert.DoesNotContain("Defeat", output);
        Assert.Contains("Race Tick: shown", Run("wait 4"));
    }

    [Fact]
    public void RaceLostWhenAnEnemyArrivesFirst()
    {
        string output = Open("Race") + Run("wait 25");
        Assert.Contains("Defeat: plays", output);
        Assert.DoesNotContain("Tick", output);
    }

    [Fact]
    public void LoggingOutClosesTheMinigame()
    {
        WinCandy();
        string output = Run("click Start", "click Logout");
        Assert.Contains("Minigame Window: Open = False", output);
        // The window closes at logout, yet the tick earned by the win is still shown.
        Assert.Contains("Candy Tick: shown", output);
    }

    [Fact]
    public void AllThreeWonCompletesTheGame()
    {
        // Each five-second wait outlasts the four-second close delay, because an open minigame
        // refuses another icon.
        string output = SolvePuzzle() + Run("wait 5") + WinCandy() + Run("wait 5") + WinRace() + Run("wait 5");
        Assert.Contains("Completed Window: trigger Complete", output);
        Assert.Contains("Overall Victory: plays", output);
    }
}
