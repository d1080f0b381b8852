/*
 * Runs an in-game command console. Static methods whose names contain CONSOLE_ on a registered
 * type become commands, keyed by the rest of the name in upper case, and DoCommand splits the
 * Command text and invokes the first matching method by reflection. Log keeps the newest line in
 * Output and a newline-joined history in Logging, capped at s_MaxHistory lines, and forwards each
 * line to the telnet pipe unless a LogHandler is attached. Awake publishes the instance through
 * GetInstance, Start registers this class and becomes the pipe's command handler, and OnDestroy
 * undoes both.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class Console : MonoBehaviour
{
    public delegate void ConsoleFunc();

    private class ConsoleFuncContainer
    {
        /// <summary>
        /// Every static method whose stripped name maps to the same key is appended here, but
        /// DoCommand only calls the first one.
        /// </summary>
        public List<MethodInfo> MethodInfos = new List<MethodInfo>();
    }

    /// <summary>
    /// Shared with ConsoleGUI, which edits it as the text field's contents; DoCommand trims it and
    /// empties it after each run.
    /// </summary>
    public static string Command = "";
    public static string Output = "";
    /// <summary>
    /// Newline-terminated history drawn by ConsoleGUI; Log trims it from the front to the last
    /// s_MaxHistory lines.
    /// </summary>
    public static string Logging = "";

    private static int s_NumLines;
    /// <summary>
    /// Copied from MaxHistory at the top of Start, before its first line; until then Log keeps at
    /// most one line.
    /// </summary>
    private static int s_MaxHistory = 1;
    public int MaxHistory = 30;
    public bool bShowOutput; // If to use the in-game GUI console.

    public float ScreenPercentage = .25f; // how much of the Screen the console takes up. 0 to 1 scale
    public bool bCaptureLogs;

    private static Console s_Instance;

    /// <summary>
    /// Cache behind the Commands property; RegisterConsoleClass empties it so the next read
    /// rebuilds it from ConsoleFuncs.
    /// </summary>
    private static List<string> s_Cmds = new List<string>();

    public delegate void ConsoleLogHandler(string s);
    /// <summary>
    /// When any handler is attached, Log passes every line to it and returns early, so Output,
    /// Logging and the telnet pipe receive nothing.
    /// </summary>
    public event ConsoleLogHandler LogHandler;

    private Dictionary<string, ConsoleFuncContainer> ConsoleFuncs =
            new Dictionary<string, ConsoleFuncContainer>();

    private TelnetDebugPipe _telnetPipe;

    public static Console GetInstance()
    {
        return s_Instance;
    }

    public static List<string> Commands
    {
        get
        {
            // Rebuilds only when the cache is empty and an instance exists; with no instance the
            // empty cache is returned.
            if (s_Cmds.Count == 0)
            {
                if (s_Instance != null)
                {
                    s_Cmds = s_Instance.GetCommands();
                }
            }
            return s_Cmds;
        }
    }

    void Awake()
    {
        s_Instance = this;
    }

    protected virtual void Start()
    {
        // Zero or less is raised to 1, so the history always keeps at least the newest line.
        if (MaxHistory < 1)
        {
            MaxHistory = 1;
        }
        s_MaxHistory = MaxHistory;
        RegisterConsoleClass(typeof(Console));
        Log("Registered Console Commands");
        Log("Resolution set to: " + Screen.width + "x" + Screen.height);

        // Awake runs on scene objects before any Start, so a pipe in the scene has already set its
        // instance by now.
        _telnetPipe = TelnetDebugPipe.GetInstance();
        if (_telnetPipe != null)
        {
            _telnetPipe.CommandHandler = this;
            Log("Started Telnet Pipe");
        }
    }

    protected void SetCaptureLogs(bool bForce = false)
    {
        // Each call adds one more subscription, while OnDestroy removes one.
        Application.logMessageReceived += MyLogCallback;
        Log("Registered Log Callback");
    }

        protected void OnDestroy() {
            Application.logMessageReceived -= MyLogCallback;
            s_Instance = null;
        }

    private void MyLogCallback(string condition, string stacktrace, LogType type)
    {
        // Captured Unity messages go through DebugLog to Log, so they reach the history, the panel
        // and telnet.
        DebugLog(condition);
        // Only exceptions bring their stack trace into the console; other log types send just the
        // message.
        if (type == LogType.Exception)
        {
            DebugLog(stacktrace);
        }
    }

    public void SetCommand(string cmd)
    {
        Command = cmd;
    }

    public void RunCommand(string cmd)
    {
        SetCommand(cmd);
        DoCommand();
    }

    public string GetOutput()
    {
        return Output;
    }

    public List<string> GetCommands()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, ConsoleFuncContainer> entry in ConsoleFuncs)
        {
            list.Add(entry.Key);
        }
        return list;
    }

    public void RegisterConsoleClass(Type type)
    {
        if (type != null)
        {
            // Only static methods are scanned, public or not; instance methods are skipped, and
            // CONSOLE_Help reaches the instance Help through GetInstance.
            MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (MethodInfo method in methods)
            {
                // The marker may sit anywhere in the name and Replace removes every copy, so
                // CONSOLE_DebugPrint becomes the key DEBUGPRINT.
                if (method.Name.Contains("CONSOLE_"))
                {
                    string strippedMethodName = method.Name.Replace("CONSOLE_", string.Empty);

                    if (ConsoleFuncs.ContainsKey(strippedMethodName.ToUpper()) == false)
                    {
                        ConsoleFuncs.Add(strippedMethodName.ToUpper(), new ConsoleFuncContainer());
                    }

                            ConsoleFuncs[strippedMethodName.ToUpper()].MethodInfos.Add(method);
                        }
                    }
        }
        // Emptying the cache makes Commands pick up the new keys on its next read.
        s_Cmds.Clear();
    }

    public void DoCommand(string cmd)
    {
        Command = cmd;
        DoCommand();
    }

    public void DoCommand()
    {
        bool bFound = false;
                Command = Command.Trim();
        // Splitting on single spaces means repeated spaces give empty arguments; an empty Command
        // still yields one empty token, matches no key and logs Bad Command.
        List<string> split = new List<string>(Command.Split(' '));
        if (split.Count > 0)
        {
            // Keys and the first token are both upper-cased, so the lookup ignores case: print hi
            // finds PRINT.
            if (ConsoleFuncs.ContainsKey(split[0].ToUpper()))
            {
                foreach (MethodInfo cf in ConsoleFuncs[split[0].ToUpper()].MethodInfos)
                {
                    // Drops the command name so only arguments remain; this runs once because the
                    // loop always breaks after the first method.
                    split.RemoveAt(0);
                    try
                    {
                        // Each token becomes its own string argument, or null for a method without
                        // parameters: timescale 0.5 calls CONSOLE_Timescale with "0.5".
                        cf.Invoke(null, split.Count > 0 ? split.ToArray() : null);
                    }
                    catch
                    {
                        // Reached when the arguments do not fit the parameters, or when the
                        // command itself throws. The method is then invoked again with all tokens
                        // joined into one string, so print hello world passes "hello world" and a
                        // bare print passes an empty string.
                        try
                        {
                            string s = string.Empty;
                            if (split.Count > 0)
                            {
                                s = String.Join(" ", split.ToArray());
                            }
                            cf.Invoke(null, new object[] { s });
                        }
                        catch
                        {
                            Log("Cannot invoke command: " + Command);
                        }
                    }
                    bFound = true;
                    break;
                }
            }
            if (!bFound)
            {
                Log("Bad Command: " + Command);
            }
            // The command is cleared whether or not it ran, which empties the GUI field after each
            // submission.
            if (Command != string.Empty)
            {
                Command = string.Empty;
            }
        }
    }

    public void Help()
    {
        List<string> cmds = GetCommands();
        foreach (string s in cmds)
        {
            Log(s);
        }
    }

    public static void DebugLog(string s)
    {
        Log(s);
    }

    public static void Log(string s)
    {
        if (Console.GetInstance() != null && Console.GetInstance().LogHandler != null)
        {
            Console.GetInstance().LogHandler(s);
            return;
        }
        // Empty strings are dropped before touching Output, Logging or telnet.
        if (s != string.Empty)
        {
            Output = s;
            Logging = Logging + s + "\n";
            string[] log = Logging.Split('\n');
            s_NumLines = log.Length - 1;

            // With s_MaxHistory 3 and lines a, b, c stored, adding d splits into five parts with
            // an empty last one. s_NumLines is then 4, and the loop copies indices 1 to 3, leaving
            // b, c, d.
            if (s_NumLines > s_MaxHistory)
            {
                Logging = string.Empty;
                for (int i = s_NumLines - s_MaxHistory; i < s_NumLines; ++i)
                {
                    Logging = Logging + log[i] + "\n";
                }
            }

            // The pipe drops the line unless a client is connected with logging on.
            if (TelnetDebugPipe.GetInstance() != null)
            {
                TelnetDebugPipe.GetInstance().WriteLine<string>(s);
            }
        }
    }

    public static void CONSOLE_Help()
    {
        Console.GetInstance().Help();
    }

    public static void CONSOLE_Print(string s)
    {
        Log(s);
        // With capture on, this Unity log entry comes back through MyLogCallback into Log, so the
        // text is logged a second time.
        UnityEngine.Debug.Log(s);
    }

    public static void CONSOLE_DebugPrint(string s)
    {
        Log(s);
        UnityEngine.Debug.Log(Time.time.ToString("F4") + ": " + s);
    }

    public static void CONSOLE_P()
    {
        // Any nonzero scale counts as running, so 0.5 pauses, and unpausing always sets 1 rather
        // than the earlier scale.
        if (Time.timeScale != 0f)
        {
            Log("Pause");
            Time.timeScale = 0f;
        }
        else
        {
            Log("Unpause");
            Time.timeScale = 1f;
        }
    }

    public static void CONSOLE_SetCaptureLogs()
    {
        Console.GetInstance().SetCaptureLogs(false);
    }

    public static void CONSOLE_Timescale(string scale)
    {

        // float.Parse throws on non-numeric text; both invoke attempts in DoCommand then fail and
        // it logs Cannot invoke command.
        float s = float.Parse(scale);

        Log("TimeScale=" + s.ToString());
        Time.timeScale = s;
    }

}
