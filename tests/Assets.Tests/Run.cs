using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One start of the program, as `dotnet run --project host` does it, with its own PlayerPrefs folder.</summary>
public sealed class Run : IDisposable
{
    public readonly Player Player = new Player();

    public Run(bool toMenu = true, Action<Player> beforeStart = null)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "sa-test-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        PlayerPrefs.SetString(PlayerPrefsKeys.SHOWN_MESSAGES, "1"); // a device that has seen the login's info message (MenuCampaignButton)
        PlayerPrefs.Save();
        beforeStart?.Invoke(Player);
        Player.Start();
        try { if (toMenu) { WaitFor(() => Engine.SceneName == "Menu"); Player.Wait(0.5f); } } // the menu's Start has run
        catch { Player.Stop(); throw; }
    }

    /// <summary>Runs frames until the condition holds (at most a minute of game time and of real time: downloads take real time).</summary>
    public void WaitFor(Func<bool> condition, float seconds = 60)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        for (float t = 0; (t < seconds || DateTime.UtcNow < end) && !condition(); t += 0.25f) Player.Wait(0.25f);
        Assert.True(condition(), "timed out; on screen:\n" + Player.Show());
    }

    public string Do(string command) { return Player.Command(command); }
    public string Show() { return Player.Show(); }
    public string[] Sent() { return Player.Sent().Split('\n', StringSplitOptions.RemoveEmptyEntries); }

    public void Dispose() { Player.Stop(); }
}
