// Stand-in for the game's asset-bundle CDN (https://cdn.example/game/bundles/v{N}/{Platform}/...): over HTTP it answers
// "{Platform}AssetBundlesInfo.txt" (bundle name -> hash), "{Platform}AssetBundlesHierarchy.txt" (scene bundle -> its
// dependencies) and, for any other path, a bundle in the engine stand-in's form {"name": <file name>, "assets": [...]}: the prefabs
// the game's data ships for it (Resources/Bundles/<bundle name without extension>/*.prefab, named by their path in Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public sealed class BundleServer : LocalServer
{
    /// <summary>The bundles the client needs before the game starts (AssetBundleController.SetMandatoryBundles)</summary>
    public static readonly string[] MandatoryBundles = { "materials.unity3d", "environment.unity3d", "characters.unity3d", "items.unity3d" };

    readonly List<string> _sceneBundles;

    // Its Url is the base URL to give the client (its CYVONEX_BUNDLES_URL)
    BundleServer(int port, IEnumerable<string> sceneBundles) : base(port)
    {
        _sceneBundles = sceneBundles.Where(b => !string.IsNullOrEmpty(b) && !MandatoryBundles.Contains(b)).Distinct().ToList();
        Listener.Prefixes.Add(Url);
        Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>
    /// Starts serving on the port; the manifest lists the mandatory bundles and the scene bundles given or, when none are
    /// given, those named by the level configs next to the running program (Resources/Configs/Levels/*.json)
    /// </summary>
    public static BundleServer Start(int port, params string[] sceneBundles)
    {
        var server = new BundleServer(port, sceneBundles != null && sceneBundles.Length > 0 ? sceneBundles : SceneBundlesFromLevelConfigs());
        server.Listen();
        return server;
    }

    protected override void Answer(HttpListenerContext context)
    {
        string fileName = Path.GetFileName(Uri.UnescapeDataString(context.Request.Url.AbsolutePath));
        string body;
        if (fileName.EndsWith("AssetBundlesInfo.txt", StringComparison.OrdinalIgnoreCase))
            body = JsonSerializer.Serialize(AllBundles().ToDictionary(b => b, Hash));
        else if (fileName.EndsWith("AssetBundlesHierarchy.txt", StringComparison.OrdinalIgnoreCase))
            body = JsonSerializer.Serialize(_sceneBundles.ToDictionary(b => b, b => new string[0]));
        else
            body = JsonSerializer.Serialize(new Dictionary<string, object> { { "name", fileName }, { "assets", Assets(fileName) } });

        Write(context, 200, fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) ? "text/plain; charset=utf-8" : "application/octet-stream", body);
    }

    IEnumerable<string> AllBundles() { return MandatoryBundles.Concat(_sceneBundles); }

    static string Hash(string bundleName)
    {
        using (var md5 = MD5.Create())
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(bundleName)).Select(b => b.ToString("x2")));
    }

    static string[] Assets(string bundleName)
    {
        var resources = Path.Combine(AppContext.BaseDirectory, "Resources");
        var dir = Path.Combine(resources, "Bundles", Path.GetFileNameWithoutExtension(bundleName));
        if (!Directory.Exists(dir)) return new string[0];
        return Directory.GetFiles(dir, "*.prefab").Select(f => Path.GetRelativePath(resources, f).Replace('\\', '/')).ToArray();
    }

    static IEnumerable<string> SceneBundlesFromLevelConfigs()
    {
        var names = new List<string>();
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Configs", "Levels");
        if (!Directory.Exists(dir)) return names;
        foreach (var file in Directory.GetFiles(dir, "*.json"))
        {
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    JsonElement name;
                    if (doc.RootElement.TryGetProperty("SceneBundleName", out name) && name.ValueKind == JsonValueKind.String)
                        names.Add(name.GetString());
                }
            }
            catch (Exception) { }
        }
        return names;
    }

    /// <summary>BundleServer PORT [SCENE_BUNDLE ...] — serves until Ctrl+C</summary>
    public static int Main(string[] args)
    {
        return Run(args, "BundleServer PORT [SCENE_BUNDLE ...]", Start, url => "Serving blank bundles on " + url + " (set CYVONEX_BUNDLES_URL=" + url + ")");
    }
}
