// Part of the engine stand-in: maps JSON onto serialized fields, shared by JsonUtility, configs, bundles and prefab files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        // Resolves path strings of a prefab file to objects of the tree being built; null in JsonUtility mode.
        internal interface IRefResolver
        {
            object Resolve(string path, Type type);
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // Skips every compiler-made backing field, including one marked [field:
                    // SerializeField], which Unity does serialize.
                    if (f.Name.Contains("<")) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
                }
            s_Fields[type] = list;
            return list;
        }

        // Unity builds a serialized class without its constructor when it has no parameterless one.
        internal static object New(Type type)
        {
            if (type.IsValueType || type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        internal static bool IsSupported(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            Type element = ElementType(type);
            if (element != null) return ElementType(element) == null && IsSupported(element);
            if (typeof(Object).IsAssignableFrom(type)) return true;
            // Rejects every generic type other than List, while Unity also serializes a field
            // whose type is a closed generic [Serializable] class.
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericType) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System.");
        }

        // Sets each JSON member on the field (or, for prefab files, the settable property) of that name.
        internal static void Fill(object target, JsonElement obj, IRefResolver refs)
        {
            if (obj.ValueKind != JsonValueKind.Object) return;
            Type type = target.GetType();
            foreach (var member in obj.EnumerateObject())
            {
                if (refs != null && (member.Name == "type" || member.Name == "states" || member.Name == "clips")) continue;
                FieldInfo f = FindField(type, member.Name, refs != null);
                if (f != null)
                {
                    if (!IsSupported(f.FieldType) && refs == null) continue;
                    object current = f.GetValue(target);
                    f.SetValue(target, Read(member.Value, f.FieldType, refs, current));
                    continue;
                }
                if (refs == null) continue;
                PropertyInfo p = type.GetProperty(member.Name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite) p.SetValue(target, Read(member.Value, p.PropertyType, refs, p.CanRead ? p.GetValue(target) : null));
            }
            if (refs == null) FillMissingClasses(target);
        }

        static FieldInfo FindField(Type type, string name, bool any)
        {
            foreach (var f in SerializedFields(type))
                if (f.Name == name) return f;
            if (!any) return null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsInitOnly) return f;
            }
            return null;
        }

        // Unity never leaves a serializable class field null: a missing one comes back as a default instance.
        static void FillMissingClasses(object target)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !IsSupported(t)) continue;
                if (f.GetValue(target) != null) continue;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else f.SetValue(target, New(t));
            }
        }

        internal static object Read(JsonElement e, Type type, IRefResolver refs, object current = null)
        {
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String) return Enum.Parse(type, e.GetString());
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(long)) return e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l) ? l : (long)d;
                return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray()) items.Add(Read(item, element, refs));
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (refs != null)
            {
                object special = ReadPrefabValue(e, type, refs, current);
                if (special != null) return special;
            }
            if (typeof(Object).IsAssignableFrom(type)) return null;
            if (type == typeof(Vector2) && e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Vector2(v[0], v[1]); }
            if (type == typeof(Vector3) && e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f); }
            object obj = current != null && !type.IsValueType ? current : New(type);
            Fill(obj, e, refs);
            return obj;
        }

        static float[] Floats(JsonElement e)
        {
            var list = new List<float>();
            foreach (var item in e.EnumerateArray()) list.Add((float)item.GetDouble());
            return list.ToArray();
        }

        static object ReadPrefabValue(JsonElement e, Type type, IRefResolver refs, object current)
        {
            if (type == typeof(Sprite) && e.ValueKind == JsonValueKind.String) return Sprite.Blank(e.GetString());
            if (typeof(Object).IsAssignableFrom(type) && e.ValueKind == JsonValueKind.String) return refs.Resolve(e.GetString(), type);
            if (type == typeof(Color) && e.ValueKind == JsonValueKind.String)
            {
                ColorUtility.TryParseHtmlString(e.GetString(), out Color c);
                return c;
            }
            if (type == typeof(AnimationCurve) && e.ValueKind == JsonValueKind.Array)
            {
                var keys = new List<Keyframe>();
                foreach (var k in e.EnumerateArray()) { var v = Floats(k); keys.Add(new Keyframe(v[0], v[1])); }
                return new AnimationCurve(keys.ToArray());
            }
            if (e.ValueKind == JsonValueKind.Array && current != null)
            {
                // A UnityEvent: persistent listeners [{"target": path, "type": name, "method": name, "arg": value}].
                MethodInfo add = type.GetMethod("AddPersistentListener");
                if (add == null) return null;
                foreach (var l in e.EnumerateArray())
                {
                    Type targetType = Resources.FindType(l.GetProperty("type").GetString());
                    object target = refs.Resolve(l.TryGetProperty("target", out var t) ? t.GetString() : "", targetType);
                    object arg = null;
                    if (l.TryGetProperty("arg", out var a))
                        arg = a.ValueKind == JsonValueKind.String ? a.GetString() : a.ValueKind == JsonValueKind.Number ? a.GetDouble() : (object)(a.ValueKind == JsonValueKind.True);
                    add.Invoke(current, new[] { target, l.GetProperty("method").GetString(), arg });
                }
                return current;
            }
            return null;
        }
    }
}
