// Test helper: starts the game the way the start program does, in a fresh save folder, and drives it with typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static Dictionary<FieldInfo, object> s_Statics;

    // A save past the guide: the given ships ("level:slot" or "level:slot:racing"), money, gems and DHB.
    public static string Save(double money = 50000, int gem = 100, double dhb = 5, int level = 1, int maxCarLevel = 3,
        long quitSecondsAgo = 0, string extra = "", params string[] ships)
    {
        var cars = new List<string>();
        foreach (var s in ships)
        {
            string[] p = s.Split(':');
            cars.Add("{\"level\":" + p[0] + ",\"slotIndex\":" + p[1] + ",\"carState\":" + (p.Length > 2 ? 1 : 0) + "}");
        }
        int exp = Main_ExpFor(level);
        long quit = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - quitSecondsAgo;
        return "{\"languageTag\":0,\"isMusicOn\":true,\"isSoundOn\":true,\"currentSceneId\":0,\"PlayerSaveDatas\":[{" +
            "\"newGuideStep\":-1,\"lastQuitTime\":" + quit + ",\"lastQuitDay\":" + DateTime.UtcNow.DayOfYear +
            ",\"money\":" + money + ",\"experience\":" + exp + ",\"gem\":" + gem + ",\"DHB\":" + dhb +
            ",\"maxCarLevel\":" + maxCarLevel + ",\"playerName\":\"Tester\",\"cars\":[" + string.Join(",", cars) + "]" + extra + "}]}";
    }

    static int Main_ExpFor(int level)
    {
        string json = File.ReadAllText(Path.Combine(Host.ProjectRoot, "Data", "PlayerLevelInfo.json"));
        var info = (PlayerLevelInfo)JsonUtility.FromJson(json, typeof(PlayerLevelInfo));
        return (int)info.playerLevelInfos[level - 1].expForLevel;
    }

    // Starts a game on a new save folder (holding saveJson when given) and runs past the loading screen (or for `seconds`).
    public static string Start(string saveJson = null, string folder = null, float seconds = 5.5f)
    {
        ResetStatics();
        Errors.Clear();
        folder = folder ?? Path.Combine(Path.GetTempPath(), "mergeship-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        if (saveJson != null) File.WriteAllText(Path.Combine(folder, "player.json"), saveJson);
        Host.Boot(folder);
        Engine.Run(seconds);
        return folder;
    }

    // Runs typed commands, one a line; returns what show printed.
    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var c in commands) Host.Command(c, output);
        return output.ToString();
    }

    // Exceptions the game logged (Unity logs them and goes on); tests expect none.
    public static readonly List<string> Errors = new List<string>();

    static Game()
    {
        Debug.LogMessage += (type, text) => { if (type == LogType.Exception) Errors.Add(text); };
    }

    public static void NoErrors()
    {
        Assert.True(Errors.Count == 0, string.Join("\n", Errors));
    }

    public static Player Player { get { return Main.Instance.GamePlayer; } }

    // Each game in this process starts with the game's statics as a new process would have them.
    static void ResetStatics()
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        Engine.Reset();
        typeof(Framework.ResourcesLoadBridge).GetField("LoadSpriteHook", flags)?.SetValue(null, null);
        bool first = s_Statics == null;
        if (first) s_Statics = new Dictionary<FieldInfo, object>();
        foreach (var type in typeof(Main).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (var f in type.GetFields(flags))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                object value = f.GetValue(null);
                if (first) s_Statics[f] = value;
                else if (value is IList list && !(list is Array)) list.Clear();
                else if (value is IDictionary dict) dict.Clear();
                else if (s_Statics.TryGetValue(f, out var pristine)) f.SetValue(null, pristine);
            }
        }
    }
}
