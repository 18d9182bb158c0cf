/*
 * Drives the built player as its own process through PlayerRun and checks the printed screens and
 * saved preferences. The tests cover resuming at a saved level, scrambling, taps, undo, running
 * out of moves, solving levels and spending Headstarts on hints. Screen 0 comes after loading and
 * screen i after command i, so each index below counts the commands before it.
 */
using System.Collections.Generic;
using Xunit;

public class PlayTests
{
    [Fact]
    public void StartResumesAtTheSavedLevelSignedInWithTheSoundState()
    {
        PlayerRun run = new PlayerRun("BestScore=14\nSFXEnabled=0");
        Assert.Contains("authentication successful = True", run.m_screens[0]);
        Assert.Contains("level 14 |", run.m_screens[0]);
        Assert.Contains("best 14", run.m_screens[0]);
        Assert.Contains("buttons: play sound(off)", run.m_screens[0]);
    }

    [Fact]
    public void PlayScramblesTheSameBoardForALevelWithMovesCappedAtTen()
    {
        PlayerRun first = new PlayerRun("BestScore=14", "play");
        PlayerRun second = new PlayerRun("BestScore=14", "play");
        Assert.Contains("#", PlayerRun.Board(first.Last));
        // Two separate runs at one level must print the same board, so the scramble is expected to
        // repeat for a level.
        Assert.Equal(PlayerRun.Board(first.Last), PlayerRun.Board(second.Last));
        Assert.Contains("moves 4 |", first.Last);
        Assert.Contains("moves 10 |", new PlayerRun("BestScore=60", "play").Last);
    }

    [Fact]
    public void TapFlipsThePlusAndSpendsAMoveButNotOffTheBoardOrUnderAPopup()
    {
        // With no Headstarts the hint at command 2 opens the store. The tap at command 3 then
        // lands under that popup and must leave the board as it was after play; the later tap at
        // column 7 is off the board and changes nothing.
        PlayerRun run = new PlayerRun("", "play", "hint", "tap 2 3", "close", "tap 2 3", "tap 7 3");
        Assert.Contains("open: store", run.m_screens[2]);
        string before = PlayerRun.Board(run.m_screens[3]);
        string after = PlayerRun.Board(run.m_screens[5]);
        List<string> flipped = new List<string>();
        for (int i = 0; i < before.Length; ++i) {
            // Board rows are five characters and a newline, top row first, so index i is column i
            // % 6 and row 7 - i / 6. Index 20, for example, is column 2, row 4, which is why the
            // flips come out top row first.
            if (before[i] != after[i]) { flipped.Add(i % 6 + "," + (7 - i / 6)); }
        }
        Assert.Equal(new List<string> { "2,4", "1,3", "2,3", "3,3", "2,2" }, flipped);
        Assert.Equal(PlayerRun.Board(run.m_screens[1]), before);
        Assert.Contains("moves 1 | undo 1", run.m_screens[5]);
        Assert.Equal(after, PlayerRun.Board(run.Last));
        Assert.Contains("moves 1 | undo 1", run.Last);
    }

    [Fact]
    public void SolvingLevelsSavesTheBestCreditsAHeadstartAndShowsTheAdOnceCached()
    {
        List<string> commands = new List<string> { "play" };
        commands.AddRange(PlayerRun.Solution(2));
        commands.AddRange(PlayerRun.Solution(3));
        PlayerRun run = new PlayerRun("BestScore=2", commands.ToArray());
        // Solution(2) is two taps, so screen 3 follows the tap that solves level 2 and already
        // shows level 3 begun.
        Assert.Contains("LEVEL_COMPLETE", run.m_screens[3]);
        Assert.Contains("didCacheInterstitial: Level Complete", run.m_screens[3]);
        Assert.Contains("level 3 | moves 2 | undo 0", run.m_screens[3]);
        Assert.Contains("didDisplayInterstitial: Level Complete", run.Last);
        Assert.Contains("level 4 |", run.Last);
        // Two solved levels take the saved best from 2 to 4, the game count to 2 and the Headstart
        // balance from none to 1.
        Assert.Contains("BestScore=4", run.m_prefs);
        Assert.Contains("GameCount=2", run.m_prefs);
        Assert.Contains("Currency.Headstarts=1", run.m_prefs);

        List<string> full = new List<string> { "play" };
        full.AddRange(PlayerRun.Solution(3));
        // Starting with five Headstarts, solving level 3 is expected to leave the balance at five.
        Assert.Contains("Currency.Headstarts=5", new PlayerRun("BestScore=3\nCurrency.Headstarts=5", full.ToArray()).m_prefs);
    }

    [Fact]
    public void RunningOutOfMovesReplaysTheLevel()
    {
        PlayerRun run = new PlayerRun("", "play", "tap 0 0", "tap 0 0");
        Assert.Contains("OUT_OF_MOVES", run.Last);
        Assert.Contains("didCacheInterstitial: Game Over", run.Last);
        // Two taps that don't solve level 1 spend both its moves. The level then starts again with
        // the same board and two moves.
        Assert.Contains("level 1 | moves 2 | undo 0", run.Last);
        Assert.Equal(PlayerRun.Board(run.m_screens[1]), PlayerRun.Board(run.Last));
    }

    [Fact]
    public void UndoGivesTheLastTapBack()
    {
        PlayerRun run = new PlayerRun("", "play", "tap 2 3", "undo", "undo");
        // The first undo restores the board from after play and gives the move back; the second
        // finds no undo left.
        Assert.Equal(PlayerRun.Board(run.m_screens[1]), PlayerRun.Board(run.m_screens[3]));
        Assert.Contains("moves 2 | undo 0", run.m_screens[3]);
        Assert.Contains("(the press is dropped)", run.Last);
    }

    [Fact]
    public void HintSpendsAHeadstartOnASolutionTileThatAloneTakesTaps()
    {
        PlayerRun run = new PlayerRun("Currency.Headstarts=1", "play", "hint", "tap 4 7", "tap 0 7");
        Assert.Contains("HEADSTART_USED", run.m_screens[2]);
        // One Headstart marks exactly one tile H, and a tap elsewhere at (4,7) is refused, leaving
        // two moves.
        List<string> hinted = PlayerRun.HintedTaps(run.m_screens[2]);
        Assert.Single(hinted);
        Assert.DoesNotContain("tap 4 7", hinted);
        Assert.Contains("moves 2 |", run.m_screens[3]);
        Assert.Contains("Currency.Headstarts=0", run.m_prefs);

        // A fresh run taps the hinted tile itself, which takes a move and clears the H mark.
        PlayerRun used = new PlayerRun("Currency.Headstarts=1", "play", "hint", hinted[0]);
        Assert.Contains("moves 1 | undo 0", used.Last);
        Assert.DoesNotContain("H", PlayerRun.Board(used.Last));
    }
}
