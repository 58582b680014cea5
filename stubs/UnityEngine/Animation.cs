// Stand-in for UnityEngine.Animator and Animation (engine not available here): nothing moves; playing a state or clip
// runs the timed animation events that the prefab file lists for it (SendMessage on the object).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity has no such class; here it stands in for playback, firing only the animation events
    /// that are listed for a state or clip.
    /// </summary>
    public abstract class AnimationEvents : Behaviour
    {
        internal sealed class AnimEvent
        {
            public float Time;
            public string Function;
            public object Arg;
        }

        internal Dictionary<string, List<AnimEvent>> m_Clips = new Dictionary<string, List<AnimEvent>>();
        string m_Playing;
        string m_AutoPlay;

        // Unity plays the default state (or clip) whenever the object is enabled.
        internal void OnEnabled()
        {
            if (m_AutoPlay != null) PlayClip(m_AutoPlay);
        }

        internal void ReadClips(JsonElement c)
        {
            if (c.TryGetProperty("play", out var auto)) m_AutoPlay = auto.GetString();
            if (!c.TryGetProperty("states", out var clips) && !c.TryGetProperty("clips", out clips)) return;
            foreach (var clip in clips.EnumerateObject())
            {
                var list = new List<AnimEvent>();
                foreach (var e in clip.Value.EnumerateArray())
                {
                    var ev = new AnimEvent { Time = e.TryGetProperty("time", out var t) ? (float)t.GetDouble() : 0f, Function = e.GetProperty("function").GetString() };
                    if (e.TryGetProperty("string", out var s)) ev.Arg = s.GetString();
                    else if (e.TryGetProperty("int", out var i)) ev.Arg = i.GetInt32();
                    else if (e.TryGetProperty("float", out var f)) ev.Arg = (float)f.GetDouble();
                    list.Add(ev);
                }
                m_Clips[clip.Name] = list;
            }
        }

        protected bool PlayClip(string name)
        {
            m_Playing = name;
            if (!m_Clips.TryGetValue(name, out var events)) return false;
            float start = UnityEngine.Time.time;
            // Event times are not scaled by speed here, while Unity's speed setting stretches
            // playback.
            foreach (var ev in events) Engine.Schedule(this, start + ev.Time, () =>
            {
                if (m_Playing == name && isActiveAndEnabled) gameObject.SendMessage(ev.Function, ev.Arg, SendMessageOptions.DontRequireReceiver);
            });
            return true;
        }

        protected void StopClip() { m_Playing = null; }

        public bool IsPlayingClip(string name) { return m_Playing == name; }
    }

    public class Animator : AnimationEvents
    {
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName) { PlayClip(stateName); }
        public void Play(string stateName, int layer) { PlayClip(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { PlayClip(stateName); }
        /// <summary>
        /// Unity's SetTrigger sets a trigger parameter for transitions; here it plays the state
        /// named like the trigger.
        /// </summary>
        public void SetTrigger(string name) { PlayClip(name); }
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetFloat(string name, float value) { }
        public void Rebind() { StopClip(); }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animation : AnimationEvents
    {
        public bool isPlaying { get; private set; }
        public WrapMode wrapMode { get; set; }

        public bool Play() { return Play(null); }

        public bool Play(string animation)
        {
            // isPlaying stays true until Stop, even after the events have run; in Unity it turns
            // false when the clip ends.
            isPlaying = true;
            return PlayClip(animation ?? "");
        }

        public void Stop()
        {
            isPlaying = false;
            StopClip();
        }

        public bool IsPlaying(string name) { return IsPlayingClip(name); }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
