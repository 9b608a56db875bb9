// The start: does the Unity player's part. Builds the scenes, loads the boot scene, then reads one
// command a line from standard input (README lists them) until the input ends or the game quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-example");
        Directory.CreateDirectory(folder);
        Host.SetPrefsFile(Path.Combine(folder, "prefs.txt"));
        Scenes.AddAll();
        Host.LoadScene(Scenes.Boot);
        Host.Run(Player.CommandTime);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Player.Command(line)) Console.WriteLine("commands: swipe X Y up|down|left|right, tap X Y, click NAME, key escape, wait SECONDS, show");
        }
    }
}
