// The player's part: turns typed commands into touches, key presses and button clicks, each
// followed by the game time it needs, and shows what is on the board.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    /// <summary>Game time that each input command runs on for, so that its moves and loads end.</summary>
    public const float CommandTime = 1f;

    /// <summary>Runs one command line; false when it is not understood.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "swipe" when words.Length == 4 && Number(words[1], out float x) && Number(words[2], out float y) && Drags.TryGetValue(words[3], out Vector2 drag):
                Swipe(x, y, drag);
                break;
            case "tap" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                Tap(x, y);
                break;
            case "click" when words.Length == 2:
                Click(words[1]);
                break;
            case "key" when words.Length == 2 && words[1] == "escape":
                Host.PressKey(KeyCode.Escape);
                Host.Frame();
                break;
            case "wait" when words.Length == 2 && Number(words[1], out float seconds):
                Host.Run(seconds);
                return true;
            case "show":
                Show();
                return true;
            default:
                return false;
        }
        Host.Run(CommandTime);
        return true;
    }

    static bool Number(string word, out float number) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);

    static Vector2 Screen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

    /// <summary>A swipe's drag in each direction: a tenth of the screen.</summary>
    static readonly Dictionary<string, Vector2> Drags = new Dictionary<string, Vector2>
    {
        ["up"] = new Vector2(0, 192),
        ["down"] = new Vector2(0, -192),
        ["left"] = new Vector2(-108, 0),
        ["right"] = new Vector2(108, 0),
    };

    /// <summary>Touches the board at a world point, drags that way, releases.</summary>
    static void Swipe(float x, float y, Vector2 drag)
    {
        Vector2 start = Screen(x, y);
        Drag(start, start + drag);
    }

    /// <summary>Presses at one screen point, holds at the other, releases there: a frame each.</summary>
    public static void Drag(Vector2 start, Vector2 end)
    {
        Host.SetPointer(start, true);
        Host.Frame();
        Host.SetPointer(end, true);
        Host.Frame();
        Host.SetPointer(end, false);
        Host.Frame();
    }

    static void Tap(float x, float y)
    {
        Host.SetPointer(Screen(x, y), true);
        Host.Frame();
        Host.SetPointer(Screen(x, y), false);
        Host.Frame();
    }

    static void Click(string name)
    {
        Button button = Scenes.Buttons.FirstOrDefault(b => b.name == name);
        if (button == null) Console.WriteLine("no button " + name);
        else button.OnPointerClick(new PointerEventData(EventSystem.current));
        Host.Frame();
    }

    static void Show()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (ElementManager block in UnityEngine.Object.FindObjectsOfType<ElementManager>())
        {
            Vector3 p = block.transform.position;
            BlockerManager blocker = block.GetComponent<BlockerManager>();
            string corridors = string.Join(" ", block.GetComponentsInChildren<CorridorManager>().Select(c => c.IsTurnedOn() ? "lit" : "dark"));
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "block {0} at ({1:0.##}, {2:0.##}) angle {3:0} corridors [{4}]{5}",
                block.name, p.x, p.y, block.transform.eulerAngles.z, corridors, blocker == null ? "" : blocker.IsBlocked() ? " blocked" : " unblocked"));
        }
        foreach (Button button in Scenes.Buttons)
            Console.WriteLine("button " + button.name + (button.gameObject.activeInHierarchy ? " shown" : " hidden") + (button.interactable ? "" : " (cannot be pressed)"));
    }
}
