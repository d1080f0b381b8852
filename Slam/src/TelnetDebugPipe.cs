/*
 * Serves the console over a plain TCP text connection. A background thread listens for one client
 * at a time; for each client a reader thread queues incoming lines and a writer thread drains
 * queued output, turning bare LF into CRLF. Update runs on the main thread, takes one queued line
 * per frame, and handles exit and quiet itself or passes the line to CommandHandler.RunCommand.
 * The threads coordinate only through the two synchronized queues, the shared _client and the
 * _isRunning, _loggingEnabled and _disconnecting flags, and Kill stops them on application quit.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.IO;
using System.Collections;

using UnityEngine;

public class TelnetDebugPipe : MonoBehaviour
{
    private static TelnetDebugPipe _instance = null;

    /// <summary>
    /// TCP port the listener binds on the address chosen by GetLocalIp.
    /// </summary>
    public int debugPort = 13323;
    
    Thread _listenerThread;

    TcpClient _client;
    
    /// <summary>
    /// Synchronized because the reader thread enqueues while Update dequeues, and main-thread
    /// writes feed _outputQueue while the writer thread drains it.
    /// </summary>
    Queue _inputQueue = Queue.Synchronized(new Queue());
    Queue _outputQueue = Queue.Synchronized(new Queue());
    
    private static byte[] CRLF_BYTES = Encoding.ASCII.GetBytes("\r\n");
    
    /// <summary>
    /// Cleared only by Kill; every network loop checks it so the threads wind down.
    /// </summary>
    private bool _isRunning;
    /// <summary>
    /// True while a client is connected unless toggled off by quiet; every Write is dropped while
    /// it is false.
    /// </summary>
    private bool _loggingEnabled;
    /// <summary>
    /// Set by the exit command and consumed by the writer thread once the output queue is empty.
    /// </summary>
    private bool _disconnecting;

    private const int CHECK_FOR_CONNECTION_SLEEP_TIME_MS = 100;
    private const int WAIT_FOR_OUTPUT_BUFFER_SLEEP_TIME_MS = 100;
    private const int NETWORK_THREAD_JOIN_TIME_MS = 500;

    public static TelnetDebugPipe GetInstance()
    {
        return _instance;
    }

    public Console CommandHandler { get; set; }

    public void Write<T>(T value)
    {
        if (_loggingEnabled)
        {
            // Only the writer thread touches the socket; callers just queue strings.
            _outputQueue.Enqueue(value.ToString());
        }
    }

    public void Write(string format, params object[] args)
    {
        if (_loggingEnabled)
        {
            _outputQueue.Enqueue(string.Format(format, args));
        }
    }

    public void WriteLine<T>(T value)
    {
        if (_loggingEnabled)
        {
            Write(value);
            // The line ending is queued as its own entry and passes the writer's CRLF check
            // unchanged.
            Write<string>("\r\n");
        }
    }

    public void WriteLine(string format, params object[] args)
    {
        if (_loggingEnabled)
        {
            Write(format, args);
            Write<string>("\r\n");
        }
    }

    /// <summary>
    /// Registers the instance on Awake, so Console finds the pipe and Start opens the listener.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        _isRunning = true;
        _listenerThread = new Thread(TCPListenerThread);
        _listenerThread.Name = "NetworkDebugListener";
        _listenerThread.Start();
    }

    void OnApplicationQuit()
    {
        Kill();
    }

    // Update is called once per frame
    void Update()
    {
        // One command is handled per frame, on the main thread, so commands can call Unity APIs.
        if (_inputQueue.Count > 0)
        {
            string command = (string)_inputQueue.Dequeue();
            if (command.Equals("exit"))
            {
                WriteLine<string>("Goodbye.");
                _disconnecting = true;
            }
            else if (command.Equals("quiet"))
            {
                // The echo is queued before the toggle, so turning quiet on still sends it, while
                // turning it off sends nothing because writes were disabled at that moment.
                WriteLine<string>("quiet");
                _loggingEnabled = !_loggingEnabled;
            }
            else
            {
                // CommandHandler is set by Console.Start; the prompt is queued after whatever the
                // command logged.
                CommandHandler.RunCommand(command);
                Write<string>(">");
            }
        }
    }
    
    public IPAddress GetLocalIp()
    {
        // Returns the first non-loopback IPv4 address on an interface whose name contains en0,
        // otherwise loopback, so the listener accepts connections only on that one address.
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return IPAddress.Loopback;
        }
        NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface i in interfaces)
        {
            if (i.Name.Contains("en0"))
            {
                IPInterfaceProperties properties = i.GetIPProperties();

                foreach (IPAddressInformation ip in properties.UnicastAddresses)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (IPAddress.IsLoopback(ip.Address))
                        {
                            continue;
                        }

                        return ip.Address;
                    }
                }
            }
        }

        return IPAddress.Loopback;
    }

    private void TCPListenerThread()
    {
        IPAddress localAddress = GetLocalIp();

        Debug.Log("Started thread:" + localAddress + ":" + debugPort);
        TcpListener listener = new TcpListener(localAddress, debugPort);
        try
        {
            listener.Start();
            Debug.Log("Started listener");
            while (_isRunning)
            {
                // Polling Pending keeps AcceptTcpClient from blocking, so this loop notices
                // _isRunning dropping within about one sleep interval.
                if (!listener.Pending())
                {
                    Thread.Sleep(CHECK_FOR_CONNECTION_SLEEP_TIME_MS);
                    continue;
                }
                // Stored in _client before the reader and writer start, because each copies
                // _client when it begins.
                using (TcpClient client = _client = listener.AcceptTcpClient())
                {
                    _loggingEnabled = true;
                    Debug.Log("client connected");
                    WriteLine<string>("Hello, and welcome. Type 'help' for a list of options.");
                    Write<string>(">");

                    Thread readThread = new Thread(TCPReaderThread);
                    readThread.Name = "NetworkDebugInput";
                    readThread.Start();

                    Thread writeThread = new Thread(TCPWriterThread);
                    writeThread.Name = "NetworkDebugOutput";
                    writeThread.Start();

                    // Connected turns false once the reader closes the client at end of stream,
                    // the writer closes it for exit, or a socket operation fails.
                    while (_isRunning && _client.Connected)
                    {
                        Thread.Sleep(CHECK_FOR_CONNECTION_SLEEP_TIME_MS);
                    }

                    _client.Close();
                    _loggingEnabled = false;
                    // the threads should close when the client connection is closed
                    if (readThread.Join(NETWORK_THREAD_JOIN_TIME_MS))
                    {
                        Debug.Log("successfully closed reader thread");
                    }
                    else
                    {
                        Debug.LogWarning("reader thread did not close properly");
                    }
                    if (writeThread.Join(NETWORK_THREAD_JOIN_TIME_MS))
                    {
                        Debug.Log("successfully closed writer thread");
                    }
                    else
                    {
                        Debug.LogWarning("writer thread did not close properly");
                    }
                }
            }
            listener.Stop();
            Debug.Log("listener has been successfully stopped");
        }
        catch (Exception e)
        {
            // Also reached when Kill interrupts a sleeping thread, since
            // ThreadInterruptedException is an Exception.
            Debug.LogError("Listener thread failed:" + e);
            listener.Stop();
        }
    }

    private void TCPReaderThread()
    {
        TcpClient client = _client;

        try
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream);
            while(_isRunning && client.Connected)
            {
                Debug.Log("waiting for input");
                // ReadLine returns null at end of stream; closing the client then ends this loop
                // and the listener's wait.
                string command = reader.ReadLine();
                if (command == null)
                {
                    client.Close();
                    continue;
                }
                // Empty lines are not queued.
                if (command.Length > 0)
                {
                    _inputQueue.Enqueue(command);
                }
            }
            Debug.Log("reader thread exiting");
        }
        catch (ObjectDisposedException)
        {
            // this happens when the connection is closed by the user on the client (and is normal)
        }
        catch (IOException)
        {
            // this happens when the connection is closed due to network connection issues (and is normal)
        }
        catch (Exception e)
        {
            Debug.LogError("Reader thread failed:" + e);
        }
    }

    private void TCPWriterThread()
    {
        TcpClient client = _client;

        try
        {
            NetworkStream stream = client.GetStream();
            while (_isRunning && client.Connected)
            {
                while (_outputQueue.Count > 0)
                {
                    string line = (string)_outputQueue.Dequeue();
                    // ASCII gives one byte per character, so character indices found in line also
                    // index data.
                    byte[] data = Encoding.ASCII.GetBytes(line);
                    int index = 0;
                    int lastIndex = 0;
                    while (index != -1)
                    {
                        // For a, LF, b: the LF at index 1 has no CR before it, so a and then CRLF
                        // are sent and lastIndex becomes 2; the next search finds nothing and the
                        // tail b is sent below. A CRLF already present is left whole.
                        index = line.IndexOf('\n', index);
                        if (index == 0 || (index > 0 && line[index - 1] != '\r'))
                        {
                            // we found an endline without a carraige return
                            stream.Write(data, lastIndex, (index - lastIndex));
                            stream.Write(CRLF_BYTES, 0, CRLF_BYTES.Length);
                            lastIndex = index + 1;
                        }
                        if (index > -1)
                        {
                            index++;
                        }
                    }

                    if (data.Length > lastIndex)
                    {
                        stream.Write(data, lastIndex, data.Length - lastIndex);
                    }
                }

                // Closing only after the queue empties lets Goodbye reach the client first.
                if (_disconnecting && _outputQueue.Count == 0)
                {
                    _client.Close();
                    _disconnecting = false;
                    break;
                }
                Thread.Sleep(WAIT_FOR_OUTPUT_BUFFER_SLEEP_TIME_MS);
            }
            Debug.Log("writer thread exiting");
        }
        catch (ObjectDisposedException)
        {
            // this happens when the connection is closed by the user on the client (and is normal)
        }
        catch (Exception e)
        {
            Debug.LogError("Writer thread failed:" + e);
        }
    }

    private void Kill()
    {
        if (_listenerThread != null && _listenerThread.IsAlive)
        {
            _isRunning = false;
            // Waits up to NETWORK_THREAD_JOIN_TIME_MS; on timeout the thread is interrupted out of
            // any Sleep and given one more wait.
            if (_listenerThread.Join(NETWORK_THREAD_JOIN_TIME_MS))
            {
                Debug.Log("telnet thread successfully terminated on application close");
            }
            else
            {
                Debug.LogWarning("network debugging thread did not exit successfully");
                _listenerThread.Interrupt();
                _listenerThread.Join(NETWORK_THREAD_JOIN_TIME_MS);
            }
        }
        else if (_listenerThread == null)
        {
            Debug.LogWarning("there was no associated thread found");
        }
        else
        {
                        Debug.LogWarning("there was a network thread found, but it reported as no longer active.");
        }
    }
}
