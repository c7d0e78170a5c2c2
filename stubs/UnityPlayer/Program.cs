// The start program: plays the Unity player's part. Loads scene 0, then runs one command a line (standard input, or
// --script FILE) and prints the screen; at the end of input it quits.
using System;
using System.Globalization;
using System.IO;
using UnityStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, persistent = null, script = null, remote = null;
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": data = args[i + 1]; break;
                case "--persistent": persistent = args[i + 1]; break;
                case "--seed": seed = int.Parse(args[i + 1]); break;
                case "--script": script = args[i + 1]; break;
                case "--remote": remote = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Engine.Boot(data ?? FindData(), persistent, seed, remote);
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while (!Engine.HasQuit && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                Run(line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Output.Line("error bad command: " + line);
            }
        }
        if (!Engine.HasQuit) UnityEngine.Application.Quit();
        return 0;
    }

    static void Run(string[] c)
    {
        switch (c[0])
        {
            case "frames": Engine.RunFrames(int.Parse(c[1])); break;
            case "seconds": Engine.RunFrames((int)Math.Round(float.Parse(c[1], CultureInfo.InvariantCulture) / UnityEngine.Time.Step)); break;
            case "send": Send(c[1], c[2], c.Length > 3 ? c[3] : null); break;
            case "tap": Engine.Tap(c[1]); break;
            case "click": Engine.Click(float.Parse(c[1], CultureInfo.InvariantCulture), float.Parse(c[2], CultureInfo.InvariantCulture)); break;
            case "key": Engine.Key(c[1]); break;
            case "quit": UnityEngine.Application.Quit(); break;
            default: Output.Line("error unknown command: " + c[0]); break;
        }
    }

    /// <summary>A tapped button or a message from the phone's host: neither reaches the persistent root GameManager.</summary>
    static void Send(string objectName, string method, string arg)
    {
        UnityEngine.GameObject go = UnityEngine.GameObject.Find(objectName);
        if (go != null && go.GetComponent<GameManager>() != null) Output.Line("error send refused: " + objectName + " is the persistent root");
        else Engine.Send(objectName, method, arg);
    }

    /// <summary>The shipped 001_Spine/Assets: under the current folder, else above the program's own folder.</summary>
    static string FindData()
    {
        for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
            if (Directory.Exists(Path.Combine(dir, "001_Spine", "Assets"))) return Path.Combine(dir, "001_Spine", "Assets");
        for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            if (Directory.Exists(Path.Combine(dir, "001_Spine", "Assets"))) return Path.Combine(dir, "001_Spine", "Assets");
        return null;
    }
}
