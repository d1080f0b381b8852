// Stand-in for Prime31's FlurryAnalytics plug-in, an analytics service.
using System.Collections.Generic;

namespace Prime31
{
    public enum FlurryGender { FlurryGender_Male, FlurryGender_Female, FlurryGender_NA }

    public static class FlurryAnalytics
    {
        public static void startSession(string apiKey, bool enableCrashReporting) { }
        public static void setUserID(string userId) { }
        public static void setAge(int age) { }
        public static void setGender(FlurryGender gender) { }
        public static void logEvent(string eventName) { }
        public static void logEvent(string eventName, bool isTimed) { }
        public static void logEvent(string eventName, Dictionary<string, string> parameters) { }
        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) { }
        public static void endTimedEvent(string eventName) { }
        public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) { }
    }
}
