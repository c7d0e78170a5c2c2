using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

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

    public static string Play(string commands, string persistent = null, int seed = 0, params string[] options)
    {
        return PlayIn(null, commands, persistent, seed, options);
    }

    /// <summary>Plays on a phone whose locale (LANG) is the one given, e.g. "de_DE.UTF-8"; null keeps this machine's.</summary>
    public static string PlayIn(string locale, string commands, string persistent = null, int seed = 0, params string[] options)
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
        foreach (string option in options)
            start.ArgumentList.Add(option);
        start.Environment["UNITY_TEMPORARY_CACHE_PATH"] = Path.Combine(persistent, "cache");
        if (locale != null) start.Environment["LC_ALL"] = locale;
        using (Process p = Process.Start(start))
        {
            var error = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000)) p.Kill();
            return output + error.Result;
        }
    }

    public static readonly string[] TownTutorialsDone = { "InGameLevel", "UnlockBuilding", "OpenUpgradeBuilding", "UpgradeRecipe", "OpenQuestPanel" };

    /// <summary>A first run's save (scene 0 only), then the tutorial steps a player has finished (by default the
    /// tutorial level, so StartGame goes to the town) and their other progress, written through ES2.</summary>
    public static string TownSave(Action<string> progress = null, params string[] tutorialsDone)
    {
        string folder = NewSaveFolder();
        Play("frames 1\n", folder);
        ES2.Save(new List<string>(tutorialsDone.Length > 0 ? tutorialsDone : new[] { "InGameLevel" }), Tag(folder, "FinishTutorialStep"));
        if (progress != null) progress(folder);
        return folder;
    }

    /// <summary>A town save with the town's first tutorials done too.</summary>
    public static string TutorialsDoneSave(Action<string> progress)
    {
        return TownSave(progress, TownTutorialsDone);
    }

    /// <summary>A copy of the shipped Assets whose tables (Data/table.json) have each text given replaced.</summary>
    public static string AssetsCopy(params (string table, string text, string replacement)[] edits)
    {
        string assets = Path.Combine(Repo, "001_Spine", "Assets"), data = Path.Combine(NewSaveFolder(), "Assets");
        foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(assets, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        foreach (var edit in edits)
        {
            string table = Path.Combine(data, "Data", edit.table + ".json");
            File.WriteAllText(table, File.ReadAllText(table).Replace(edit.text, edit.replacement));
        }
        return data;
    }

    /// <summary>ES2's identifier of a tag in the game's save file.</summary>
    public static string Tag(string folder, string tag)
    {
        return Path.Combine(folder, "savedata.txt") + "?tag=" + tag;
    }

    public static T Load<T>(string folder, string tag)
    {
        return ES2.Load<T>(Tag(folder, tag));
    }

    public static JsonElement Saved(string folder, string tag)
    {
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "savedata.txt"))))
            return doc.RootElement.GetProperty(tag).Clone();
    }

    /// <summary>A row of a shipped table, by key.</summary>
    public static JsonElement Row(string table, string key)
    {
        string file = Path.Combine(Repo, "001_Spine", "Assets", "Data", table + ".json");
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            foreach (JsonElement row in doc.RootElement.GetProperty("_dataList").EnumerateArray())
                if (row.GetProperty("key").GetString() == key) return row.Clone();
        throw new KeyNotFoundException(table + " " + key);
    }

    public static void InOrder(string output, params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            int found = output.IndexOf(line + "\n", at, StringComparison.Ordinal);
            Assert.True(found >= 0, "missing in order: " + line + "\n--- output ---\n" + output);
            at = found + line.Length;
        }
    }

    public static void NoException(string output)
    {
        Assert.DoesNotContain("exception", output);
        Assert.DoesNotContain("error no active object", output);
    }
}
