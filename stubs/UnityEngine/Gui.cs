// Stand-in for the Unity engine's immediate-mode GUI: records what is drawn each frame (Engine.Drawn) so the game's scripts run outside Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIItem
    {
        public string kind;
        public string text;
        public Rect rect;
    }

    public static class GUI
    {
        internal static List<GUIItem> items = new List<GUIItem>();
        internal static float layoutY;

        // While false, buttons are drawn but do not react.
        public static bool enabled { get; set; } = true;

        internal static void BeginFrame()
        {
            items = new List<GUIItem>();
            layoutY = 0;
            enabled = true;
        }

        static void Add(string kind, Rect rect, string text) { items.Add(new GUIItem { kind = kind, text = text, rect = rect }); }

        public static void Box(Rect position, string text) { Add("box", position, text); }
        public static void Label(Rect position, string text) { Add("label", position, text); }

        // True when the left button went down this frame over the rect (GUI y grows downward).
        public static bool Button(Rect position, string text)
        {
            Add("button", position, text);
            if (!enabled || !Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    public static class GUILayout
    {
        // Top-down from (0,0), 200 x 20 each.
        public static void Label(string text)
        {
            GUI.Label(new Rect(0, GUI.layoutY, 200, 20), text);
            GUI.layoutY += 20;
        }
    }
}
