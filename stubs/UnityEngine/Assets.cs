// Stand-in for UnityEngine.ScriptableObject, Sprite, Texture and AnimationCurve (engine not available here); art is blank.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Here CreateInstance names the object after its type; in Unity a new instance's name is
    /// empty.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class Font : Object { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // A blank placeholder: only its name tells which picture it stands for.
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D(1, 1);
        public Rect rect { get { return new Rect(0f, 0f, 1f, 1f); } }

        internal static Sprite Blank(string path)
        {
            int at = Math.Max(path.LastIndexOf('@'), path.LastIndexOf('/'));
            return new Sprite { name = path.Substring(at + 1) };
        }

        /// <summary>
        /// The rect and pivot are ignored, and rect always reads 0,0,1,1.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public enum WrapModeCurve { Clamp }

    // Linear between keys, clamped outside them.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }

        /// <summary>
        /// Unity follows the keys' tangents between keys, so its values there can differ from these
        /// straight lines.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time > keys[i].time) continue;
                Keyframe a = keys[i - 1], b = keys[i];
                float span = b.time - a.time;
                return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
            }
            return keys[keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
    }
}
