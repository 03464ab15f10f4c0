using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started from the host, with saved preferences of its own.
public abstract class Session : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid() + ".txt");
    protected Host host;

    protected Session() { Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs); }

    // Starts the game, as after a session that saved these preferences.
    protected void start(params (string key, int value)[] saved)
    {
        File.Delete(prefs);
        Engine.Reset(1);
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        host = new Host(1);
    }

    protected string run(params string[] commands) => string.Concat(commands.Select(c => host.run(c)));

    protected void openModes() => run("call MenuManager.setLastMenuPhase 1", "call MenuManager.returnToAppropriateMenuPhase", "call MenuManager.setModeSelection true");

    protected static T live<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).FirstOrDefault();

    protected static DataHandler data => DataHandler.instance;

    protected static GameObject player => GameObject.FindGameObjectWithTag("Player");

    // Runs frames until the condition holds, for at most the given game time.
    protected static bool waitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / Engine.step; i++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    // Nothing a test runs may log an error or an exception on its way.
    public void Dispose()
    {
        string[] errors = Engine.errors.ToArray();
        if (host != null) Engine.Reset(0);
        File.Delete(prefs);
        Assert.Empty(errors);
    }
}
