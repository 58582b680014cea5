// Stand-in for UnityEngine.Resources (engine not available here): prefabs are JSON views in Resources/<path>.json,
// built fresh on each load; a sprite atlas is Resources/<path>.json listing its sprite names; art is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_Root;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        // The Resources folder; found above the program's folder unless set.
        public static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
                        return s_Root = Path.Combine(dir.FullName, "Resources");
                return s_Root = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
            }
            set { s_Root = value; }
        }

        static string FileOf(string path) { return Path.Combine(Root, path + ".json"); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(Sprite))
            {
                int at = path.IndexOf('@');
                if (at < 0) return File.Exists(FileOf(path)) ? Sprite.Blank(path) : null;
                foreach (var s in LoadAll<Sprite>(path.Substring(0, at)))
                    if (s.name == path.Substring(at + 1)) return s;
                return null;
            }
            if (!File.Exists(FileOf(path))) return null;
            // Builds a new GameObject on each call, while Unity returns the same loaded prefab
            // asset.
            GameObject go = PrefabLoader.Build(File.ReadAllText(FileOf(path)), Path.GetFileName(path));
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return go.GetComponent(type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            // Any type but Sprite gives an empty array, while Unity returns every asset of that
            // type at the path.
            if (typeof(T) != typeof(Sprite) || !File.Exists(FileOf(path))) return list.ToArray();
            using (var doc = JsonDocument.Parse(File.ReadAllText(FileOf(path))))
                if (doc.RootElement.TryGetProperty("sprites", out var names))
                    foreach (var n in names.EnumerateArray()) list.Add((T)(Object)Sprite.Blank(n.GetString()));
            return list.ToArray();
        }

        public static void UnloadAsset(Object asset) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        // A type named in a prefab or bundle: the game's own first, then the stand-ins.
        public static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var type)) return type;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || asm.FullName.StartsWith("System") || asm.FullName.StartsWith("Microsoft")) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || t.Name != name || t.IsNested || !typeof(Object).IsAssignableFrom(t)) continue;
                    if (type == null || t.Assembly != typeof(Object).Assembly) type = t;
                }
            }
            if (type == null) throw new InvalidOperationException("No type named " + name);
            return s_Types[name] = type;
        }
    }
}
