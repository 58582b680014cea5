// Part of the engine stand-in: Instantiate as a deep copy of a tree, references inside the tree pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            Engine.BeginBuild();
            GameObject copy;
            try
            {
                copy = CopyObjects(original, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                copy.name = original.name + "(Clone)";
                Transform t = copy.transform;
                if (parent != null)
                {
                    Engine.RemoveRoot(copy);
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                    if (worldPositionStays)
                    {
                        t.position = original.transform.position;
                        t.rotation = original.transform.rotation;
                    }
                }
            }
            finally
            {
                Engine.EndBuild();
            }
            Engine.Activate(copy);
            return copy;
        }

        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.SetActiveSilently(src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.name = c.name;
                go.AttachComponent(copy);
                map[c] = copy;
                if (c is Transform st)
                {
                    var tt = (Transform)copy;
                    tt.localPosition = st.localPosition;
                    tt.localRotation = st.localRotation;
                    tt.localScale = st.localScale;
                    // Besides local position, rotation and scale, only a RectTransform's size,
                    // anchors and pivot are carried over here, while Unity's Instantiate copies
                    // all of a transform's serialized state.
                    if (st is RectTransform sr && tt is RectTransform tr)
                    {
                        tr.sizeDelta = sr.sizeDelta;
                        tr.anchorMin = sr.anchorMin;
                        tr.anchorMax = sr.anchorMax;
                        tr.pivot = sr.pivot;
                    }
                }
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
            }
            Engine.AddRoot(go);
            foreach (var child in src.transform.m_Children)
            {
                GameObject cc = CopyObjects(child.gameObject, map);
                Engine.RemoveRoot(cc);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        // Serialized state only, as Unity's Instantiate: game fields that Unity serializes, every stand-in field but [NonSerialized].
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool stub = src.GetType().Assembly == typeof(Object).Assembly;
            IEnumerable<FieldInfo> fields = Serialization.SerializedFields(src.GetType());
            if (stub) fields = AllFields(src.GetType());
            foreach (var f in fields)
            {
                if (!stub && !Serialization.IsSupported(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
            }
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && t != typeof(Behaviour) && t != typeof(MonoBehaviour))
                        yield return f;
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : value;
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is Delegate || depth > 8) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), vt.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && vt.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in list) copy.Add(CopyValue(item, null, map, depth + 1));
                return copy;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.FullName.StartsWith("System."))
            {
                object copy = vt.IsValueType ? value : Serialization.New(vt);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        internal static ScriptableObject CloneAsset(ScriptableObject so)
        {
            var copy = ScriptableObject.CreateInstance(so.GetType());
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(so), copy);
            copy.name = so.name + "(Clone)";
            return copy;
        }
    }
}
