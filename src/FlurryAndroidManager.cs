/*
 * Ties a Flurry analytics session to the app lifecycle. Start opens a session with the Android key
 * and logs a page view, pausing ends the session, resuming opens a new one, and quitting ends it.
 */
using UnityEngine;

public class FlurryAndroidManager : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		// Persist between scenes so it is only intiailized once
		DontDestroyOnLoad(this);
	}
	
	//===================
	// MARK: SDK Callbacks
	//===================
	void Start () 
	{
		FlurryAgent.Instance.onStartSession(FlurryEvents.Key_Android);
		FlurryAgent.Instance.onPageView();
	}

	void OnApplicationPause(bool isPaused)
	{
		if(isPaused)
		{
			FlurryAgent.Instance.onEndSession();
		}
		else
		{
			FlurryAgent.Instance.onStartSession(FlurryEvents.Key_Android);
		}
	}

	void OnApplicationQuit()
	{
		FlurryAgent.Instance.onEndSession();
	}
}
