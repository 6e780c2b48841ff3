using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: its own PlayerPrefs and cloud files, StartScene loading Scene1,
/// input lines as the start reads them. A restart keeps the files, as a new start of the program.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(folder, "prefs.json"));
        Environment.SetEnvironmentVariable("GAME_CLOUD_FILE", Path.Combine(folder, "cloud.json"));
        Start();
    }

    /// <summary>
    /// A fresh start of the program: its statics as a new process has them, StartScene, then frames
    /// until Scene1 is loaded and started.
    /// </summary>
    protected void Start()
    {
        Host.Reset();
        GameManager.isTitleScreenShown = true;
        GameManager.isDoubleDamage = false;
        StatsManager.isDoubleCoins = false;
        PlayerBehaviour.isTapAndHold = false;
        PlayerBehaviour.isGamePlayScreen = true;
        Scenes.Register();
        Host.LoadScene("StartScene");
        while (Host.CurrentScene != "Scene1")
        {
            Host.Frame();
        }
        Host.Frame();
    }

    protected void Restart()
    {
        Host.Quit();
        Start();
    }

    protected void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Execute(line);
        }
    }

    /// <summary>
    /// Title gone and the tutorial's first hints over, as after a player's first taps.
    /// </summary>
    protected void PastTitle()
    {
        Play("tap", "wait 10");
    }

    protected static GameObject Get(string name)
    {
        GameObject go = Host.Find(name);
        Assert.True(go != null, "no object named " + name);
        return go;
    }

    protected static T Get<T>(string name)
    {
        return Get(name).GetComponent<T>();
    }

    protected static string TextOf(string name)
    {
        return Get<UnityEngine.UI.Text>(name).text;
    }

    protected static bool Active(string name)
    {
        return Get(name).activeInHierarchy;
    }

    /// <summary>
    /// Moves a manager's private device-clock deadline into the past, as time passing would.
    /// </summary>
    protected static void ClockPassed(object manager, string field)
    {
        manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, DateTime.Now.AddSeconds(-1));
    }

    /// <summary>
    /// A saved device-clock time, kept as the game keeps it (DateTime binary text).
    /// </summary>
    protected static void SaveTime(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }

    public void Dispose()
    {
        string errors = string.Join("\n", Host.Errors);
        Host.Reset();
        Directory.Delete(folder, true);
        Assert.True(errors.Length == 0, errors);
    }
}
