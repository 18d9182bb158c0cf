using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// The player run as a user runs it: its own process and working folder, commands in, screens out.
/// </summary>
class PlayerRun
{
    public List<string> m_screens = new List<string>();
    public string m_prefs;

    /// <summary>
    /// Screen 0 is the one after loading, screen i the one after command i, each with what was
    /// printed while it ran.
    /// </summary>
    public PlayerRun(string prefs, params string[] commands)
    {
        string folder = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), prefs);
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        info.WorkingDirectory = folder;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        using (Process player = Process.Start(info))
        {
            player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            player.StandardInput.Close();
            string screen = string.Empty;
            foreach (string line in player.StandardOutput.ReadToEnd().Split('\n'))
            {
                if (line.StartsWith("> ")) { m_screens.Add(screen); screen = string.Empty; }
                screen += line + "\n";
            }
            m_screens.Add(screen);
            player.WaitForExit();
        }
        m_prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt"));
        Directory.Delete(folder, true);
    }

    public string Last { get { return m_screens[m_screens.Count - 1]; } }

    /// <summary>
    /// The board's rows, top row first: # lit, . dark, H hinted.
    /// </summary>
    public static string Board(string screen)
    {
        string board = string.Empty;
        foreach (string line in screen.Split('\n'))
        {
            if (line.Length == 11 && line.StartsWith("  ") && line.Trim(' ', '.', '#', 'H').Length == 0) { board += line.Replace(" ", "") + "\n"; }
        }
        return board;
    }

    /// <summary>
    /// Taps on the hinted tiles of a screen's board.
    /// </summary>
    public static List<string> HintedTaps(string screen)
    {
        List<string> taps = new List<string>();
        string[] rows = Board(screen).Split('\n');
        for (int row = 0; row < 8; ++row)
        {
            for (int column = 0; column < 5; ++column)
            {
                if (rows[7 - row][column] == 'H') { taps.Add("tap " + column + " " + row); }
            }
        }
        return taps;
    }

    /// <summary>
    /// The taps that solve a level, shown by Headstarts: one a move, each on a tile of the solution.
    /// </summary>
    public static List<string> Solution(int level)
    {
        PlayerRun hints = new PlayerRun("BestScore=" + level + "\nCurrency.Headstarts=10", "play", "hint", "hint", "hint", "hint", "hint", "hint", "hint", "hint", "hint", "hint");
        return HintedTaps(hints.Last);
    }
}
