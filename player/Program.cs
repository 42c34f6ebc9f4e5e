/*
 * Reads one command per line from standard input and passes it to App. Main first fixes the
 * culture to invariant so that numbers parse and print the same on any machine, then starts the
 * app. The loop runs until a quit command, the end of input or a quit request from the app. Each
 * non-blank line that does not start with '#' is echoed with "> ", and Run splits it into a
 * command and its arguments.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>Starts the app at its startup scene and reads typed commands until quit or the end of
/// input. README lists the commands and settings.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        App.Start(Settings.Parse(args));
        Console.WriteLine("Ready. Commands: show, click PATH, tap PATH, marker NAME found|lost, touch X Y DX DY [X2 Y2 DX2 DY2], drag PATH X Y, release PATH, key Escape, axis Horizontal|Vertical VALUE, wait SECONDS, quit");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // The split yields at most two parts, so a path argument keeps its spaces.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Run(words[0], words.Length > 1 ? words[1].Trim() : string.Empty)) break;
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        return 0;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool Run(string command, string rest)
    {
        // Words are split on spaces, and an empty rest gives an empty array.
        var a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "show": Console.Write(App.Show()); break;
            case "click": App.Click(rest); break;
            case "tap": App.Tap(rest); break;
            case "marker": App.Marker(a[0], a[1] == "found"); break;
            case "touch":
                // Every four numbers make one finger, with ids counting from 0 and leftover
                // numbers ignored. "touch 100 200 50 0 300 200 -50 0" gives two fingers moving
                // toward each other.
                var fingers = Enumerable.Range(0, a.Length / 4).Select(i => new Touch
                {
                    fingerId = i,
                    position = new Vector2(F(a[i * 4]), F(a[i * 4 + 1])),
                    deltaPosition = new Vector2(F(a[i * 4 + 2]), F(a[i * 4 + 3])),
                }).ToArray();
                App.Touch(fingers);
                break;
            case "drag":
                // The last two words are the offsets and the rest is the path. "drag
                // Canvas/Joystick/Stick 150 150" gives that path with x and y both 150.
                var parts = rest.Split(' ');
                App.Drag(string.Join(" ", parts.Take(parts.Length - 2)), F(parts[^2]), F(parts[^1]));
                break;
            case "release": App.Release(rest); break;
            case "key": App.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[0])); break;
            case "axis": App.Axis(a[0], F(a[1])); break;
            case "wait": App.Wait(F(a[0])); break;
            // Returning false makes Main leave its loop.
            case "quit": return false;
            default: Console.WriteLine("! unknown command " + command); break;
        }
        return true;
    }
}
