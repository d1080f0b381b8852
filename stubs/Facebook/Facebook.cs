// Stand-in for the Facebook plug-in (Facebook.Unity), a sign-in service: only what the scripts call.
// FB.API answers a Graph query from the JSON file that the setting SLAM_FACEBOOK_GRAPH_FILE names: its
// keys are Graph paths without the query string (for "/me/friends?fields=name,id" the key
// "/me/friends", for a picture "/<id>/picture"), each holding the result object, such as
// {"data": [{"id": "1", "name": "Ann"}]} or {"data": {"url": "file:///..."}}. A path that the file
// lacks, or no file, answers an error. ShareLink answers a new post ID; AppInvite answers done. Every
// call answers at once, inside the call.
using System;
using System.Collections.Generic;
using System.IO;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void FacebookDelegate<T>(T result);

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppInviteResult : IResult { }

    internal class Result : IGraphResult, IShareResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string PostId { get; set; }
    }

    public static class FB
    {
        private static int posts;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string path = query.Split('?')[0];
            string file = Environment.GetEnvironmentVariable("SLAM_FACEBOOK_GRAPH_FILE");
            IDictionary<string, object> graph = File.Exists(file) ? File.ReadAllText(file).dictionaryFromJson() as IDictionary<string, object> : null;
            object answer = null;
            if (graph != null) graph.TryGetValue(path, out answer);
            IDictionary<string, object> data = answer as IDictionary<string, object>;
            callback(new Result { ResultDictionary = data, Error = data == null ? "No Graph data for " + path : null });
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            string id = "post_" + ++posts;
            callback(new Result { PostId = id, ResultDictionary = new Dictionary<string, object> { { "postId", id } } });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                callback(new Result { ResultDictionary = new Dictionary<string, object> { { "didComplete", true } } });
            }
        }
    }
}
