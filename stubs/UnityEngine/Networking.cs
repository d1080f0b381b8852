// Stand-in for the Unity engine's web requests: UnityWebRequest really sends the request over HTTP
// (and reads file:// URLs from disk); Send() gives an AsyncOperation that a coroutine can yield.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The engine's older request class; the scripts only name the type.</summary>
    public class WWW { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here times out after 30 seconds; a Unity request has no timeout unless one
        /// is set on it.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly HttpContent content;
        private volatile bool done;

        public string url { get; private set; }
        public string method { get; private set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return done; } }
        public bool isError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, HttpContent content)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.content = content;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandler(), null); }

        /// <summary>Posts the fields as a form (application/x-www-form-urlencoded).</summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(uri, "POST", new DownloadHandler(), new FormUrlEncodedContent(formFields));
        }

        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null); }

        public AsyncOperation Send()
        {
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Run()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.Receive(File.ReadAllBytes(uri.LocalPath));
                    responseCode = 200;
                }
                else
                {
                    HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri) { Content = content };
                    using (HttpResponseMessage response = await client.SendAsync(message))
                    {
                        responseCode = (long)response.StatusCode;
                        downloadHandler.Receive(await response.Content.ReadAsByteArrayAsync());
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                error = inner.Message;
                isError = true;
                downloadHandler.Receive(new byte[0]);
            }
            done = true;
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }
        public override bool isDone { get { return request.isDone; } }
    }

    public class DownloadHandler
    {
        private volatile bool done;
        public byte[] data { get; private set; }
        public bool isDone { get { return done; } }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }

        internal void Receive(byte[] bytes)
        {
            data = bytes;
            done = true;
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>A Texture2D of the downloaded image's real size, read from its PNG header.</summary>
        public static Texture2D GetContent(UnityWebRequest request)
        {
            // Only the size is read and no pixels are decoded; any data that is not PNG, such as a
            // JPEG that Unity would also load, throws here.
            byte[] png = request.downloadHandler.data;
            if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G')
            {
                throw new InvalidOperationException("The downloaded data is not a PNG image");
            }
            int width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            int height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
            return new Texture2D(width, height);
        }
    }
}
