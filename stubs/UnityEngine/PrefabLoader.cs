// Part of the engine stand-in: builds a GameObject tree from a prefab's JSON view (format in README.md).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Build parses a prefab's JSON into a GameObject tree in one recursive pass, queuing each rect
    /// and component with its JSON. It fills them all only after the whole tree exists, so Resolve
    /// can find any object by path from the root. Activation runs after building ends.
    /// </summary>
    internal sealed class PrefabLoader : Serialization.IRefResolver
    {
        GameObject m_Root;

        // A fresh, active, unparented instance; Awake and OnEnable run once it is complete.
        internal static GameObject Build(string json, string name)
        {
            var loader = new PrefabLoader();
            Engine.BeginBuild();
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    var pending = new List<KeyValuePair<Component, JsonElement>>();
                    loader.m_Root = loader.Node(doc.RootElement, null, pending);
                    loader.m_Root.name = name;
                    foreach (var p in pending) Serialization.Fill(p.Key, p.Value, loader);
                }
            }
            finally
            {
                Engine.EndBuild();
            }
            Engine.Activate(loader.m_Root);
            return loader.m_Root;
        }

        GameObject Node(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true);
            go.AttachComponent(new RectTransform { name = go.name });
            if (e.TryGetProperty("active", out var a)) go.SetActiveSilently(a.GetBoolean());
            if (parent == null) Engine.AddRoot(go);
            else
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            if (e.TryGetProperty("rect", out var rect)) pending.Add(new KeyValuePair<Component, JsonElement>(go.transform, rect));
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    Type type = Resources.FindType(c.GetProperty("type").GetString());
                    Component comp = type == typeof(RectTransform) || type == typeof(Transform) ? go.transform : go.AddComponentInternal(type);
                    pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                    if (comp is AnimationEvents anim) anim.ReadClips(c);
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var c in children.EnumerateArray()) Node(c, go.transform, pending);
            return go;
        }

        public object Resolve(string path, Type type)
        {
            Transform t = string.IsNullOrEmpty(path) ? m_Root.transform : m_Root.transform.Find(path);
            if (t == null) throw new InvalidOperationException("Prefab " + m_Root.name + " has no object at " + path);
            if (type == typeof(GameObject)) return t.gameObject;
            Component c = t.gameObject.GetComponent(type);
            if (c == null && type != typeof(Object)) throw new InvalidOperationException("Prefab " + m_Root.name + ": no " + type.Name + " at " + path);
            return c ?? (object)t.gameObject;
        }
    }
}
