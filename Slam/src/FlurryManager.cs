/*
 * Connects the Flurry SDK to the AnalyticsPackage interface and also offers Flurry-only calls for
 * user details and timed events. Initialize starts a session with ApiKey. Most calls pass straight
 * to FlurryAnalytics, but the interface LogEvent copies the parameters and tags them with the A/B
 * testing ID from AnalyticsManager.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class FlurryManager : AnalyticsPackage 
{
	public string androidDevKey = "YOUR_FLURRY_ANDROID_DEV_KEY";
	public string androidProdKey = "YOUR_FLURRY_ANDROID_PROD_KEY";
	
	public string iosDevKey = "YOUR_FLURRY_IOS_DEV_KEY";
	public string iosProdKey = "YOUR_FLURRY_IOS_PROD_KEY";

	public string ApiKey 
	{
		get
		{
			// Returns the Android production key on every platform.
			return androidProdKey;
		}
	}

	public override void Initialize() 
	{
		FlurryAnalytics.startSession( ApiKey, false );
	}

	public void SetUserID( string userID )
	{
		FlurryAnalytics.setUserID( userID );
	}

	public void SetAge ( int age )
	{
		FlurryAnalytics.setAge( age );
	}

	public void SetGender ( string gender )
	{
		FlurryGender flurryGender = FlurryGender.FlurryGender_NA;
		// Only an exact lowercase "m" or "f" maps to a gender; anything else stays NA, and a null
		// gender throws.
		if( gender.Equals("m") )
		{
			flurryGender = FlurryGender.FlurryGender_Male;
		}
		else if( gender.Equals("f") )
		{
			flurryGender = FlurryGender.FlurryGender_Female;
		}

		FlurryAnalytics.setGender( flurryGender );
	}
	
	public void LogEvent( string eventName )
	{
		FlurryAnalytics.logEvent( eventName );
	}

	public void LogEvent ( string eventName, bool isTimed )
	{
		FlurryAnalytics.logEvent( eventName, isTimed );
	}

	public void EndTimedEvent ( string eventName )
	{
		FlurryAnalytics.endTimedEvent( eventName );
	}

	#region AnalyticsPackage implementation

	public override void LogEvent (string eventName, Dictionary<string,string> parameters)
	{
		// Copies into a new dictionary, so the caller's parameters, which AnalyticsManager also
		// passes to the other packages, stay unchanged.
		var flurryParameters = new Dictionary<string,string>();
		
		foreach( var parameter in parameters ) 
		{
			flurryParameters.Add( parameter.Key, parameter.Value );
		}

		// Adds the ID only when there are fewer than ten entries: 9 parameters become 10, but 10
		// are sent without it. A caller key already named ABTestingID would make Add throw here.
		if( flurryParameters.Count < 10 )
		{
			flurryParameters.Add( "ABTestingID" , AnalyticsManager.Instance.ABTestingID );
		}

		FlurryAnalytics.logEvent( eventName, flurryParameters );
	}

	public void LogEvent(string eventName, Dictionary<string,string> parameters, bool isTimed)
	{
		FlurryAnalytics.logEvent( eventName, parameters, isTimed );
	}

	public void EndTimedEvent(string eventName, Dictionary<string,string> parameters)
	{
		FlurryAnalytics.endTimedEvent( eventName, parameters );
	}

	#endregion
}
