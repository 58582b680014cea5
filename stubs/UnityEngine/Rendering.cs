// Stand-in for the engine's rendering components (engine not available here): nothing is drawn, values are kept.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.AllComponents())
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera") return cam;
                return null;
            }
        }

        public float orthographicSize = 6.4f;
        public bool orthographic = true;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor = Color.black;
        public float fieldOfView = 60f;

        // Orthographic: the screen's centre is the camera's position, orthographicSize is half the height.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Always maps orthographically from the camera's position, ignoring orthographic,
            // fieldOfView, rotation and rect, and returns p.z as the world z; Unity uses a
            // perspective projection when orthographic is false and reads p.z as a distance in
            // front of the camera.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            // The returned z is the world z unchanged, while Unity gives the distance in front of
            // the camera.
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class CanvasRenderer : Component { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material source) { if (source != null) color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        /// <summary>
        /// Replaces the array, so positionCount becomes positions.Length; Unity keeps positionCount
        /// and copies only that many points.
        /// </summary>
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        public void Clear() { }
    }

    // Particles are not simulated: only whether the system is playing.
    public class ParticleSystem : Component
    {
        // Emission settings share the system's state, as in Unity.
        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public bool enabled
            {
                get { return m_System.m_Emitting; }
                set { m_System.m_Emitting = value; }
            }
        }

        internal bool m_Emitting = true;
        public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
        public bool isPlaying { get; private set; } = true;
        public bool isPaused { get; private set; }
        public bool isStopped { get { return !isPlaying && !isPaused; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPlaying = false; isPaused = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; isPaused = false; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
    }
}
