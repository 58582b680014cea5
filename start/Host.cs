// The host's part: what Unity's player and the main scene do. Builds the main scene in code, runs frames,
// and stands in for the touch screen and the display.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Framework.Graphic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Boot builds the scene once, then Command drives it one typed line at a time. Find, FindNth and
/// SplitPaths turn paths into active objects, and Show prints the active hierarchy. Commands that
/// act on the screen post their action and step one frame, so the action runs inside a frame.
/// </summary>
public static class Host
{
    // The project folder (holds Data/ and Resources/).
    public static string ProjectRoot
    {
        get { return Path.GetDirectoryName(Resources.Root); }
    }

    // Builds the main scene as Unity would load it; the first frame turns Main on.
    public static void Boot(string saveFolder)
    {
        // Reset comes before any object is made; it starts the frame count again, and the tween
        // runner drops the tweens of a previous boot when it sees that.
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        // The folder is created first, and the full path is stored so that a relative --save
        // folder still resolves to one fixed place.
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        Application.platform = RuntimePlatform.Android;

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFitter>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        Transform mainCanvas = CanvasObject("MainCanvas");
        Transform topCanvas = CanvasObject("TopCanvas");
        Layer("EmptyArea", mainCanvas).gameObject.AddComponent<EmptyAreaView>();
        Layer("TopUIDownMovePoint", mainCanvas).localPosition = new Vector3(0f, -120f, 0f);
        GameObject carGroup = Layer("CarGroup", mainCanvas).gameObject;
        Transform dragLayer = Layer("DragingTackLayer", mainCanvas);
        Transform mainEffects = Layer("MainEffectLayer", mainCanvas);
        Transform topEffects = Layer("TopEffectLayer", mainCanvas);

        var path = new GameObject("CarLoopPath").AddComponent<GEVPathBase>();
        path.Points = new[] { new Vector3(-4f, -2f), new Vector3(4f, -2f), new Vector3(4f, 2f), new Vector3(-4f, 2f) };

        var configs = new List<ScriptableObject>();
        DialogTypeInfo dialogTypes = null;
        // Each JSON file in Data/ fills a new ScriptableObject of the type named by the file, e.g.
        // TaskConfig.json fills a TaskConfig. DialogTypeInfo goes to the dialog launcher; every
        // other config goes to Main's AllDatas.
        foreach (var file in Directory.GetFiles(Path.Combine(ProjectRoot, "Data"), "*.json"))
        {
            var config = ScriptableObject.CreateInstance(Resources.FindType(Path.GetFileNameWithoutExtension(file)));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), config);
            if (config is DialogTypeInfo info) dialogTypes = info;
            else configs.Add(config);
        }

        // The dialog root stays inactive until Root and Info are set, so the launcher has both
        // when its object turns on.
        var dialogs = Inactive("DialogView", topCanvas);
        var launcher = dialogs.AddComponent<DialogMangerLuncher>();
        launcher.Root = dialogs;
        launcher.Info = dialogTypes;
        dialogs.SetActive(true);

        // Main stays inactive while its fields are filled; the private ones are filled by
        // reflection through Set.
        GameObject mainObject = Inactive("Main", null);
        var main = mainObject.AddComponent<Main>();
        Set(main, "m_MainCanvas", mainCanvas.GetComponent<Canvas>());
        Set(main, "m_TopCanvas", topCanvas.GetComponent<Canvas>());
        Set(main, "AllDatas", configs.ToArray());
        Set(main, "m_CarLoopPath", path);
        main.UseSDK = true;
        main.CarGroup = carGroup.AddComponent<CarGroupView>();
        main.DragingTackLayer = dragLayer;
        main.TopEffectLayer = topEffects;
        main.MainEffectLayer = mainEffects;

        // The loading view is wired to main and activated last, after main is fully set up. Its
        // Image child is fully transparent.
        GameObject loading = Inactive("LoadingView", topCanvas);
        Layer("Image", loading.transform).gameObject.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        loading.AddComponent<LoadingView>().GameMain = main;
        loading.SetActive(true);
    }

    static Transform CanvasObject(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasFitter>();
        return go.transform;
    }

    static Transform Layer(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    static GameObject Inactive(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The field is looked up by name, public or not; if the name is wrong, GetField returns null
    /// and SetValue throws NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // Runs one typed command; false on quit. Output (for show) goes to the writer.
    public static bool Command(string line, TextWriter output)
    {
        // The line is split once into a command word and the rest, and the rest is trimmed again
        // as arg. Empty lines and lines starting with # do nothing and return true.
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            // tap, drag and type resolve their paths before posting, so a bad path throws before
            // anything runs; then one frame is stepped.
            case "tap":
                GameObject target = Find(arg);
                Engine.Post(() => PointerInput.Tap(target));
                Engine.Step();
                break;
            case "drag":
                int split = SplitPaths(arg);
                // SplitPaths picks the space that divides the two paths, since either path may
                // contain spaces.
                GameObject from = Find(arg.Substring(0, split)), to = Find(arg.Substring(split + 1));
                Engine.Post(() => PointerInput.Drag(from, to));
                Engine.Step();
                break;
            case "type":
                // The typed text is everything after the last space, so it can hold no space. With
                // no space at all, last is -1 and Substring throws ArgumentOutOfRangeException,
                // which Program catches as an ArgumentException.
                int last = arg.LastIndexOf(' ');
                InputField field = Find(arg.Substring(0, last)).GetComponent<InputField>();
                string typed = arg.Substring(last + 1);
                // The text is set before onEndEdit fires, so listeners that read field.text see
                // the typed value.
                Engine.Post(() => { field.text = typed; field.onEndEdit.Invoke(typed); });
                Engine.Step();
                break;
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" reads the same in any
                // locale.
                Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "pause":
                Engine.Pause(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                Engine.Step();
                break;
            case "show":
                output.Write(Show(arg));
                break;
            case "quit":
                Engine.Quit();
                // Returning false ends Program's read loop.
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return true;
    }

    // Paths may hold spaces ("Content/Scroll View/..."): the split is the space after which the rest is a live path.
    static int SplitPaths(string arg)
    {
        // Each space is tried from left to right, and the first one where both halves are found
        // wins. The halves are looked up with GameObject.Find only, so a "#" step is not resolved
        // here.
        for (int i = arg.IndexOf(' '); i >= 0; i = arg.IndexOf(' ', i + 1))
            if (GameObject.Find(arg.Substring(0, i)) != null && GameObject.Find(arg.Substring(i + 1)) != null) return i;
        throw new ArgumentException("drag needs two live paths: " + arg);
    }

    public static GameObject Find(string path)
    {
        // In both cases a miss throws ArgumentException, which Program prints before it reads the
        // next line.
        GameObject go = path.Contains("#") ? FindNth(path) : GameObject.Find(path);
        if (go == null) throw new ArgumentException("nothing active at " + path);
        return go;
    }

    // A path step "Name#n" is the n-th active child of that name (from 1), for lists of like items.
    static GameObject FindNth(string path)
    {
        // The first step comes from GameObject.Find. Each later step counts only active children
        // with that name, e.g. "List/Item#3" is the third active Item under List. A step without #
        // means the first one, and a missing step returns null.
        string[] steps = path.Split('/');
        GameObject go = GameObject.Find(steps[0]);
        for (int i = 1; i < steps.Length && go != null; i++)
        {
            string[] step = steps[i].Split('#');
            int n = step.Length > 1 ? int.Parse(step[1]) : 1;
            GameObject next = null;
            foreach (Transform child in go.transform)
                if (child.name == step[0] && child.gameObject.activeInHierarchy && --n == 0) { next = child.gameObject; break; }
            go = next;
        }
        return go;
    }

    // The screen: the active hierarchy with texts, sprites, slider values and disabled buttons.
    public static string Show(string path = "")
    {
        var sb = new StringBuilder();
        // An empty path prints every root from Engine.Roots; otherwise only the subtree at path is
        // printed.
        if (string.IsNullOrEmpty(path))
            foreach (var root in Engine.Roots()) Print(root.transform, 0, sb);
        else Print(Find(path).transform, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        // An inactive object and everything under it are left out; each level is indented two
        // spaces.
        if (!t.gameObject.activeInHierarchy) return;
        sb.Append(' ', depth * 2).Append(t.name);
        foreach (var c in t.GetComponents<Component>())
        {
            // Each component adds at most one tag: a quoted text with newlines shown as \n, a
            // sprite name in brackets, a slider value to two decimals, a toggle's state or an
            // input's text in braces.
            if (c is Text text && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            else if (c is Image image && image.enabled && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
            else if (c is Slider slider) sb.Append(" <").Append(slider.value.ToString("0.##")).Append('>');
            else if (c is Toggle toggle) sb.Append(toggle.isOn ? " (on)" : " (off)");
            else if (c is InputField input) sb.Append(" {").Append(input.text).Append('}');
            // This check stands on its own, so a slider at 0.5 that is not interactable prints "
            // <0.5> (disabled)".
            if (c is Selectable s && !s.interactable) sb.Append(" (disabled)");
        }
        sb.Append('\n');
        foreach (Transform child in t) Print(child, depth + 1, sb);
    }
}
