/*
 * Runs the internet and network connection testers against a local HttpListener, an unused port
 * and the network test. It reads their state from the static HasInternet flag, the change event
 * and the labels their GUIs show. The static flag is set at the start of each test and the handler
 * is removed in Dispose, so no test starts from another's state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using Xunit;

public class ConnectionTesterTests : TestWorld
{
    private readonly List<bool> changes = new List<bool>();

    public ConnectionTesterTests()
    {
        InternetConnectionTester.HasInternet = false;
        InternetConnectionTester.OnConnectionChangedEvent += changes.Add;
    }

    public override void Dispose()
    {
        InternetConnectionTester.OnConnectionChangedEvent -= changes.Add;
        base.Dispose();
    }

    /// <summary>Runs frames until the tester's check has come back.</summary>
    private static void FramesUntilChecked()
    {
        Frames(1);
        // One frame runs first, so the wait covers a check that has already begun.
        RunUntil(() => GUI.Shown.Contains("Label:Is Testing: False"));
    }

    [Fact]
    public void ALocalServerThatAnswersGivesInternetAndIsCheckedEveryTenSecondsTillItIsLost()
    {
        string url = "http://127.0.0.1:" + FreePort() + "/";
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(url);
            server.Start();
            AsyncCallback answer = null;
            // The callback answers each request with an empty response and re-arms itself. Once
            // the listener is disposed, EndGetContext throws and the catch ends the loop.
            answer = r =>
            {
                try { server.EndGetContext(r).Response.Close(); server.BeginGetContext(answer, null); }
                catch (Exception) { }
            };
            server.BeginGetContext(answer, null);
            new GameObject("Tester").AddComponent<InternetConnectionTesterGUI>().TestURL = url;

            FramesUntilChecked();
            Assert.True(InternetConnectionTester.HasInternet);
            Assert.Equal(new[] { true }, changes);
            Assert.Contains("Label:Has Internet : True", GUI.Shown);
            // 605 frames pass the ten seconds (600 frames) before the next check.
            Frames(605);
            FramesUntilChecked();
            Assert.Contains("Label:# Tests: 2", GUI.Shown);
        }

        // The second answer schedules a third check too, which finds the server gone.
        Frames(605);
        FramesUntilChecked();
        Assert.Contains("Label:# Tests: 3", GUI.Shown);
        Assert.Equal(new[] { true, false }, changes);
    }

    [Fact]
    public void AFailedRequestLosesInternetAndRetriesFiveSecondsLater()
    {
        InternetConnectionTester.HasInternet = true;
        new GameObject("Tester").AddComponent<InternetConnectionTesterGUI>().TestURL = "http://127.0.0.1:" + FreePort() + "/";

        FramesUntilChecked();
        Assert.False(InternetConnectionTester.HasInternet);
        Assert.Equal(new[] { false }, changes);
        // 295 frames stay short of the five-second retry (300 frames); the 10 that follow pass it.
        Frames(295);
        Assert.Contains("Label:# Tests: 1", GUI.Shown);
        Frames(10);

        Assert.Contains("Label:# Tests: 2", GUI.Shown);
    }

    [Fact]
    public void TheNetworkTestReachesAResultAndShowsIt()
    {
        NetworkConnectionTesterGUI tester = new GameObject("Tester").AddComponent<NetworkConnectionTesterGUI>();

        Frames(70);

        // Seventy frames are enough for the test to leave Undetermined, and the GUI shows the same
        // message and status as the component.
        Assert.NotEqual(ConnectionTesterStatus.Undetermined, tester.Result);
        Assert.Contains("Label:Test result : " + tester.Message, GUI.Shown);
        Assert.Contains("Label:Current Status: " + tester.Status, GUI.Shown);
    }
}
