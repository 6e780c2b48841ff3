/*
 * Runs a scene from a text script on standard input. Main registers the scenes and loads
 * StartScene through Host, then passes each input line to Execute. The loop ends when Host reports
 * a quit request, when input runs out, or when Execute returns false, and Host.Quit is called in
 * every one of those cases. Execute splits a line into a command word and the rest of the line,
 * then maps each command onto one Host call.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part as host. Loads StartScene, then reads input lines until quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("StartScene");
        string line;
        // QuitRequested is checked before each read, so a quit raised inside the scene stops the
        // loop without waiting for another line. A null from ReadLine means the input has ended.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Execute(line))
            {
                break;
            }
        }
        Host.Quit();
    }

    /// <summary>
    /// Runs one input line; false on quit.
    /// </summary>
    public static bool Execute(string line)
    {
        // A split count of 2 keeps everything after the first word as one piece, so "type Name
        // some text" becomes "type" and "Name some text".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped and keep the loop running.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        string rest = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "tap":
                Host.Tap(rest == null ? Host.DefaultTap : Point(rest));
                break;
            case "hold":
                Host.Hold(Host.DefaultTap, Number(rest));
                break;
            case "click":
                if (rest == null || !Host.Click(rest))
                {
                    Console.WriteLine("no active object named " + rest);
                }
                break;
            case "key":
                Host.KeyEscape();
                break;
            case "type":
                // The rest of the line is split again into a field name and its text. A missing
                // text becomes "", and with no rest at all the name becomes "".
                string[] parts = (rest ?? "").Split(' ', 2);
                if (!Host.Type(parts[0], parts.Length > 1 ? parts[1] : ""))
                {
                    Console.WriteLine("no input field named " + parts[0]);
                }
                break;
            case "wait":
                Host.Run(Number(rest));
                break;
            case "pause":
                Host.Pause();
                break;
            case "resume":
                Host.Resume();
                break;
            case "show":
                Console.Write(Host.Show(rest));
                break;
            case "quit":
                return false;
            default:
                // An unknown command prints this usage line and still returns true, so the loop
                // keeps going.
                Console.WriteLine("commands: tap [x y] | hold <seconds> | click <name> | key escape | type <name> <text> | wait <seconds> | pause | resume | show [name] | quit");
                break;
        }
        return true;
    }

    static float Number(string text)
    {
        // The invariant culture makes "1.5" parse the same way on every locale. The text must hold
        // a number.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static Vector2 Point(string text)
    {
        // The text must hold at least two space-separated numbers, x then y. Any further numbers
        // are ignored.
        string[] xy = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return new Vector2(Number(xy[0]), Number(xy[1]));
    }
}
