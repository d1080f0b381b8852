using System.Collections.Generic;

/// <summary>
/// The engine's analytics service as an AnalyticsPackage: each event goes to
/// UnityEngine.Analytics.Analytics.CustomEvent with its parameters.
/// </summary>
public class UnityAnalyticsManager : AnalyticsPackage
{
    /// <summary>
    /// The engine starts its analytics service itself; there is nothing to set up.
    /// </summary>
    public override void Initialize()
    {
    }

    public override void LogEvent(string aEventName, Dictionary<string, string> aParameters)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        foreach (KeyValuePair<string, string> parameter in aParameters)
        {
            eventData.Add(parameter.Key, parameter.Value);
        }
        UnityEngine.Analytics.Analytics.CustomEvent(aEventName, eventData);
    }
}
