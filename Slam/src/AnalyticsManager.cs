/*
 * Sends each event to every registered analytics package, then writes a one-line summary through
 * CustomUtility.Log. Start creates and initializes the Flurry and Unity packages, so events logged
 * before Start reach only the log line.
 */
using UnityEngine;
using System.Collections.Generic;
using Slam;

public abstract class AnalyticsPackage
{
	public abstract void Initialize();
	public abstract void LogEvent( string eventName,Dictionary<string,string> parameters );
}

public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
	List<AnalyticsPackage> analyticsPackages = new List<AnalyticsPackage>();

	public string ABTestingID 
	{
		get
		{
			// Follows the chain from the game instance to its user, and returns "unknown" if any
			// link is null.
			if( SlamGame.Instance != null && SlamGame.Instance.Data != null && SlamGame.Instance.Data.User != null  )
			{
				return SlamGame.Instance.Data.User.ABTestingID;
			}
			
			return "unknown";
		}
	}

	void Start () 
	{
		analyticsPackages.Add( new FlurryManager() );
		analyticsPackages.Add( new UnityAnalyticsManager() );

		foreach( var package in analyticsPackages )
		{
			package.Initialize();
		}

	}
	
	public void LogEvent( string eventName, Dictionary<string,string> parameters )
	{
		foreach( var package in analyticsPackages )
		{
			package.LogEvent( eventName, parameters );
		}

		// For event "Win" with {level:3}, the log line is "Win - level:3," followed by a newline.
		string what = eventName+" - ";

		foreach( var parameter in parameters )
		{
			what += parameter.Key + ":" + parameter.Value + ",";
		}

		what += "\n";

		CustomUtility.Log( what );
	}
}
