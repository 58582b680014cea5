// Stand-in for UnityEngine.Object (engine not available here): names, ids, Destroy at frame end, Instantiate as a deep copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        int m_Id = s_NextId++;
        internal bool m_Destroyed;
        string m_Name = "";

        // A component's name is its GameObject's.
        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject != null) c.m_GameObject.name = value;
                else m_Name = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_Id; }

        public override int GetHashCode() { return m_Id; }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && m_Destroyed);
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        /// <summary>
        /// The body is empty, so the call has no effect here. Unity keeps the object alive when a
        /// new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var b in Engine.AllComponents())
                if (b is T t && b.gameObject.activeInHierarchy) return t;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Instantiate((Object)original, parent, false);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneTree(go, parent, worldPositionStays);
            if (original is Component c)
            {
                GameObject copy = Cloner.CloneTree(c.gameObject, parent, worldPositionStays);
                int index = c.gameObject.m_Components.IndexOf(c);
                return copy.m_Components[index];
            }
            if (original is ScriptableObject so) return Cloner.CloneAsset(so);
            // Any other kind of Object comes back as the original itself. Unity's Instantiate
            // returns a new copy of assets such as a Material.
            return original;
        }

        internal object ShallowCopy() { return MemberwiseClone(); }

        internal void ResetIdentity()
        {
            m_Id = s_NextId++;
            m_Destroyed = false;
        }
    }

    public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
