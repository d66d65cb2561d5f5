// The host program: it does the engine's part for the game here. It registers the scenes and
// prefabs, loads Menu, then reads one input step a line (standard input or --input FILE), steps
// frames at 60 a second of game time and prints what the game logs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Arguments are read in pairs; a lone last argument is ignored, and the value of an unknown
    /// flag is skipped along with it.
    /// </summary>
    public static int Main(string[] args)
    {
        string prefs = "game.prefs", input = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--input") input = args[i + 1];
            else if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
        }
        // The platform set by --platform is saved before World.Reset and put back after it, so the
        // choice holds whatever Reset leaves behind.
        var platform = Application.platform;
        World.Reset(prefs);
        Application.platform = platform;
        Scenes.Register();
        World.LoadLevel("Menu");
        // One frame runs after Menu loads, so its scripts have started before the first input
        // line.
        World.Step();
        var reader = input == null ? Console.In : new StreamReader(input);
        // Reading stops at the end of input or once the game sets Application.quit; blank lines
        // and lines that start with # are skipped.
        for (string line; (line = reader.ReadLine()) != null && !Application.quit;)
            if (line.Trim() != "" && !line.StartsWith("#")) Do(line.Trim());
        return 0;
    }

    /// <summary>One input step; see the README for the lines.</summary>
    public static void Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture makes "0.5" parse the same in every locale; a missing word throws.
        float F(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        Console.WriteLine("> " + line);
        switch (w[0])
        {
            case "wait": World.Run(F(1)); break;
            case "down": Pointer(F(1), F(2), true); break;
            // A move keeps the button as it is, so a move after "down" drags and a move after "up"
            // only hovers.
            case "move": Pointer(F(1), F(2), Input.GetMouseButton(0)); break;
            case "up": Pointer(F(1), F(2), false); break;
            case "swipe":
                // A swipe takes x1 y1 x2 y2 seconds and runs one frame per step, at least 1; at 60
                // frames a second, 0.25 s gives 15 steps.
                int n = Math.Max(1, (int)Math.Round(F(5) / World.FrameTime));
                Pointer(F(1), F(2), true);
                // Positions are interpolated linearly; from x 0 to 100 with n = 4, the steps land
                // on 25, 50, 75 and 100.
                for (int i = 1; i <= n; i++) Pointer(F(1) + (F(3) - F(1)) * i / n, F(2) + (F(4) - F(2)) * i / n, true);
                Pointer(F(3), F(4), false);
                break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); World.Step(); break;
            case "press":
                // A second lookup turns underscores into spaces, so names with spaces fit in one
                // word.
                var target = GameObject.Find(w[1]) ?? GameObject.Find(w[1].Replace('_', ' '));
                if (target) target.SendMessage(w[2], w.Length > 3 ? w[3] : null, SendMessageOptions.DontRequireReceiver);
                else Console.WriteLine("no object " + w[1]);
                World.Step();
                break;
            case "load": Application.LoadLevel(w[1]); World.Step(); break;
            case "show":
                var root = GameObject.Find(w[1]);
                if (root) foreach (var t in root.GetComponentsInChildren<SpriteText>(true).Where(t => t.Text != ""))
                    Console.WriteLine("  " + t.name + ": " + t.Text);
                break;
            case "prefs": foreach (var p in PlayerPrefs.Dump()) Console.WriteLine("  " + p); break;
            default: Console.WriteLine("unknown input: " + line); break;
        }
    }

    /// <summary>
    /// Every pointer change gets its own frame, so each one is seen by one Update.
    /// </summary>
    static void Pointer(float x, float y, bool down)
    {
        Input.SetPointer(new Vector2(x, y), down);
        World.Step();
    }
}
