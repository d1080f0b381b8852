// Stand-in for the Facebook plug-in (Facebook.Unity), a sign-in service: only what the scripts call.
using System;
using System.Collections.Generic;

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

    public static class FB
    {
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) { }
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback) { }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { }
        }
    }
}
