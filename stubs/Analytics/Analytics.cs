// Stand-in for the engine's analytics service (UnityEngine.Analytics). It sends nothing: each event
// is written to the engine's log, as "Analytics.CustomEvent(Win, {level: 3})".
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics.CustomEvent(" + customEventName + ", {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "})");
            return AnalyticsResult.Ok;
        }
    }
}
