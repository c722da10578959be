// The start: builds the demo scene, then runs its frames on commands read one a line from standard
// input, printing after each what a player would see or hear since the last one and the GUI's text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Usage = "usage: wait S | press NAME | release NAME | hold NAME S | click X Y | mouse DX DY | axis NAME VALUE";

    public static void Main()
    {
        DemoScene.Build();
        // Index of the first log entry not yet printed; it carries over between commands, so each
        // command prints only what its own frames added.
        int shown = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (!Run(line.Trim().Split(' ')))
            {
                Console.WriteLine(Usage);
                continue;
            }
            // Repeats in a row, such as a pool filled at start, print as one line with a count.
            for (int run = 1; shown < Engine.log.Count; shown++, run++)
            {
                if (shown + 1 < Engine.log.Count && Engine.log[shown + 1] == Engine.log[shown]) continue;
                Console.WriteLine(Engine.log[shown] + (run > 1 ? " (x" + run + ")" : ""));
                run = 0;
            }
            // Lists only GUI elements that have text and a colour that is not fully transparent,
            // and leaves textures out.
            foreach (GUI.Element e in Engine.gui.Where(e => e.visible && e.kind != "Texture")) Console.WriteLine("  [" + e.text + "]");
        }
    }

    static bool Run(string[] words)
    {
        float a, b;
        // For the commands that take a number, the last word is that number and name is the words
        // in between, so "axis Mouse X 1" gives name "Mouse X" and value 1.
        string last = words[words.Length - 1];
        string name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
        switch (words[0])
        {
            case "wait":
                if (words.Length != 2 || !Number(last, out a)) return false;
                Engine.Run(a);
                return true;
            case "press":
            case "release":
                if (words.Length < 2) return false;
                // press and release take no number, so the name is every word after the command.
                name = string.Join(" ", words.Skip(1));
                if (words[0] == "press") Engine.Press(name); else Engine.Release(name);
                Engine.Frame();
                return true;
            case "hold":
                if (words.Length < 3 || !Number(last, out a)) return false;
                Engine.Press(name);
                Engine.Run(a);
                // One more frame follows the release so that it is seen.
                Engine.Release(name);
                Engine.Frame();
                return true;
            case "click":
                if (words.Length != 3 || !Number(words[1], out a) || !Number(last, out b)) return false;
                Engine.Click(a, b);
                return true;
            case "mouse":
                if (words.Length != 3 || !Number(words[1], out a) || !Number(last, out b)) return false;
                // The mouse moves for one frame, then both axes return to 0 for a second frame so
                // the motion does not carry on.
                Engine.SetAxis("Mouse X", a);
                Engine.SetAxis("Mouse Y", b);
                Engine.Frame();
                Engine.SetAxis("Mouse X", 0);
                Engine.SetAxis("Mouse Y", 0);
                Engine.Frame();
                return true;
            case "axis":
                if (words.Length < 3 || !Number(last, out a)) return false;
                Engine.SetAxis(name, a);
                Engine.Frame();
                return true;
        }
        return false;
    }

    static bool Number(string text, out float value)
    {
        // The invariant culture makes "0.5" parse the same under every system locale.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
