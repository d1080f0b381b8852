/*
 * Exercises the global Console: running commands by name, its bounded history in the static
 * Logging string, a log handler, the ConsoleGUI panel and the TelnetDebugPipe that serves it over
 * TCP. Output and Logging are static, so each test clears Logging before it starts a console. The
 * telnet test runs frames while a real socket client connects and reads.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class ConsoleTests : TestWorld
{
    private static global::Console StartConsole(int maxHistory = 30)
    {
        // Logging is cleared before the console starts, so the history holds only what this test
        // produces.
        global::Console.Logging = string.Empty;
        global::Console console = new GameObject("Console").AddComponent<global::Console>();
        console.MaxHistory = maxHistory;
        Frames(1);
        return console;
    }

    [Fact]
    public void ACommandRunsByNameWithItsArgument()
    {
        StartConsole().RunCommand("TimeScale 0.5");

        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal("TimeScale=0.5", global::Console.Output);
    }

    [Fact]
    public void TheHistoryKeepsTheNewestMaxHistoryLines()
    {
        global::Console console = StartConsole(2);

        console.RunCommand("print one");
        console.RunCommand("print two");
        console.RunCommand("print three");

        // A MaxHistory of 2 keeps only the newest two of the three lines.
        Assert.Equal("two\nthree\n", global::Console.Logging);
    }

    [Fact]
    public void ALineTypedOverTelnetComesBackWithItsOutput()
    {
        int port = FreePort();
        GameObject go = new GameObject("Console");
        TelnetDebugPipe pipe = go.AddComponent<TelnetDebugPipe>();
        pipe.debugPort = port;
        go.AddComponent<global::Console>();
        Frames(1);
        try
        {
            using (TcpClient client = Connect(pipe.GetLocalIp(), port))
            {
                NetworkStream stream = client.GetStream();
                StringBuilder read = new StringBuilder();
                Assert.True(ReadUntil(stream, read, "welcome"));
                stream.Write(Encoding.ASCII.GetBytes("print hello\r\nexit\r\n"));

                Assert.True(ReadUntil(stream, read, "Goodbye."), read.ToString());
                // The printed text is followed by the prompt the pipe sends for the next line.
                Assert.Contains("hello\r\n>", read.ToString());
            }
        }
        finally
        {
            EngineHost.Quit();
        }
    }

    private static TcpClient Connect(IPAddress address, int port)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            try
            {
                // The pipe may not be listening yet, so refused connections are retried every 50
                // ms for 5 s. After that the filter no longer matches and the exception reaches
                // the test.
                return new TcpClient(address.ToString(), port);
            }
            catch (SocketException) when (clock.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>Runs frames while reading the connection, until the text comes or 5 s pass.</summary>
    private static bool ReadUntil(NetworkStream stream, StringBuilder read, string text)
    {
        byte[] buffer = new byte[4096];
        Stopwatch clock = Stopwatch.StartNew();
        while (!read.ToString().Contains(text) && clock.ElapsedMilliseconds < 5000)
        {
            // Each pass runs a frame so the engine side gets a chance to answer, waits 20 ms, then
            // appends everything already received.
            Frames(1);
            Thread.Sleep(20);
            while (stream.DataAvailable) read.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
        }
        return read.ToString().Contains(text);
    }

    [Fact]
    public void AClickOpensThePanelAndGORunsTheTypedCommand()
    {
        new GameObject("Console", typeof(global::Console), typeof(ConsoleGUI));
        global::Console.Logging = string.Empty;
        Frames(1);
        // The toggle button's label is a backslash and a slash; the two frames that follow let the
        // open panel draw.
        GUI.Click("\\/");
        Frames(2);
        Assert.Contains("Label:" + global::Console.Logging, GUI.Shown);

        GUI.Type("print hi");
        GUI.Click("GO");
        Frames(2);

        Assert.Equal("hi", global::Console.Output);
        // After GO the text field is drawn empty again, and the log label ends with the new line.
        Assert.Contains("TextField:", GUI.Shown);
        Assert.Contains(GUI.Shown, s => s.StartsWith("Label:") && s.EndsWith("hi\n"));
    }

    [Fact]
    public void ThePanelShowsStartsLinesAndTheCapturedLog()
    {
        // A console with a one-line history leaves the static limit where a fresh start has it.
        StartConsole(1);
        EngineHost.Reset();
        new GameObject("Console", typeof(global::Console), typeof(ConsoleGUI));
        global::Console.Logging = string.Empty;
        Frames(1);
        global::Console.GetInstance().RunCommand("setcapturelogs");
        global::Console.GetInstance().RunCommand("debugprint captest");
        GUI.Click("\\/");
        Frames(2);

        Assert.Contains("Label:" + global::Console.Logging, GUI.Shown);
        // These are the first lines a started console logs. The captured log line ends in its
        // message, after a colon.
        Assert.StartsWith("Registered Console Commands\nResolution set to: 1280x720\n", global::Console.Logging);
        Assert.EndsWith(": captest\n", global::Console.Logging);
    }

    /// <summary>
    /// Print joins the arguments after the name with spaces, and an unknown name is a bad command.
    /// A known name, matched here in lower case, given an argument it cannot take cannot be
    /// invoked.
    /// </summary>
    [Theory]
    [InlineData("print a b", "a b")]
    [InlineData("bogus 1", "Bad Command: bogus 1")]
    [InlineData("timescale fast", "Cannot invoke command: timescale fast")]
    public void CommandsAnswerWhatTheirArgumentsAllow(string command, string output)
    {
        StartConsole().RunCommand(command);

        Assert.Equal(output, global::Console.Output);
    }

    [Fact]
    public void ALogHandlerTakesTheMessagesInsteadOfTheHistory()
    {
        global::Console console = StartConsole();
        string before = global::Console.Logging;
        string taken = null;
        console.LogHandler += s => taken = s;

        console.RunCommand("print hi");

        Assert.Equal("hi", taken);
        // With a handler attached, the line goes to the handler and Logging is left unchanged.
        Assert.Equal(before, global::Console.Logging);
    }
}
