// Base of the tests: a fresh launch of the program (example's Boot) on its own prefs file, driven
// by the same typed commands a player uses.
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".prefs");
    protected Driver D;
    readonly List<string> errors = new List<string>();

    protected GameTest()
    {
        Application.logMessageReceived += OnLog;
        D = Program.Boot(PrefsPath);
    }

    void OnLog(string text, string stack, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error) errors.Add(text);
    }

    /// <summary>Runs typed commands one after another; fails on one the driver refuses.</summary>
    protected string Do(params string[] lines)
    {
        string last = null;
        foreach (string line in lines)
        {
            last = D.Execute(line);
            Assert.False(last.StartsWith("error") || last.StartsWith("no ") || last.StartsWith("unknown") || last.EndsWith(" is not active now"), line + ": " + last);
        }
        return last;
    }

    /// <summary>The text of the active Text object of that name ("Parent/Name" allowed), or null.</summary>
    protected string Text(string name) => D.Find<UnityEngine.UI.Text>(name)?.text;

    /// <summary>A new player registers and skips the tutorial: the world map is open.</summary>
    protected void NewPlayerOnMap(string name = "Ann")
    {
        Do("type NameField " + name, "click Register", "click Start", "wait 4", "click Skip");
    }

    /// <summary>Writes stored values as the game stores them, then relaunches on the same file.</summary>
    protected void Relaunch(Action writePrefs = null)
    {
        writePrefs?.Invoke();
        PlayerPrefs.Save();
        D = Program.Boot(PrefsPath);
    }

    /// <summary>No script threw or logged an error during the test.</summary>
    protected void NoScriptErrors() => Assert.True(errors.Count == 0, string.Join("\n", errors));

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        File.Delete(PrefsPath);
    }
}
