using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start program (stubs/UnityPlayer) as its own process on the shipped 001_Spine/Assets, fed a command script,
/// with a fresh persistent folder unless one is given, and returns what it printed.
/// </summary>
public static class GameRun
{
    public static string Repo
    {
        get
        {
            for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
                if (File.Exists(Path.Combine(dir, "Game.sln"))) return dir;
            throw new DirectoryNotFoundException("Game.sln");
        }
    }

    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Play(string commands, string persistent = null, int seed = 0)
    {
        persistent = persistent ?? NewSaveFolder();
        string script = Path.Combine(persistent, "..", Path.GetFileName(persistent) + ".script");
        File.WriteAllText(script, commands);
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll"),
                                       "--data", Path.Combine(Repo, "001_Spine", "Assets"), "--persistent", persistent,
                                       "--seed", seed.ToString(), "--script", script })
            start.ArgumentList.Add(arg);
        start.Environment["UNITY_TEMPORARY_CACHE_PATH"] = Path.Combine(persistent, "cache");
        using (Process p = Process.Start(start))
        {
            var error = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000)) p.Kill();
            return output + error.Result;
        }
    }
}
