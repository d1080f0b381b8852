// Stand-in for the Unity engine's immediate-mode GUI (IMGUI). It draws nothing: each frame it keeps
// the controls that OnGUI drew, with their text, so that the host's part can read the screen, and it
// feeds back the clicks, typing and keys that the host's part gave it (the members marked "host
// driver", which are no engine API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
    }

    public static class GUI
    {
        private static List<string> drawing = new List<string>();
        private static List<string> shown = new List<string>();
        private static readonly List<string> pendingClicks = new List<string>();
        private static readonly List<string> clicks = new List<string>();
        private static string pendingText;
        private static string typedText;
        private static KeyCode pendingKey = KeyCode.None;
        private static string focusedControl = string.Empty;

        public static Color backgroundColor;

        /// <summary>Host driver: the controls, "Kind:text", that the last frame drew.</summary>
        public static List<string> Shown { get { return shown; } }

        /// <summary>Host driver: the next frame's button with this text returns true.</summary>
        public static void Click(string text) { pendingClicks.Add(text); }

        /// <summary>Host driver: the next frame's text field gives back this text.</summary>
        public static void Type(string text) { pendingText = text; }

        /// <summary>Host driver: the next frame's Event.current tells of this key.</summary>
        public static void PressKey(KeyCode key) { pendingKey = key; }

        internal static void BeginFrame()
        {
            clicks.Clear();
            clicks.AddRange(pendingClicks);
            pendingClicks.Clear();
            typedText = pendingText;
            pendingText = null;
            Event.current = new Event(pendingKey);
            pendingKey = KeyCode.None;
            drawing = new List<string>();
        }

        internal static void EndFrame() { shown = drawing; }

        internal static void Reset()
        {
            drawing = new List<string>();
            shown = new List<string>();
            pendingClicks.Clear();
            clicks.Clear();
            pendingText = null;
            pendingKey = KeyCode.None;
            focusedControl = string.Empty;
            Event.current = new Event(KeyCode.None);
        }

        internal static bool Draw(string kind, string text)
        {
            drawing.Add(kind + ":" + text);
            return kind == "Button" && clicks.Remove(text);
        }

        public static void Label(Rect position, string text) { Draw("Label", text); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", text); }
        public static void Box(Rect position, string text) { Draw("Box", text); }
        public static bool Button(Rect position, string text) { return Draw("Button", text); }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            if (typedText != null)
            {
                text = typedText;
                typedText = null;
            }
            Draw("TextField", text);
            return text;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            return scrollPosition;
        }

        public static void EndScrollView() { }

        public static void SetNextControlName(string name) { }

        public static void FocusControl(string name) { focusedControl = name; }

        public static string GetNameOfFocusedControl() { return focusedControl; }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.Draw("Label", text); }
        public static bool Button(string text) { return GUI.Draw("Button", text); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize = 12;
        public TextAnchor alignment;

        /// <summary>A size for the text at this font size, as a monospaced font would give.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * fontSize * 0.6f, lines.Length * fontSize * 1.2f);
        }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<int, object> states = new Dictionary<int, object>();

        public static int keyboardControl;

        public static object GetStateObject(Type type, int controlID)
        {
            object state;
            if (!states.TryGetValue(controlID, out state) || state.GetType() != type)
            {
                state = Activator.CreateInstance(type);
                states[controlID] = state;
            }
            return state;
        }
    }

    public class TextEditor
    {
        public string text = string.Empty;
        private int selectStart;
        private int cursor;

        public void SelectAll()
        {
            selectStart = 0;
            cursor = text.Length;
        }

        public void ReplaceSelection(string replacement)
        {
            int from = Math.Min(selectStart, cursor);
            text = text.Substring(0, from) + replacement + text.Substring(Math.Max(selectStart, cursor));
            cursor = selectStart = from + replacement.Length;
        }

        public void MoveLineEnd() { cursor = selectStart = text.Length; }
    }

    /// <summary>A pressed key comes as one KeyDown event; every other frame is a Repaint.</summary>
    public enum EventType
    {
        KeyDown,
        Repaint,
    }

    public class Event
    {
        public static Event current = new Event(KeyCode.None);

        internal Event(KeyCode key) { keyCode = key; }

        public EventType type { get { return keyCode != KeyCode.None ? EventType.KeyDown : EventType.Repaint; } }
        public KeyCode keyCode { get; private set; }
    }
}
