// Stand-in for the game's server (not rebuilt): an HTTP server on 127.0.0.1 that logs each request
// it gets and answers {"Result":"OK"} where the request carries the form fields that its kind needs
// (a receipt must be JSON), and {"Result":"REFUSED","Error":...} otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Start opens the listener and serves on one background thread, one request at a time. Each body
/// is read as URL-encoded form fields, checked against its kind's required names, logged and
/// answered. Stop closes the listener, and the loop ends when GetContext throws. Log returns a copy
/// taken under its lock.
/// </summary>
public class GameServerStandIn
{
    private static readonly Dictionary<string, string[]> requiredFields = new Dictionary<string, string[]>
    {
        { "ReceiptValidation", new[] { "UserID", "VirtualItemId", "Receipt", "IsSandbox" } },
        { "AddNotification", new[] { "UserID", "AppId", "PlayerId", "TemplateId", "NotificationType" } },
        { "CancelNotification", new[] { "UserID", "AppId", "NotificationType" } },
    };

    private readonly HttpListener listener = new HttpListener();
    private readonly List<string> log = new List<string>();

    public GameServerStandIn(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>One line a request: its kind, its fields and the answer.</summary>
    public List<string> Log
    {
        get { lock (log) return new List<string>(log); }
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true, Name = "GameServerStandIn" }.Start();
    }

    public void Stop() { listener.Close(); }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string kind = context.Request.Url.AbsolutePath.Trim('/');
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                fields[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
            }
            string error = Check(kind, fields);
            string answer = error == null ? "{\"Result\":\"OK\"}" : JsonSerializer.Serialize(new Dictionary<string, string> { { "Result", "REFUSED" }, { "Error", error } });
            List<string> shown = new List<string>();
            foreach (KeyValuePair<string, string> field in fields) shown.Add(field.Key + "=" + field.Value);
            string line = "GameServer: " + kind + " " + string.Join(", ", shown) + " -> " + (error ?? "OK");
            lock (log) log.Add(line);
            System.Console.WriteLine(line);
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static string Check(string kind, Dictionary<string, string> fields)
    {
        string[] required;
        if (!requiredFields.TryGetValue(kind, out required)) return "Unknown request: " + kind;
        foreach (string name in required)
        {
            if (!fields.ContainsKey(name)) return "Missing field: " + name;
        }
        if (string.IsNullOrEmpty(fields["UserID"])) return "No user";
        if (kind == "ReceiptValidation")
        {
            try
            {
                JsonDocument.Parse(fields["Receipt"]).Dispose();
            }
            catch (JsonException)
            {
                return "Receipt is not valid";
            }
        }
        return null;
    }
}
