// Stand-ins for what the game talks to outside itself, not the real ones: the ad service (UIData),
// the analytics service (AnalyticsManager), the camera-shake asset (EZCameraShake.CameraShaker) and
// the motion-blur image effect (MotionBlur). Each prints what it is asked.
using System;
using UnityEngine;

public class UIData
{
	public static UIData _Instance = new UIData ();

	public void ShowAd (string placement)
	{
		Debug.Log ("ad " + placement);
	}
	/// <summary>Plays the rewarded video at once and calls back as the end of a watched video does.</summary>
	public void ShowAdXX (Action onRewarded)
	{
		Debug.Log ("rewarded video played");
		onRewarded ();
	}
}

public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager instance;

	void Awake ()
	{
		instance = this;
	}
	public void SendAnalyticsHit (string hit)
	{
		Debug.Log ("analytics " + hit);
	}
}

public class MotionBlur : MonoBehaviour { }

namespace EZCameraShake
{
	public class CameraShaker : MonoBehaviour { }
}
