// Stand-in for UnityEngine.UI.Dropdown (engine not available here): options and chosen index kept, change event raised; a click opens the list of option items.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        // The label that shows the chosen option's text.
        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        // As in Unity: ignored without options, else clamped to them; the event fires on a change.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // As Unity's Show: a child "Dropdown List" with one toggle per option, named "Item i: text"; picking one sets value and closes the list.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || transform.Find("Dropdown List") != null) return;
            var list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(list.transform, false);
                var toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == m_Value;
                toggle.onValueChanged.AddListener(on =>
                {
                    Destroy(list);
                    value = index;
                });
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null && m_Value >= 0 && m_Value < m_Options.Count) m_CaptionText.text = m_Options[m_Value].text;
        }
    }
}
