/*
 * Turns ad event-name strings passed to onAppLovinEventReceived into the C# events below.
 * DontDestroyOnLoad keeps the object alive across scene loads, so subscribers keep receiving
 * events after a scene change.
 */
using System;

using UnityEngine;

public class AppLovinEventListener : MonoBehaviour
{
	public event EventHandler<EventArgs> InterstitialDisplayed;
	
	public event EventHandler<EventArgs> InterstitialHidden;
	
	public event EventHandler<EventArgs> BannerDisplayed;
	
	public event EventHandler<EventArgs> VideoBegan;
	
	public event EventHandler<EventArgs> VideoStopped;
	
	public event EventHandler<EventArgs> RewardApproved;

	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Names are matched by substring, and the checks are independent, so one name that contains
	/// several keys raises each matching event. A reward name that contains '|' raises nothing.
	/// </summary>
	private void onAppLovinEventReceived(string eventName)
	{
		Debug.Log("AppLovin Event Received: " + eventName);

		if (eventName.Contains("DISPLAYEDBANNER") && BannerDisplayed != null)
		{
			BannerDisplayed(this, EventArgs.Empty);
		}
		if (eventName.Contains("DISPLAYEDINTER") && InterstitialDisplayed != null)
		{
			InterstitialDisplayed(this, EventArgs.Empty);
		}
		if (eventName.Contains("HIDDENINTER") && InterstitialHidden != null)
		{
			InterstitialHidden(this, EventArgs.Empty);
		}
		if (eventName.Contains("VIDEOBEGAN") && VideoBegan != null)
		{
			VideoBegan(this, EventArgs.Empty);
		}
		if (eventName.Contains("VIDEOSTOPPED") && VideoStopped != null)
		{
			VideoStopped(this, EventArgs.Empty);
		}
		if (eventName.Contains("REWARDAPPROVED") && !eventName.Contains("|") && RewardApproved != null)
		{
			RewardApproved(this, EventArgs.Empty);
		}
	}
}
