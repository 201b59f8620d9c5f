/*
 * Static wrappers that pass session start, session end and named events to the FlurryAndroid
 * analytics plugin.
 */
using System;
using UnityEngine;

[Serializable]
public class StatManager : MonoBehaviour
{
	public static void StartSession()
	{
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false);
	}

	public static void EndSession()
	{
		FlurryAndroid.onEndSession();
	}

	public static void LogEvent(string eventName)
	{
		FlurryAndroid.logEvent(eventName);
	}
}
