using System.Collections.Generic;

public class UnityAnalyticsManager : AnalyticsPackage
{
    public override void Initialize()
    {
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
    }
}
