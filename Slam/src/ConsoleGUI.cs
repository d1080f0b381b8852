/*
 * Draws the console with Unity's immediate-mode GUI on every OnGUI call. When collapsed it shows
 * one small button; when open it shows a dark panel over the top ScreenPercentage of the screen
 * with Console.Logging, a command row bound directly to Console.Command and a row of completion
 * buttons. It reads and writes the console's static state and calls DoCommand on the instance, so
 * a Console instance must exist before the panel is opened.
 */
using UnityEngine;

public class ConsoleGUI : MonoBehaviour
{
    bool bCollapsed = true;
    int Scale = 1;

    void Start()
    {
        // Scale multiplies every size: heights up to 720 keep 1, 1080 gives 2, and above 1600 the
        // second check overrides to 4.
        if (Screen.height > 720)
        {
            Scale = 2;
        }

        if (Screen.height > 1600)
        {
            Scale = 4;
        }
    }

    void OnGUI()
    {
        if (bCollapsed)
        {
            OnGUI_Collapsed();
        }
        else
        {
            OnGUI_Open();
        }
    }

    void OnGUI_Collapsed()
    {
        GUI.backgroundColor = new Color(.2f, .2f, .2f, 1f);
        if (GUI.Button(new Rect(0f, 0f, 24 * Scale, 20 * Scale), "\\/"))
        {
            bCollapsed = false;
        }
    }

    void OnGUI_Open()
    {
        // A ScreenPercentage of zero or less draws nothing here, the collapse button included.
        if (Console.GetInstance().ScreenPercentage > 0f)
        {
                        GUIStyle rootStyle = new GUIStyle();
                GUI.backgroundColor = new Color(.2f, .2f, .2f, 1f);
            rootStyle.normal.textColor = new Color(1f, 1f, 1f, .75f);
            rootStyle.fontSize = 12 * Scale;
            rootStyle.alignment = TextAnchor.UpperLeft;
            Vector2 log_size = rootStyle.CalcSize(new GUIContent(Console.Logging));
            // Log area height in pixels: 1080 at 0.25 gives 270, and the command row starts right
            // below it.
            float screen_Height = Screen.height * Mathf.Clamp01(Console.GetInstance().ScreenPercentage);

            GUI.Box(new Rect(0, 0, Screen.width, screen_Height), "");
            // The returned scroll position is discarded; each frame passes the log's own size as
            // the position.
            GUI.BeginScrollView(new Rect(0, 0, Screen.width, Screen.height * Mathf.Clamp01(Console.GetInstance().ScreenPercentage)), log_size, new Rect(0, 0, Screen.width - 50, log_size.y), false, true);
            GUI.Label(new Rect(0, 0, Screen.width, log_size.y), Console.Logging, rootStyle);
            GUI.EndScrollView();

            int btnHeight = 20 * Scale;
            int collapsedWidth = 24 * Scale;
            int goButtonWidth = 100 * Scale;

            if (GUI.Button(new Rect(0f, screen_Height, collapsedWidth, btnHeight), "^"))
            {
                bCollapsed = true;
            }

            GUI.Box(new Rect(0, screen_Height, Screen.width, btnHeight), "");

                        // Focus is pushed back to the named command field on every call, so
                        // keystrokes keep going to it.
                        GUI.FocusControl("CurrentCommand");
            GUI.SetNextControlName("CurrentCommand");

            Console.Command = GUI.TextField(new Rect(collapsedWidth + 5, screen_Height + 2, Screen.width - (goButtonWidth + collapsedWidth), btnHeight), Console.Command, rootStyle);

            // Enter counts only while the named field has focus; DoCommand then runs and clears
            // Console.Command.
            if (GUI.Button(new Rect(Screen.width - goButtonWidth, screen_Height, goButtonWidth, btnHeight), "GO") ||
                (GUI.GetNameOfFocusedControl() == "CurrentCommand" && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return))
            {
                Console.GetInstance().DoCommand();
            }

            if (Console.Command != string.Empty)
            {
                int x = 0;
                // Suggestions show only while the text is one word; once a space follows the name
                // they disappear.
                if (Console.Command.Split(' ').Length == 1)
                {

                    foreach (string c in Console.Commands)
                    {
                        // A substring test against the upper-case keys, so typing pr offers both
                        // PRINT and DEBUGPRINT side by side.
                        if (c.Contains(Console.Command.ToUpper()))
                        {
                            int w = 100 * Scale;
                            if (GUI.Button(new Rect(x, screen_Height + btnHeight, w, btnHeight), c))
                            {
                                Console.Command = c + " ";
                                // The keyboard-focused TextEditor's text is replaced as well and
                                // its cursor moved past the trailing space, so typing continues
                                // with the arguments.
                                TextEditor te = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
                                if (te != null)
                                {
                                    te.SelectAll();
                                    te.ReplaceSelection(Console.Command);
                                    te.MoveLineEnd();
                                }

                            }
                            x += w;
                        }
                    }
                }
            }
        }
    }
}
