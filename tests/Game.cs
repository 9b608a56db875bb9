// Drives the game as a player does: the example's scenes, the host's frames and the player's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        Host.Reset();
        Host.SetPrefsFile(prefs);
        Scenes.AddAll();
    }

    /// <summary>Starts the game from the boot scene and lets its first level come in.</summary>
    protected void Start()
    {
        Host.LoadScene(Scenes.Boot);
        Host.Run(Player.CommandTime);
    }

    /// <summary>Starts again on the same prefs file, as a new run of the game would.</summary>
    protected void Restart()
    {
        Host.Reset();
        Host.SetPrefsFile(prefs);
        Scenes.AddAll();
        Start();
    }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected void ClearOutput() => output.GetStringBuilder().Clear();

    protected int Count(string text) => output.ToString().Split(text).Length - 1;

    protected void Play(params string[] commands)
    {
        foreach (string command in commands) Assert.True(Player.Command(command), command);
    }

    protected static T Find<T>(string name) where T : Component =>
        Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), c => c.name == name);

    public void Dispose()
    {
        Console.SetOut(console);
        Host.Reset();
        File.Delete(prefs);
    }
}
