// Stand-in for Prime31's FlurryAnalytics plug-in, an analytics service. It sends nothing: each call
// writes what it got to the engine's log, as "FlurryAnalytics.logEvent(Win, {level: 3})".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Every method only hands its arguments to Write, which logs one Debug.Log line. A string
    /// dictionary shows as braces of key: value pairs, and any other value as its text.
    /// </summary>
    public enum FlurryGender { FlurryGender_Male, FlurryGender_Female, FlurryGender_NA }

    public static class FlurryAnalytics
    {
        /// <summary>The key is not written to the log.</summary>
        public static void startSession(string apiKey, bool enableCrashReporting) { Write("startSession", enableCrashReporting); }
        public static void setUserID(string userId) { Write("setUserID", userId); }
        public static void setAge(int age) { Write("setAge", age); }
        public static void setGender(FlurryGender gender) { Write("setGender", gender); }
        public static void logEvent(string eventName) { Write("logEvent", eventName); }
        public static void logEvent(string eventName, bool isTimed) { Write("logEvent", eventName, isTimed); }
        public static void logEvent(string eventName, Dictionary<string, string> parameters) { Write("logEvent", eventName, parameters); }
        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) { Write("logEvent", eventName, parameters, isTimed); }
        public static void endTimedEvent(string eventName) { Write("endTimedEvent", eventName); }
        public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) { Write("endTimedEvent", eventName, parameters); }

        private static void Write(string method, params object[] args)
        {
            Debug.Log("FlurryAnalytics." + method + "(" + string.Join(", ", args.Select(a => a is Dictionary<string, string> d
                ? "{" + string.Join(", ", d.Select(p => p.Key + ": " + p.Value)) + "}" : a)) + ")");
        }
    }
}
