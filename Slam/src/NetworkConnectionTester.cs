/*
 * Runs the legacy Network.TestConnection check in a coroutine that polls once a second until the
 * answer settles. It keeps the status text, the result message, a NAT advice line and whether NAT
 * punchthrough should be used, for the read-only properties and OnGUI. Start begins the first run
 * through DoNetworkTest. Each run that finishes or fails schedules DoNetworkTest again after 10
 * seconds, so the test repeats for as long as the component lives. The blocked-port case adds a
 * forced NAT test and a 10-second window before it settles on NAT.
 */
using UnityEngine;
using System.Collections;

public class NetworkConnectionTester : MonoBehaviour
{
    protected string testStatus = "Testing network connection capabilities.";
    protected string testMessage = "Test in progress";
    protected string shouldEnableNatMessage = string.Empty;
    /// <summary>
    /// Holds the last value Network.TestConnection gave; it is Undetermined until the first poll.
    /// </summary>
    protected ConnectionTesterStatus connectionTestResult = ConnectionTesterStatus.Undetermined;
    protected bool useNat = false;
    protected bool doneTesting = false;
    /// <summary>
    /// Set once the blocked-public-IP case has forced a NAT test, and cleared when that probe's
    /// window runs out.
    /// </summary>
    protected bool probingPublicIP = false;
    /// <summary>
    /// The Time.time at which the NAT probe window ends, 10 seconds after the probe starts.
    /// </summary>
    protected float timer = 0.0f;

    public int serverPort = 9999;

    public bool UseNat { get { return useNat; } }
    public string Status { get { return testStatus; } }
    public string Message { get { return testMessage; } }
    public string NatMessage { get { return shouldEnableNatMessage; } }
    public ConnectionTesterStatus Result { get { return connectionTestResult; } }

    void Start()
    {
        DoNetworkTest();
    }

    void OnGUI()
    {
        GUILayout.Label("Current Status: " + testStatus);
        GUILayout.Label("Test result : " + testMessage);
        GUILayout.Label(shouldEnableNatMessage);

        if (!doneTesting)
            TestConnection();
    }

    public void DoNetworkTest()
    {
        // Started by name, so the coroutine method must stay an IEnumerator called TestConnection.
        StartCoroutine("TestConnection");
    }

    /// <summary>
    /// Goes through Invoke on the method name, so the retest still fires later on this component
    /// after the coroutine has ended.
    /// </summary>
    protected void RetestLater( float secs = 10.0f )
    {
        Invoke("DoNetworkTest", secs);
    }

    // This also does a test on the proper NAT punchthrough settings.
    protected IEnumerator TestConnection()
    {
        // Each pass reads the current answer; every case either waits and loops, or schedules a
        // retest and ends the run with yield break.
        while (!doneTesting)
        {
            // Start/Poll the connection test, report the results in a label and react to the results accordingly
            connectionTestResult = Network.TestConnection();
            switch (connectionTestResult)
            {
                // Leaves doneTesting false, so the retest 10 seconds later runs the whole loop
                // again.
                case ConnectionTesterStatus.Error:
                    testMessage = "Problem determining NAT capabilities";
                    RetestLater();
                    yield break;

                // The test has not finished yet, so wait a second and poll again; doneTesting
                // stays false so the loop continues.
                case ConnectionTesterStatus.Undetermined:
                    testMessage = "Undetermined NAT capabilities";
                    doneTesting = false;
                    yield return new WaitForSeconds(1.0f);
                    break;

                case ConnectionTesterStatus.PublicIPIsConnectable:
                    testMessage = "Directly connectable public IP address.";
                    useNat = false;
                    doneTesting = true;
                    break;

                // This case is a bit special as we now need to check if we can 
                // circumvent the blocking by using NAT punchthrough
                case ConnectionTesterStatus.PublicIPPortBlocked:
                    testMessage = "Non-connectable public IP address (port " + serverPort + " blocked), running a server is impossible.";
                    useNat = false;
                    // If no NAT punchthrough test has been performed on this public IP, force a test
                    if (!probingPublicIP)
                    {
                        // This answer is kept only until the next pass, which overwrites
                        // connectionTestResult with TestConnection's result.
                        connectionTestResult = Network.TestConnectionNAT();
                        probingPublicIP = true;
                        testStatus = "Testing if blocked public IP can be circumvented";
                        timer = Time.time + 10;
                        yield return new WaitForEndOfFrame();
                    }
                    // NAT punchthrough test was performed but we still get blocked
                    else if (Time.time > timer)
                    {
                        probingPublicIP = false;       // reset
                        useNat = true;
                        doneTesting = true;
                    }
                    else
                    {
                        // Still inside the window: poll each second in case the NAT test changes
                        // the answer.
                        yield return new WaitForSeconds(1.0f);
                    }
                    break;

                // Does not end the test: doneTesting keeps its value and the loop polls each
                // second until the answer changes.
                case ConnectionTesterStatus.PublicIPNoServerStarted:
                    testMessage = "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.";
                    yield return new WaitForSeconds(1.0f);
                    break;

                case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
                    testMessage = "Limited NAT punchthrough capabilities. Cannot " +
                                "connect to all types of NAT servers. Running a server " +
                                "is ill advised as not everyone can connect.";
                    useNat = true;
                    doneTesting = true;
                    break;

                case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
                    testMessage = "Limited NAT punchthrough capabilities. Cannot " +
                                "connect to all types of NAT servers. Running a server " +
                                "is ill advised as not everyone can connect.";
                    useNat = true;
                    doneTesting = true;
                    break;

                case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
                case ConnectionTesterStatus.NATpunchthroughFullCone:
                    testMessage = "NAT punchthrough capable. Can connect to all " +
                                "servers and receive connections from all clients. Enabling " +
                                "NAT punchthrough functionality.";
                    useNat = true;
                    doneTesting = true;
                    break;

                // Any status not handled above puts its name in the message and gets a retest in
                // 10 seconds.
                default:
                    testMessage = "Error in test routine, got " + connectionTestResult;
                    RetestLater();
                    yield break;
            }

            // the code below is invoked when tests are finished
            if (doneTesting)
            {
                // For example, NATpunchthroughFullCone leaves useNat true, so the advice says to
                // enable NAT punchthrough when starting a server.
                if (useNat)
                    shouldEnableNatMessage = "When starting a server the NAT " +
                                            "punchthrough feature should be enabled (useNat parameter)";
                else
                    shouldEnableNatMessage = "NAT punchthrough not needed";
                testStatus = "Done testing";
                RetestLater();
                yield break;
            }
        }

        // Reached only when doneTesting was already true on entry, since every case that ends the
        // loop leaves by yield break; this keeps the periodic retest going.
        if (!IsInvoking("DoNetworkTest"))
            RetestLater();
    }
}

/// <summary>
/// Shows the same three labels as the base OnGUI, without the base's call to TestConnection.
/// </summary>
public class NetworkConnectionTesterGUI : NetworkConnectionTester
{
    void OnGUI()
    {
        GUILayout.Label("Current Status: " + testStatus);
        GUILayout.Label("Test result : " + testMessage);
        GUILayout.Label(shouldEnableNatMessage);
    }
} 
