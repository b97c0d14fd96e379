/*
 * Tests bundle loading from a temporary StreamingAssets folder, where zip archives written by
 * MakeBundle serve as the bundles. The loaders cache for the whole process, so Load runs the first
 * loads only once, captures their logs, and collects their callbacks into firstServed. Each test
 * calls Load first and then checks those logs, or makes further requests against the cached
 * bundles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BundleTests
{
    /// <summary>
    /// A fresh folder name for each run keeps one run from seeing another run's bundles.
    /// </summary>
    static readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    static readonly List<UnityEngine.Object> served = new List<UnityEngine.Object>(), firstServed = new List<UnityEngine.Object>();

    /// <summary>
    /// firstLoadLog doubles as the flag that Load has already run.
    /// </summary>
    static string missingLog, firstLoadLog;

    static void MakeBundle(string file, params string[] assets)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create);
        foreach (string asset in assets)
        {
            // Entry names become asset paths under "Assets/extres/". Each entry holds its own name
            // as text. LoadAsset turns "images/icon.png" into a Sprite named "icon" and "data.txt"
            // into a TextAsset.
            using var writer = new StreamWriter(zip.CreateEntry("Assets/extres/" + asset).Open());
            writer.Write(asset);
        }
    }

    // The loaders cache for the whole process, so the first loads happen once, in this order: both
    // bundles missing (Init and a LoadAsset in the same frame), then made, then Init and a
    // LoadAsset in the same frame.
    static void Load()
    {
        if (firstLoadLog != null)
        {
            return;
        }

        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.streamingAssetsPath = dir;
        missingLog = Host.Log(() =>
        {
            AssetBundleExt.Init();
            AssetBundleExt2.Init();
            // Both requests come while the bundles are missing. firstServed ends up holding a
            // single sprite, which shows that neither of these requests ever calls back.
            AssetBundleExt.LoadAsset<Sprite>("images/icon.png", firstServed.Add);
            AssetBundleExt.LoadAsset<Sprite>("xmlogo", firstServed.Add);
            Host.RunFrames();
        });
        MakeBundle(Path.Combine(dir, "exres.ab"), "images/icon.png", "data.txt");
        MakeBundle(Path.Combine(dir, "ab", "exress.ab"), "images/mlogos.png");
        firstLoadLog = Host.Log(() =>
        {
            AssetBundleExt.Init();
            AssetBundleExt.LoadAsset<Sprite>("images/icon.png", firstServed.Add);
            Host.RunFrames();
        });
    }

    static int Count(string text, string part)
    {
        // Counts how often part occurs. For example, "a x b x" split on "x" gives 3 pieces, which
        // means 2 occurrences.
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void FirstBundleLoadsOnceForCallersOfOneFrameThenServesFromCache()
    {
        Load();
        // The bundle path is logged once, even though Init and LoadAsset asked for it in the same
        // frame.
        Assert.Equal(1, Count(firstLoadLog, "Ext bundle path = file://" + dir + "/exres.ab"));
        Assert.Contains("===>Assets/extres/images/icon.png", firstLoadLog);
        Assert.Contains("===>Assets/extres/data.txt", firstLoadLog);
        Assert.Equal("icon", Assert.Single(firstServed).name);
        served.Clear();
        string log = Host.Log(() => AssetBundleExt.LoadAsset<Sprite>("images/icon.png", served.Add));
        Assert.Equal("icon", Assert.Single(served).name);
        // This second request is served from the cache, so no bundle path is logged.
        Assert.DoesNotContain("Ext bundle path", log);
    }

    [Fact]
    public void InitStartsTheSecondBundleWhichServesMlogoNames()
    {
        Load();
        Assert.Equal(1, Count(firstLoadLog, "Ext bundle path = file://" + dir + "/ab/exress.ab"));
        Assert.Contains("===>Assets/extres/images/mlogos.png", firstLoadLog);
        served.Clear();
        AssetBundleExt.LoadAsset<Sprite>("gamemlogo", served.Add);
        AssetBundleExt.LoadAsset<Sprite>("mlogo", served.Add);
        // Of the two names, exactly one is served, and it comes back as "mlogos".
        Assert.Equal("mlogos", Assert.Single(served).name);
    }

    [Fact]
    public void MissingBundleOrAssetIsLoggedAndNeverCallsBack()
    {
        Load();
        Assert.Contains("AssetBundleExt null", missingLog);
        Assert.Contains("AssetBundleExt2　null", missingLog);
        Assert.Equal(2, Count(missingLog, "Ext asset not found: bundle = null"));
        Assert.DoesNotContain("Exception", missingLog);
        served.Clear();
        string log = Host.Log(() => AssetBundleExt.LoadAsset<Sprite>("images/none.png", served.Add));
        Assert.Equal("Ext asset not found: name = images/none.png\n", log);
        // data.txt loads as a TextAsset, so asking for a Sprite throws before anything is served.
        Assert.Throws<InvalidCastException>(() => AssetBundleExt.LoadAsset<Sprite>("data.txt", served.Add));
        Assert.Empty(served);
    }

    [Fact]
    public void SetImageShowsTheNamedSprite()
    {
        Load();
        var root = new GameObject("root");
        var icon = new GameObject("icon");
        icon.transform.parent = root.transform;
        Image image = icon.AddComponent<Image>();
        UnityProxy.SetImage(root, "icon", "images/icon.png");
        // The check runs without any frames, so the sprite must have come from the cached bundle
        // at once.
        Assert.Equal("icon", image.sprite?.name);
    }
}
