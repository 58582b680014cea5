// Stand-in for UnityEngine.EventSystems.EventSystem (engine not available here): input comes from PointerInput, not a module.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] int m_DragThreshold = 10;

        // The first enabled event system, as in Unity.
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        void OnEnable() { s_Systems.Add(this); }

        void OnDisable() { s_Systems.Remove(this); }
    }
}
