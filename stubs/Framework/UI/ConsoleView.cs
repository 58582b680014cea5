// Stand-in for the maker's Framework.UI.ConsoleView (framework not available here): an on-screen log of the last lines.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI
{
    public class ConsoleView : MonoBehaviour
    {
        static ConsoleView s_Instance;

        readonly Queue<string> m_Lines = new Queue<string>();
        int m_MaxLines;
        Text m_Text;

        public static ConsoleView Instance
        {
            get { return s_Instance; }
        }

        // Hidden keeps logging; it only takes the text off the screen.
        public bool Hidden
        {
            get { return !gameObject.activeSelf; }
            set { gameObject.SetActive(!value); }
        }

        public static ConsoleView CreateInstance(Transform parent, int maxLines)
        {
            RectTransform rt = UIRuntimeUtility.CreateUI_base("ConsoleView", parent, 0, 0, 0, 0, 0, 0, 1, 1);
            s_Instance = rt.gameObject.AddComponent<ConsoleView>();
            s_Instance.m_MaxLines = maxLines;
            s_Instance.m_Text = rt.gameObject.AddComponent<Text>();
            s_Instance.m_Text.raycastTarget = false;
            Debug.LogMessage += s_Instance.OnLog;
            return s_Instance;
        }

        void OnLog(LogType type, string message)
        {
            m_Lines.Enqueue(type == LogType.Log ? message : type + ": " + message);
            while (m_Lines.Count > m_MaxLines)
            {
                m_Lines.Dequeue();
            }
            m_Text.text = string.Join("\n", m_Lines);
        }

        void OnDestroy()
        {
            Debug.LogMessage -= OnLog;
        }
    }
}
