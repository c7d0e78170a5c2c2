/*
 * Calls plain library types such as Timer, AAMap, Group, Serializer and ModelPool directly.
 * Engine-bound ones go through Isolated, which makes a unique temp folder and runs a named static
 * method in a fresh load context through GameContext.Run. That method calls Boot, which writes a
 * tiny data set, sends output to screen and boots scene 0; it then advances the engine with
 * Engine.RunFrames. Count reads the captured output line by line. The temp folder is removed once
 * the method returns or throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The library parts the jobs rest on. Plain rules are called directly; a test that needs frames, scenes or the
// engine's statics runs its own engine in a fresh collectible AssemblyLoadContext, on a temp data folder of its own.
public class LibraryTests
{
    // ---- an engine of its own per test ----

    /// <summary>Runs the named static method of this class, given a fresh temp folder, in a fresh load context.</summary>
    static void Isolated(string method)
    {
        // A GUID-named folder means no two runs share data, cache or persistent files.
        string root = Path.Combine(Path.GetTempPath(), "library-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        try
        {
            GameContext.Run(typeof(LibraryTests), method, root);
        }
        finally
        {
            // Removed recursively even when the test method fails.
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// Each load context holds its own copy of this field, set by Boot, so Count only sees output
    /// from the current isolated run.
    /// </summary>
    static StringWriter screen;

    /// <summary>Inside a fresh context: writes the test's data folder (scenes, bundles, their crc/size list) and boots scene 0.</summary>
    static void Boot(string root)
    {
        // Pairs of relative path and contents. BuildSettings lists Library first, making it scene
        // 0, and its lines create Log, Bundles, Pool and Loader. Pool builds FrameAnimation
        // objects from the Fx asset of the fx bundle. The size list gives each bundle two numbers,
        // and the third column is what GetSize reports.
        string[] files =
        {
            "Scenes/BuildSettings.txt", "Library\nExtra\n",
            "Scenes/Library.txt", "Log Log\nBundles AssetBundles AssetBundleLoader _assetBundleLoader=Bundles\n"
                + "Pool BehaviourExPool assetbundle=fx asset=Fx type=FrameAnimation\nLoader SceneLoader\n",
            "Scenes/Extra.txt", "ExtraRoot\nExtraRoot/Child\n",
            "Resources/assetbundles_2.0.35.txt", "assetbundles\t11\t64\nfx\t22\t2048\nui\t33\t512\n",
            "StreamingAssets/assetbundles/assetbundles", "[assetbundlemanifest]\nfx\nui\n",
            "StreamingAssets/assetbundles/fx", "[Fx]\nFx FrameAnimation frameCount=3 duration=0.035 _renderer=Fx/Quad\nFx/Quad MeshRenderer sharedMaterial=Strip\n",
            "StreamingAssets/assetbundles/ui", "[Panel]\nPanel\n",
        };
        // Steps by two: even entries are paths, odd entries their text.
        for (int i = 0; i < files.Length; i += 2)
        {
            string path = Path.Combine(root, "Assets", files[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, files[i + 1]);
        }
        // Set before boot, so the Log component's file ends up under this root's cache folder,
        // where LogRun looks for it.
        Application.temporaryCachePath = Path.Combine(root, "cache");
        Output.Writer = screen = new StringWriter();
        // Boots with seed 0; bundles are not initialized until frames run, as AssetBundlesRun
        // shows.
        Engine.Boot(Path.Combine(root, "Assets"), Path.Combine(root, "persistent"), 0);
    }

    static int Count(string text)
    {
        // Counts exact whole-line matches, so a longer line that merely contains the text is not
        // counted.
        return screen.ToString().Split('\n').Count(line => line == text);
    }

    // ---- Timer ----

    [Fact]
    public void TimerFiresOnceAfterItsTimeAndAgainAfterAReset()
    {
        int fired = 0;
        // A 1-second timer that calls its action once the accumulated time reaches the duration.
        Timer timer = new Timer(1f, () => fired++);

        timer.Update(0.25f);
        timer.Update(0.5f);
        Assert.Equal(0, fired);
        Assert.False(timer.IsStop);
        // After 0.75 s of a 1 s timer, CountDown is the 0.25 s left and Progress the 0.75 fraction
        // elapsed.
        Assert.Equal(0.25f, timer.CountDown, 4);
        Assert.Equal(0.75f, timer.Progress, 4);

        timer.Update(0.5f);
        Assert.Equal(1, fired);
        Assert.True(timer.IsStop);
        // Once stopped, Value stays at the full duration, and later updates neither fire again nor
        // advance.
        Assert.Equal(1f, timer.Value);
        timer.Update(3f);
        Assert.Equal(1, fired);

        // Reset installs a 2 s duration and an action adding 10; 11 after 2.5 s shows the new
        // action ran once and the old one never ran again.
        timer.Reset(2f, () => fired += 10);
        timer.Update(1.5f);
        Assert.Equal(1, fired);
        timer.Update(0.5f);
        timer.Update(0.5f);
        Assert.Equal(11, fired);
    }

    // ---- AAMap ----

    [Fact]
    public void AAMapRowsHoldTheirOwnColumnRangesAndAnswerDefaultOutside()
    {
        AAMap<int> map = new AAMap<int>();
        // Each inner array is one row's inclusive column range: row 0 covers columns 2 to 4, row 1
        // covers columns 0 to 5.
        map.InitMapSize(new[] { new[] { 2, 4 }, new[] { 0, 5 } });

        Assert.Equal(2, map.Rows);
        // GetEnds returns end minus start plus one: 4 - 2 + 1 = 3 for row 0 and 5 - 0 + 1 = 6 for
        // row 1.
        Assert.Equal(3, map.GetEnds(0, out int start, out int end));
        Assert.Equal((2, 4), (start, end));
        Assert.Equal(6, map.GetEnds(1, out start, out end));
        Assert.Equal((0, 5), (start, end));

        // The indexer takes the column first and the row second; the later writes fall outside a
        // row's range or name a missing row, and are dropped.
        map[2, 0] = 1;
        map[4, 0] = 2;
        map[0, 1] = 3;
        map[5, 1] = 4;
        map[1, 0] = 9;
        map[5, 0] = 9;
        map[6, 1] = 9;
        map[3, 2] = 9;
        map[3, -1] = 9;

        Assert.Equal(1, map[2, 0]);
        Assert.Equal(2, map[4, 0]);
        // A cell inside a range that was never written reads as default(int).
        Assert.Equal(0, map[3, 0]);
        Assert.Equal(3, map[0, 1]);
        Assert.Equal(4, map[5, 1]);
        Assert.Equal(0, map[0, 0]);
        Assert.Equal(0, map[1, 0]);
        Assert.Equal(0, map[5, 0]);
        Assert.Equal(0, map[6, 1]);
        Assert.Equal(0, map[3, 2]);
        Assert.Equal(0, map[3, -1]);

        // For a reference type, reads outside the range give null.
        AAMap<string> names = new AAMap<string>();
        names.InitMapSize(new[] { new[] { 1, 1 } });
        names[1, 0] = "cell";
        Assert.Equal("cell", names[1, 0]);
        Assert.Null(names[0, 0]);
    }

    // ---- Group ----

    [Fact]
    public void GroupPicksByWeight()
    {
        // Pairs of key and weight. Key 5 has weight 0 and is never picked, so 7 should come up
        // about two times in three.
        Group group = new Group(new[] { new IntIntPair(7, 2), new IntIntPair(9, 1), new IntIntPair(5, 0) });
        Assert.Equal(3, group.Length);

        int sevens = 0;
        for (int i = 0; i < 3000; i++)
        {
            int key = group.RandomPick();
            Assert.True(key == 7 || key == 9, "picked " + key);
            if (key == 7) sevens++;
        }
        // About 2000 of 3000 picks are expected; 1800 to 2200 allows for random spread.
        Assert.InRange(sevens, 1800, 2200);
        // The indexer expands weights into slots: 7 fills two, 9 one and 5 none, which gives
        // Length 3.
        Assert.Equal(new[] { 7, 7, 9 }, new[] { group[0], group[1], group[2] }.OrderBy(k => k));
        Assert.Equal(0, new Group().Length);
    }

    [Fact]
    public void GroupPicksWithoutRepeatsIntoTheBuffer()
    {
        // Built from plain keys, so each key gets one slot.
        Group group = new Group(new[] { 1, 2, 3, 4, 5 });

        for (int round = 0; round < 20; round++)
        {
            int[] buff = new int[7];
            // Picks 5 distinct keys into buff from offset 2, leaving the first two slots
            // untouched; asking for all 5 must return each key once.
            group.RandomPick(5, ref buff, 2);
            Assert.Equal(new[] { 0, 0 }, buff.Take(2));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, buff.Skip(2).OrderBy(k => k));

            int[] three = new int[3];
            group.RandomPick(3, ref three);
            Assert.Equal(3, three.Distinct().Count());

            int[] items = new int[3];
            // PickFromGroup writes two distinct keys from offset 1 onward, so slot 0 stays 0.
            new ItemGroupInfo { group = group }.PickFromGroup(2, ref items, 1);
            Assert.Equal(0, items[0]);
            Assert.Equal(2, items.Skip(1).Intersect(new[] { 1, 2, 3, 4, 5 }).Count());
        }
        // Repeated picking without repeats leaves the group's own slots unchanged.
        Assert.Equal(5, group.Length);
    }

    // ---- Serializer and SerializableTime ----

    [Fact]
    public void SerializerRoundTripsThroughAStreamAFileAndMemory()
    {
        SerializableTime time = new SerializableTime(new DateTime(2017, 3, 1, 13, 45, 30, 250));
        Dictionary<string, SerializableTime> saved = new Dictionary<string, SerializableTime> { { "start", time } };

        using (MemoryStream stream = new MemoryStream())
        {
            Assert.True(Serializer.Serialize_binary(saved, stream));
            // The stream must be rewound before it is read back.
            stream.Position = 0;
            Dictionary<string, SerializableTime> back = (Dictionary<string, SerializableTime>)Serializer.Deserialize_binary(stream);
            Assert.Equal(time.ToDateTime(), back["start"].ToDateTime());
        }

        string dir = Path.Combine(Path.GetTempPath(), "library-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string path = Path.Combine(dir, "saved.bin");
            SerializableTime other = new SerializableTime(new DateTime(2020, 12, 31));
            Assert.True(Serializer.SerializeToFile(saved, path, false));
            // Without overwrite, an existing file is left as it is and the call returns false, so
            // the dictionary written first is still read back.
            Assert.False(Serializer.SerializeToFile(other, path, false));
            Dictionary<string, SerializableTime> fromFile = (Dictionary<string, SerializableTime>)Serializer.DeserializeFromFile(path);
            Assert.Equal(time.ToDateTime(), fromFile["start"].ToDateTime());

            // With overwrite the file is replaced by the new object.
            Assert.True(Serializer.SerializeToFile(other, path, true));
            Assert.Equal(other.ToDateTime(), ((SerializableTime)Serializer.DeserializeFromFile(path)).ToDateTime());
            // A file that does not exist yields null instead of an exception.
            Assert.Null(Serializer.DeserializeFromFile(Path.Combine(dir, "missing.bin")));
        }
        finally
        {
            Directory.Delete(dir, true);
        }

        byte[] buffer = new byte[4096];
        // SerializeToMemory returns the number of bytes written, and DeserializeFromMemory reads
        // back exactly that many.
        long size = Serializer.SerializeToMemory(saved, buffer);
        Assert.InRange(size, 1, buffer.Length);
        Dictionary<string, SerializableTime> fromMemory = (Dictionary<string, SerializableTime>)Serializer.DeserializeFromMemory(buffer, (int)size);
        Assert.Equal(time.ToDateTime(), fromMemory["start"].ToDateTime());
    }

    [Fact]
    public void ASaveThatFailsPartwayLeavesTheFileItWouldHaveReplaced()
    {
        Isolated(nameof(FailedSaveRun));
    }

    static void FailedSaveRun(string root)
    {
        Boot(root);
        string path = Path.Combine(root, "saved.bin");
        Assert.True(Serializer.SerializeToFile("kept", path, false));
        // The list holds a MemoryStream, which the test expects to make writing fail partway; the
        // call returns false and the earlier content must still read back.
        Assert.False(Serializer.SerializeToFile(new List<object> { "lost", new MemoryStream() }, path, true));
        Assert.Equal("kept", Serializer.DeserializeFromFile(path));
    }

    [Fact]
    public void SerializableTimeKeepsYearDayAndMillisecondsOfTheDay()
    {
        DateTime when = new DateTime(2016, 12, 31, 23, 59, 59, 999);
        SerializableTime time = new SerializableTime(when);
        Assert.Equal(2016, time.year);
        // The last day of a leap year is day 366, and 23:59:59.999 is 86,399,999 ms into the day,
        // one short of 86,400,000.
        Assert.Equal(366, time.day);
        Assert.Equal(86399999, time.milliseconds);
        Assert.Equal(when, time.ToDateTime());

        time.FromDateTime(new DateTime(2017, 1, 1));
        // day counts from 1 for the first day of the year, while milliseconds count from 0.
        Assert.Equal((2017, 1, 0), (time.year, time.day, time.milliseconds));

        DateTime before = DateTime.Now.AddMilliseconds(-1);
        // A default SerializableTime holds the current time, checked to within a millisecond on
        // either side.
        DateTime now = new SerializableTime().ToDateTime();
        Assert.InRange(now, before, DateTime.Now.AddMilliseconds(1));
    }

    // ---- IdGenerator ----

    [Fact]
    public void IdGeneratorCountsUpFromItsBase()
    {
        Isolated(nameof(IdGeneratorRun));
    }

    static void IdGeneratorRun(string root)
    {
        // In a fresh context the counter starts over at 1001, and AAMap takes its ID from the same
        // counter, so it gets 1003.
        Assert.Equal(1001, IdGenerator.NewID());
        Assert.Equal(1002, IdGenerator.NewID());
        Assert.Equal(1003, new AAMap<int>().ID);
    }

    // ---- AppVersion ----

    [Fact]
    public void AppVersionToIntWeighsMajorMinorAndBuild()
    {
        Assert.Equal(new Version(2, 0, 35), AppVersion.Version);
        // ToInt weighs major by 100000 and minor by 1000: 2.0.35 gives 200000 + 0 + 35 = 200035.
        // Likewise 2.1.0 gives 201000, which beats 2.0.999 at 200999.
        Assert.Equal(200035, AppVersion.ToInt(AppVersion.Version));
        Assert.Equal(102003, AppVersion.ToInt(new Version(1, 2, 3)));
        Assert.True(AppVersion.ToInt(new Version(2, 1, 0)) > AppVersion.ToInt(new Version(2, 0, 999)));
    }

    [Fact]
    public void AppVersionKeepsTheLocalVersionInPlayerPrefs()
    {
        Isolated(nameof(AppVersionRun));
    }

    static void AppVersionRun(string root)
    {
        // Set before any PlayerPrefs access, so the run starts with no stored version and
        // LocalVersion is null.
        Application.persistentDataPath = root;
        Assert.Null(AppVersion.LocalVersion);

        // Only three parts are kept: the fourth part, 9, is dropped from both the stored string
        // and LocalVersion.
        AppVersion.SetVersion(new Version(3, 1, 7, 9));
        Assert.Equal("3.1.7", PlayerPrefs.GetString("AppVersion"));
        Assert.Equal(new Version(3, 1, 7), AppVersion.LocalVersion);
    }

    // ---- ModelPool ----

    class Counted : Model
    {
        /// <summary>
        /// Counts Init and Release calls, so the test can see when the pool runs them.
        /// </summary>
        public int inits, releases;

        public override void Init()
        {
            inits++;
        }

        public override void Release()
        {
            releases++;
        }
    }

    class Other : Model
    {
    }

    [Fact]
    public void ModelPoolMakesWhenEmptyAndReusesTheLastReturnedModel()
    {
        ModelPool pool = new ModelPool();
        Counted a = pool.Get<Counted>();
        Counted b = pool.Get<Counted>();
        Assert.NotSame(a, b);
        Assert.NotEqual(a.ID, b.ID);
        // The counts show that a newly made model has been through Init twice and Release once by
        // the time Get returns it.
        Assert.Equal((2, 1), (a.inits, a.releases));

        // Recycle returns the model to the pool and calls Release again.
        Assert.True(a.Recycle());
        Assert.True(b.Recycle());
        Assert.Equal(2, a.releases);
        // The pool hands back the most recently recycled model first, so b comes back before a;
        // each Get from the pool calls Init again, bringing a to 3.
        Assert.Same(b, pool.Get<Counted>());
        Assert.Same(a, pool.Get<Counted>());
        Assert.Equal(3, a.inits);

        // A model of another kind waiting in the pool is kept for a Get of its own kind.
        Other other = pool.Get<Other>();
        Assert.True(other.Recycle());
        Assert.NotSame(a, pool.Get<Counted>());
        Assert.Same(other, pool.Get<Other>());
    }

    // ---- Log ----

    [Fact]
    public void LogFiltersByPriorityAndMirrorsEngineLogLinesToItsFile()
    {
        Isolated(nameof(LogRun));
    }

    static void LogRun(string root)
    {
        Boot(root);
        // The Log component comes from the Log line of the Library scene.
        Log log = GameObject.Find("Log").GetComponent<Log>();

        Log.Debug("seen {0}", 1);
        // Only messages at or above the lowest priority pass: Warn hides Debug and Info, and
        // Closed hides even Fatal.
        log.SetLowestPriority(Log.Priority.Warn);
        Log.Debug("hidden debug");
        Log.Info("hidden info");
        Log.Warn("kept warn");
        Log.Error("kept {0}", "error");
        Log.Fatal("kept fatal");
        log.SetLowestPriority(Log.Priority.Closed);
        Log.Fatal("hidden fatal");
        // Engine log lines are not filtered by priority; they still reach the screen and the file
        // after Closed.
        UnityEngine.Debug.Log("engine line");

        string shown = screen.ToString();
        // Screen channels follow priority: Debug goes to log, Warn to warning, and Err and Fatal
        // to error.
        Assert.Contains("log [Debug] seen 1\nwarning [Warn] kept warn\nerror [Err] kept error\nerror [Fatal] kept fatal\nlog engine line\n", shown);
        Assert.DoesNotContain("hidden", shown);

        string file = Directory.GetFiles(Path.Combine(root, "cache"), "*.log").Single();
        string[] lines;
        // Opened with ReadWrite sharing, since Log may still hold the file open for writing.
        using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            lines = reader.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        // The time stamp [hh:mm:ss.fff] is 14 characters, so Substring(14) leaves the message;
        // lines without a stamp are stack-trace lines.
        string[] entries = lines.Where(l => Regex.IsMatch(l, @"^\[\d\d:\d\d:\d\d\.\d\d\d\]")).Select(l => l.Substring(14)).ToArray();
        Assert.Equal(new[] { "[Debug] seen 1", "[Warn] kept warn", "[Err] kept error", "[Fatal] kept fatal", "engine line" }, entries);
        int warn = Array.FindIndex(lines, l => l.EndsWith("[Warn] kept warn"));
        Assert.StartsWith("   at ", lines[warn + 1]);
        int debug = Array.FindIndex(lines, l => l.EndsWith("[Debug] seen 1"));
        // A Warn entry is followed by a trace line starting with "at", but the Debug entry is not:
        // it sits directly before the Warn entry.
        Assert.Equal(warn, debug + 1);

        UnityEngine.Object.Destroy(log.gameObject);
        // The destroy takes effect within the next frame, after which engine lines no longer reach
        // the file.
        Engine.RunFrames(1);
        UnityEngine.Debug.Log("after close");
        Assert.DoesNotContain("after close", File.ReadAllText(file));
    }

    // ---- AssetBundles and AssetBundleLoader ----

    [Fact]
    public void AssetBundlesLoadTheBundlesTheLocalManifestLists()
    {
        Isolated(nameof(AssetBundlesRun));
    }

    static void AssetBundlesRun(string root)
    {
        Boot(root);
        AssetBundles bundles = AssetBundles.Instance;
        Assert.False(bundles.IsInited());
        // Before the first frame nothing is set up, and Progress gives -1 for a bundle it does not
        // know.
        Assert.Equal(-1f, bundles.Progress("fx"));

        // One frame reads the local manifest: the listed bundles become known at progress 0, but
        // no asset loads yet.
        Engine.RunFrames(1);
        Assert.True(bundles.IsInited());
        Assert.Equal(new[] { "assetbundles", "fx", "ui" }, bundles.GetAllAssetBundles().OrderBy(n => n));
        Assert.Equal(0f, bundles.Progress("ui"));
        Assert.Null(bundles.LoadAsset<GameObject>("ui", "Panel"));

        // Ten more frames finish loading both bundles. Sizes come from the size list, and an
        // unknown name gives 0.
        Engine.RunFrames(10);
        Assert.Equal(1f, bundles.Progress("fx"));
        Assert.Equal(1f, bundles.Progress("ui"));
        Assert.Equal(-1f, bundles.Progress("nope"));
        Assert.Equal(2048, bundles.GetSize("fx"));
        Assert.Equal(512, bundles.GetSize("ui"));
        Assert.Equal(0, bundles.GetSize("nope"));

        Assert.Equal("Fx", bundles.LoadAsset<GameObject>("fx", "Fx").name);
        Assert.Null(bundles.LoadAsset<GameObject>("fx", "Nope"));
        Assert.Null(bundles.LoadAsset<GameObject>("nope", "Fx"));
        // Asking for an unknown bundle logs exactly one Info line.
        Assert.Equal(1, Count("log [Info] Can not find AssetBundle nope"));

        GameObject panel = null;
        bundles.LoadAssetAsync<GameObject>("ui", "Panel", go => panel = go);
        // The callback has run, with the loaded object, by the end of the next frame.
        Engine.RunFrames(1);
        Assert.Equal("Panel", panel.name);

        // Listed again, the bundles are cached but not loaded: an asset loads from its cached bundle.
        bundles.SetupLocalResources();
        Engine.RunFrames(1);
        Assert.Equal(0f, bundles.Progress("ui"));
        panel = null;
        bundles.LoadAssetAsync<GameObject>("ui", "Panel", go => panel = go);
        Engine.RunFrames(2);
        Assert.Equal("Panel", panel.name);

        // A download without a network is tried again; one the server refuses stops the queue.
        Assert.Equal(BaseAssetBundlesManager.DownloadResponse.Retry, BaseAssetBundlesManager.DefaultResponse("fx", BaseAssetBundlesManager.DownloadResult.NoNetwork, ""));
        Assert.Equal(BaseAssetBundlesManager.DownloadResponse.Abort, BaseAssetBundlesManager.DefaultResponse("fx", BaseAssetBundlesManager.DownloadResult.CanNotConnect, "404"));
        // The failed lookups above log at Info, so the run must print no error or exception line
        // at all.
        Assert.DoesNotContain("error", screen.ToString());
        Assert.DoesNotContain("exception", screen.ToString());
    }

    // ---- BehaviourExPool ----

    [Fact]
    public void BehaviourExPoolMakesObjectsFromTheBundleAndRecyclesThem()
    {
        Isolated(nameof(BehaviourExPoolRun));
    }

    static void BehaviourExPoolRun(string root)
    {
        Boot(root);
        // These frames let the fx bundle load before the pool is used.
        Engine.RunFrames(10);
        BehaviourExPool pool = GameObject.Find("Pool").GetComponent<BehaviourExPool>();
        // The pool stays uninitialized until its first Get, although its type name already comes
        // from the scene's field setting.
        Assert.False(pool.Inited);
        Assert.Equal("FrameAnimation", pool.BehaviourType);

        FrameAnimation a = pool.Get<FrameAnimation>();
        FrameAnimation b = pool.Get<FrameAnimation>();
        Assert.True(pool.Inited);
        // Each Get from an empty pool makes a new Fx from the bundle, printed as "new Fx"; the
        // object handed out is active and has no parent.
        Assert.Equal(2, Count("new Fx"));
        Assert.NotSame(a, b);
        Assert.True(a.gameObject.activeSelf);
        Assert.Null(a.transform.parent);

        // Recycle deactivates the object and parents it under the pool; the next Get reuses it
        // without printing another "new Fx".
        Assert.True(a.Recycle());
        Assert.False(a.gameObject.activeSelf);
        Assert.Same(pool.transform, a.transform.parent);

        Assert.Same(a, pool.Get<FrameAnimation>());
        Assert.True(a.gameObject.activeSelf);
        Assert.Null(a.transform.parent);
        Assert.Equal(2, Count("new Fx"));

        // Fx carries no SceneLoader, so the pool returns null and logs one error.
        Assert.Null(pool.Get<SceneLoader>());
        Assert.Equal(1, Count("error [Err] can not create new element for pool BehaviourExPool"));
    }

    // ---- FrameAnimation ----

    [Fact]
    public void FrameAnimationStepsItsFramesByItsDuration()
    {
        Isolated(nameof(FrameAnimationRun));
    }

    static void FrameAnimationRun(string root)
    {
        Boot(root);
        Engine.RunFrames(10);
        FrameAnimation anim = GameObject.Find("Pool").GetComponent<BehaviourExPool>().Get<FrameAnimation>();
        // The material's texture offset x shows which picture of the strip is on screen.
        Material material = anim._renderer.sharedMaterial;
        Assert.Equal(0f, material.mainTextureOffset.x);

        List<float> shown = new List<float>();
        // Frames are 0.02 s apart: at 0.02 s the picture is 0, at 0.04 and 0.06 it is 1, at 0.08
        // and 0.10 it is 2, and at 0.12 it wraps back, since 0.105 s covers all three pictures.
        for (int i = 0; i < 6; i++)
        {
            Engine.RunFrames(1);
            shown.Add(material.mainTextureOffset.x);
        }
        // 0.02 s a frame, 0.035 s a picture, three pictures a strip of width 1.
        Assert.Equal(new[] { 0f, 1f, 1f, 2f, 2f, 0f }, shown);

        anim.Recycle();
        Engine.RunFrames(5);
        // After Recycle and five more frames, the offset is back at 0.
        Assert.Equal(0f, material.mainTextureOffset.x);
    }

    // ---- SceneLoader ----

    [Fact]
    public void SceneLoaderPushesAndPopsAnAdditiveScene()
    {
        Isolated(nameof(SceneLoaderRun));
    }

    static void SceneLoaderRun(string root)
    {
        Boot(root);
        SceneLoader loader = GameObject.Find("Loader").GetComponent<SceneLoader>();
        List<string> loaded = new List<string>();

        // Extra loads additively. Progress is 0 at first and partway after one frame, and the
        // callback gets the name only when loading completes.
        loader.PushScene("Extra", loaded.Add);
        Assert.Equal(0f, loader.GetLoadingProgress("Extra"));
        Engine.RunFrames(1);
        Assert.InRange(loader.GetLoadingProgress("Extra"), 0.01f, 0.99f);
        Assert.Empty(loaded);

        Engine.RunFrames(5);
        Assert.Equal(new[] { "Extra" }, loaded);
        Assert.Equal(1, Count("scene Extra"));
        Assert.Equal(1f, loader.GetLoadingProgress("Extra"));
        Assert.True(loader.GetScene("Extra").isLoaded);
        // The pushed scene becomes the active scene, while Library objects such as Log stay
        // loaded.
        Assert.Equal("Extra", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("ExtraRoot/Child"));
        Assert.NotNull(GameObject.Find("Log"));

        // PopScene unloads the pushed scene and returns true; with nothing pushed it returns
        // false, and Library's objects remain.
        Assert.True(loader.PopScene());
        Assert.False(loader.GetScene("Extra").isLoaded);
        Assert.Null(GameObject.Find("ExtraRoot"));
        Assert.NotNull(GameObject.Find("Loader"));
        Assert.False(loader.PopScene());
    }

    // ---- FPSMemChecker ----

    [Fact]
    public void FPSMemCheckerCountsFramesPerSecondAndItsAndroidMemoryCallFailsOffAndroid()
    {
        Isolated(nameof(FPSMemCheckerRun));
    }

    /// <summary>
    /// The checker is made with new and no engine calls its Update, so a coroutine on an existing
    /// component calls it once per frame.
    /// </summary>
    static IEnumerator EveryFrame(FPSMemChecker checker)
    {
        while (true)
        {
            checker.Update();
            yield return null;
        }
    }

    static void FPSMemCheckerRun(string root)
    {
        Boot(root);
        FPSMemChecker checker = new FPSMemChecker();
        GameObject.Find("Loader").GetComponent<SceneLoader>().StartCoroutine(EveryFrame(checker));

        // At 0.02 s a frame, 40 frames are 0.8 s, so no FPS has been reported yet; after 60 frames
        // a full second of 50 frames has been counted.
        Engine.RunFrames(40);
        Assert.Equal(0, checker.FPS);
        Engine.RunFrames(20);
        Assert.Equal(50, checker.FPS);

        // During these frames the checker's Android memory call throws off Android exactly once,
        // and MEM stays 0.
        Engine.RunFrames(200);
        string[] exceptions = screen.ToString().Split('\n').Where(line => line.StartsWith("exception")).ToArray();
        Assert.Single(exceptions);
        Assert.StartsWith("exception InvalidOperationException: AndroidJavaClass com.unity3d.player.UnityPlayer is only supported on Android", exceptions[0]);
        Assert.Equal(0, checker.MEM);
    }
}
