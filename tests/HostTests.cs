// The hosts the game talks to: the SDK's stand-in activity (ads, billing, membership) and the hot update server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

public class HostTests
{
    static string Level9(params string[] ships)
    {
        // A level-9 save with a maximum ship level of 10 and whatever ships are given.
        return Game.Save(level: 9, maxCarLevel: 10, ships: ships);
    }

    [Fact]
    public void RewardedAdsAreWatchedGiveTheirRewardAndCountForTheAdTask()
    {
        Game.Start(Level9("9:2"));
        // The free button watches a rewarded ad, which grants the wind speed-up.
        Game.Do("tap MainCanvas/GamingUI/SpeedUpBtn/SpeedUpBtn", "wait 1", "tap freeBtn", "wait 1");
        Assert.Contains("The wind is rising!", Game.Do("show TopCanvas"));
        Game.Do("wait 4");
        Assert.NotNull(Game.Player.CarMgr.GetGlobalBuff("GlobalRushBuff"));

        // The roulette's free open is the second rewarded ad in this test.
        Game.Do("tap RouletteBtn", "wait 1", "tap FreeOpenButton", "wait 8");
        Assert.Contains("ConfirmBtn", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 2");
        // The task view counts both ads watched so far.
        Assert.Contains("Label \"(2/3)\"", Game.Do("tap TaskButton", "wait 1", "show TaskView"));

        // Two requests in one frame are each answered.
        int first = 0, second = 0;
        // Both requests are made in the same frame, before the wait lets the host answer them.
        SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.OpenBox, () => first++);
        SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.OpenBox, () => second++);
        Game.Do("wait 0.5");
        Assert.Equal((1, 1), (first, second));
        Game.NoErrors();
    }

    // ---- hot update ----

    const string Version = "/MergeShip/Android/version.txt", Config = "/MergeShip/Android/config";

    static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port. The probe is stopped so that
        // HttpListener can then bind to that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // The shipped configs as one bundle, the Raft costing raftPrice.
    static byte[] Bundle(int raftPrice)
    {
        var bundle = new JsonObject();
        // Every JSON file in Data except DialogTypeInfo goes in under its file name without
        // extension. The first goods entry in ShopConfig is the Raft, whose shipped price shows as
        // 100.
        foreach (var file in Directory.GetFiles(Path.Combine(Host.ProjectRoot, "Data"), "*.json"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (name != "DialogTypeInfo") bundle[name] = JsonNode.Parse(File.ReadAllText(file));
        }
        bundle["ShopConfig"]["GoodsInfos"][0]["price"] = raftPrice;
        return Encoding.UTF8.GetBytes(bundle.ToJsonString());
    }

    // Starts a game whose GameInfo points the hot update at url (set once the configs are in, before its 0.2 s wait ends).
    static void StartWithServer(string url, string folder)
    {
        // point starts as null so the lambda can unsubscribe itself. It checks on each late tick
        // until the config manager exists, sets the URL once, and then stops.
        Action point = null;
        point = () =>
        {
            if (Main.Instance == null || Main.Instance.ConfigMgr == null) return;
            Main.Instance.ConfigMgr.GetConfig<GameInfo>().HotUpdateURL = url;
            Engine.LateTick -= point;
        };
        Engine.LateTick += point;
        Game.Start(Level9(), folder);
        Game.NoErrors();
    }

    static string RaftPrice()
    {
        string item = Game.Do("tap MainCanvas/GamingUI/ShopGroup/ShopMenuBtn", "wait 1", "show ShopWindowItem");
        Assert.Contains("NameLabel \"Raft\"", item);
        // This takes the first occurrence of Label " in the dump. NameLabel also contains that
        // text, so the price label has to print before the name. The 7 is the length of Label ".
        int at = item.IndexOf("Label \"") + 7;
        return item.Substring(at, item.IndexOf('"', at) - at);
    }

    // A server at url answering version "v2" and the bundle that bundle() gives (none: 404), noting each path asked.
    static HttpListener Serve(string url, List<string> requests, Func<byte[]> bundle)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        // The thread is a background thread so it cannot keep the process alive. Closing the
        // listener makes GetContext throw, which is caught to end the loop.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    lock (requests) requests.Add(path);
                    // bundle() is called on each config request, so a test can change what gets
                    // served between starts. Any other path gets a 404.
                    byte[] body = path == Version ? Encoding.UTF8.GetBytes("v2") : path == Config ? bundle() : null;
                    if (body == null) context.Response.StatusCode = 404;
                    else context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    [Fact]
    public void HotUpdateDownloadsTheBundleAndTheNextStartLoadsTheCache()
    {
        var requests = new List<string>();
        byte[] bundle = Bundle(55);
        string url = "http://127.0.0.1:" + FreePort();
        var listener = Serve(url, requests, () => bundle);
        try
        {
            string folder = Path.Combine(Path.GetTempPath(), "mergeship-test-" + Guid.NewGuid().ToString("N"));
            StartWithServer(url, folder);
            // A first start asks for the version and then the bundle, in that order.
            Assert.Equal(new[] { Version, Config }, requests);
            Assert.Equal("v2", File.ReadAllText(Path.Combine(folder, "hotUpdate", "version.txt")));
            // Both files are cached under hotUpdate in the save folder.
            Assert.Equal(bundle, File.ReadAllBytes(Path.Combine(folder, "hotUpdate", "config")));
            Assert.Equal(55, Main.Instance.ConfigMgr.GetConfig<ShopConfig>().GoodsInfos[0].price);
            Assert.Equal("55", RaftPrice());

            requests.Clear();
            StartWithServer(url, folder);
            // With v2 and its bundle already cached, the second start asks only for the version
            // and reads the bundle from the cache.
            Assert.Equal(new[] { Version }, requests);
            Assert.Equal("55", RaftPrice());
        }
        finally
        {
            listener.Close();
        }
    }

    [Fact]
    public void AVersionIsKeptOnlyWithItsBundle()
    {
        var requests = new List<string>();
        // A null bundle makes the config request return 404.
        byte[] bundle = null;
        string url = "http://127.0.0.1:" + FreePort();
        var listener = Serve(url, requests, () => bundle);
        try
        {
            string folder = Path.Combine(Path.GetTempPath(), "mergeship-test-" + Guid.NewGuid().ToString("N"));
            string version = Path.Combine(folder, "hotUpdate", "version.txt");
            StartWithServer(url, folder);
            // When the bundle fails, no version is written and the shipped price of 100 stays.
            Assert.False(File.Exists(version));
            Assert.Equal("100", RaftPrice());

            // A kept version whose bundle is gone downloads the bundle again.
            bundle = Bundle(55);
            // Writing the version without its bundle forces a fresh download of both files on the
            // next start.
            File.WriteAllText(version, "v2");
            requests.Clear();
            StartWithServer(url, folder);
            Assert.Equal(new[] { Version, Config }, requests);
            Assert.Equal("55", RaftPrice());
        }
        finally
        {
            listener.Close();
        }
    }

    [Fact]
    public void WithTheServerDownTheCacheLoadsElseTheShippedConfigs()
    {
        // Nothing is listening on this port, so every request fails.
        string url = "http://127.0.0.1:" + FreePort();
        string cached = Path.Combine(Path.GetTempPath(), "mergeship-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(cached, "hotUpdate"));
        File.WriteAllText(Path.Combine(cached, "hotUpdate", "version.txt"), "v2");
        File.WriteAllBytes(Path.Combine(cached, "hotUpdate", "config"), Bundle(55));
        StartWithServer(url, cached);
        Assert.Equal("55", RaftPrice());

        string fresh = Path.Combine(Path.GetTempPath(), "mergeship-test-" + Guid.NewGuid().ToString("N"));
        StartWithServer(url, fresh);
        Assert.Equal("100", RaftPrice());
        // A failed fetch leaves the fresh folder with no hotUpdate directory at all.
        Assert.False(Directory.Exists(Path.Combine(fresh, "hotUpdate")));
    }
}
