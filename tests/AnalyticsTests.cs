/*
 * Checks, through the lines the services print to the Unity log, that AnalyticsManager sends an
 * event to both services and to the local log, and that only the Flurry call carries the user's
 * ABTestingID. FlurryManager's gender mapping is checked the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnalyticsTests : TestWorld
{
    private readonly List<string> myLog = new List<string>();

    public AnalyticsTests()
    {
        // Every log message's text is kept, so the asserts can match the exact lines each service
        // prints.
        Application.logMessageReceived += (text, stack, type) => myLog.Add(text);
    }

    [Fact]
    public void AnEventAfterLoginReachesBothServicesWithTheTestGroupForFlurry()
    {
        new GameObject("SlamGame").AddComponent<SlamGame>();
        new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
        // Two frames let both components start and give the user a test group.
        Frames(2);
        string group = SlamGame.Instance.Data.User.ABTestingID;
        Assert.NotEmpty(group);

        AnalyticsManager.Instance.LogEvent("Win", new Dictionary<string, string> { { "level", "3" } });

        Assert.Contains("FlurryAnalytics.logEvent(Win, {level: 3, ABTestingID: " + group + "})", myLog);
        Assert.Contains("Analytics.CustomEvent(Win, {level: 3})", myLog);
        Assert.Contains("Win - level:3,\n", myLog);
    }

    /// <summary>
    /// Nine parameters get the group added, and it is unknown here because no SlamGame exists; ten
    /// parameters get nothing added, so the line ends at p9.
    /// </summary>
    [Theory]
    [InlineData(9, ", ABTestingID: unknown})")]
    [InlineData(10, ", p9: 9})")]
    public void TheTestGroupIsAddedForFlurryOnlyUnderTenParametersAndTheCallersAreLeftAlone(int aCount, string anEnding)
    {
        new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
        Frames(1);
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        for (int i = 0; i < aCount; i++)
        {
            parameters.Add("p" + i, i.ToString());
        }

        AnalyticsManager.Instance.LogEvent("Win", parameters);

        Assert.EndsWith(anEnding, myLog.Find(l => l.StartsWith("FlurryAnalytics.logEvent(Win")));
        // The caller's dictionary still holds aCount entries, so the group was never added to it.
        Assert.Equal(aCount, parameters.Count);
        Assert.DoesNotContain("ABTestingID", myLog.Find(l => l.StartsWith("Analytics.CustomEvent")));
    }

    [Theory]
    [InlineData("m", "FlurryGender_Male")]
    [InlineData("f", "FlurryGender_Female")]
    [InlineData("M", "FlurryGender_NA")]
    public void SetGenderMapsOnlyLowercaseMAndF(string aGender, string aFlurryGender)
    {
        new FlurryManager().SetGender(aGender);

        Assert.Contains("FlurryAnalytics.setGender(" + aFlurryGender + ")", myLog);
    }
}
