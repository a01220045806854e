// The start: does the host's part of the Unity player, which is not here. It builds one scene in
// code and plays it from typed commands, one a line, until the input ends; after each it prints the
// drawn list and each object's name, position and rotation.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program {
    public static int Main(string[] args) {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = args.Length > 0 ? args[0] : "game";
        List<GameObject> objects = Scenes.Build(scene);
        if (objects == null) {
            Console.Error.WriteLine("unknown scene " + scene + ": game, createaction, gyrotest or guitest");
            return 2;
        }
        string line;
        while ((line = Console.ReadLine()) != null) {
            bool known;
            try {
                known = Run(line);
            } catch (FormatException) {
                known = false;
            }
            if (!known) {
                Console.Error.WriteLine("unknown command " + line + ": tap X Y, type X Y TEXT, tilt X Y Z or wait SECONDS");
                continue;
            }
            foreach (string drawn in Engine.Drawn) {
                Console.WriteLine("  " + drawn);
            }
            foreach (GameObject obj in objects) {
                Vector3 p = obj.transform.position;
                Quaternion r = obj.transform.rotation;
                Console.WriteLine($"  {obj.name} position ({p.x:F2}, {p.y:F2}, {p.z:F2}) rotation ({r.x:F2}, {r.y:F2}, {r.z:F2}, {r.w:F2})");
            }
        }
        // As the player does on quit.
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Plays one command line; false when it is not a command.</summary>
    public static bool Run(string line) {
        string[] words = line.Split(' ', 4);
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        switch (words[0]) {
        case "tap" when words.Length == 3:
            Engine.Tap(Number(1), Number(2));
            Engine.Frame();
            return true;
        case "type" when words.Length >= 3:
            Engine.Type(Number(1), Number(2), words.Length == 4 ? words[3] : "");
            Engine.Frame();
            return true;
        case "tilt" when words.Length == 4:
            // Turned about x, then about y, then about z.
            SensorHelper.rotation = Quaternion.AngleAxis(Number(3), new Vector3(0, 0, 1)) * Quaternion.AngleAxis(Number(2), Vector3.up) * Quaternion.AngleAxis(Number(1), new Vector3(1, 0, 0));
            return true;
        case "wait" when words.Length == 2:
            for (int frame = (int)Math.Round(Number(1) * 60); frame > 0; frame--) {
                Engine.Frame();
            }
            return true;
        }
        return false;
    }
}
