/*
 * Keeps the static HasInternet flag current by sending GET requests to TestURL, and raises
 * OnConnectionChangedEvent only when the flag flips. CheckInternet drops any scheduled poll and
 * starts Check. Check then reschedules CheckInternet through Invoke, 5 seconds after a failed
 * request and 10 after a good one, so one poll chain runs from Start onward. Gaining or losing
 * focus forces a check unless one is already in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Networking;

public class InternetConnectionTester : MonoBehaviour
{
    /// <summary>
    /// Shared by all testers and starts false, so the first good request raises the event with
    /// true, while a first failure raises nothing.
    /// </summary>
    public static bool HasInternet = false;

    public string TestURL = "http://www.google.com";

    public static event System.Action<bool> OnConnectionChangedEvent;

    protected int TestingCount = 0;
    protected bool isTesting = false;

    void Start()
    {
        CheckInternet();
    }

    public static bool ConnectedToWifi()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) 
        {
            return true;
        }

        return false;
    }

    public static void HasInternetConnection()
    {
        // Does nothing when no tester is in the scene; the answer arrives later through
        // HasInternet and the event.
        InternetConnectionTester ictester = FindObjectOfType<InternetConnectionTester>();
        if (ictester != null)
        {
            ictester.CheckInternet();
        }
    }

    void OnApplicationFocus( bool focus )
    {
        if (!isTesting)
        {
            CheckInternet();
        }
    }

    public void CheckInternet()
    {
        // Keeps a manual check from leaving a second Invoke chain beside the scheduled one.
        if (IsInvoking("CheckInternet"))
        {
            CancelInvoke("CheckInternet");
        }

        StartCoroutine(Check());
    }


    protected IEnumerator Check()
    {
        ++TestingCount;
        isTesting = true;

        UnityWebRequest request = UnityWebRequest.Get(TestURL);

        yield return request.Send();

        if (request.isError)
        {
            CustomUtility.Log(request.error);

            if (InternetConnectionTester.HasInternet)
            {
                InternetConnectionTester.HasInternet = false;
                if (OnConnectionChangedEvent != null)
                {
                    OnConnectionChangedEvent(false);
                }
            }
            // After a failure the next try comes in 5 seconds, twice as often as the 10-second
            // poll used while online.
            Invoke("CheckInternet", 5.0f);
        }
        else
        {
            if (!InternetConnectionTester.HasInternet)
            {
                InternetConnectionTester.HasInternet = true;
                if (OnConnectionChangedEvent != null)
                {
                    OnConnectionChangedEvent(true);
                }
            }

            Invoke("CheckInternet", 10.0f);
        }

        request.Dispose();
        isTesting = false;
    }
}

public class InternetConnectionTesterGUI : InternetConnectionTester
{
    void OnGUI()
    {
        GUILayout.Label("Is Testing: " + isTesting.ToString());
        GUILayout.Label("# Tests: " + TestingCount.ToString());
        GUILayout.Label("Has Internet : " + InternetConnectionTester.HasInternet.ToString());
    }
} 
