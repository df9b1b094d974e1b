// Stand-in for the Unity engine's UnityEngine.UI widgets (Text, Button, Toggle, Dropdown): each draws itself with GUI at its host-set rect so the game's scripts run outside Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Rect rect;

        // A button on the same object draws this text as its caption.
        void OnGUI() { if (GetComponent<Button>() == null) GUI.Label(rect, text); }
    }

    // A control ignores the press of the frame in which it was shown.
    public class Selectable : MonoBehaviour
    {
        int shownFrame = -1;

        void OnEnable() { shownFrame = Time.frameCount; }

        protected bool Pressed(Rect rect, string text) { return GUI.Button(rect, text) && Time.frameCount != shownFrame; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Rect rect;

        void OnGUI()
        {
            Text label = GetComponent<Text>();
            if (Pressed(rect, label != null ? label.text : gameObject.name)) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Rect rect;
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        void OnGUI()
        {
            if (Pressed(rect, (isOn ? "[x] " : "[ ] ") + gameObject.name)) isOn = !isOn;
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Rect rect;
        [SerializeField] int m_Value;

        // Clamped to the options; a change fires onValueChanged.
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions() { options.Clear(); }

        public void AddOptions(List<string> options)
        {
            foreach (string o in options) this.options.Add(new OptionData(o));
        }

        void OnGUI()
        {
            OptionData[] shown = options.ToArray();
            GUI.Box(rect, m_Value >= 0 && m_Value < shown.Length ? shown[m_Value].text : "");
            // Every option is always drawn as a button under the box, whereas Unity shows the list
            // only after the dropdown is clicked.
            for (int i = 0; i < shown.Length; i++)
            {
                var r = new Rect(rect.x, rect.y + rect.height * (i + 1), rect.width, rect.height);
                if (Pressed(r, shown[i].text)) value = i;
            }
        }
    }
}
