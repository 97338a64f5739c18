/*
 * Sends one named analytics event when the trigger chosen by eventTrigger fires: Start, a button
 * click or a press. It sends only when the stored launch count is exactly 2. Each send writes
 * fixed category values and eventValue into AnalyticsManager's static fields before calling
 * logEvent, then clears the pending count.
 */
using UnityEngine;
using System.Collections;


public class Analytics2Sender : MonoBehaviour
{
	public EventTrigger eventTrigger;
	public string eventName = "";
	public int eventValue = 1;
	
	private float aggregateDelay = 1f;
	/// <summary>
	/// Set to eventValue on each trigger and zeroed after every submit; OnDestroy submits again
	/// only while it is still positive.
	/// </summary>
	private int queueCount = 0;
	
	// first launch determination
	private string launchKey = "TimesLaunched";
	
	private void Start()
	{
		if(eventTrigger == EventTrigger.OnStart)
		{
			LogEvent();
		}
	}
	
	private void OnButtonClick()
	{
		if(eventTrigger == EventTrigger.OnClick)
		{
			LogEvent();
		}
	}
	
	private void OnButtonPress()
	{
		if(eventTrigger == EventTrigger.OnPress)
		{
			LogEvent();
		}
	}
	
	private void LogEvent()
	{
		IncrementEventCount();
		SubmitEvent();
	}
	
	private IEnumerator QueueEventSubmit()
	{
		yield return new WaitForSeconds(aggregateDelay);
		SubmitEvent();
	}
	
	private void IncrementEventCount()
	{
		queueCount = eventValue;
	}
	
	private void SubmitEvent()
	{
		// A missing launch key leaves the count at 0, so no event is sent.
		int launchCount = 0;
		if(PlayerPrefs.HasKey(launchKey))
		{
			launchCount = PlayerPrefs.GetInt(launchKey, 0);
		}
		
		if(launchCount == 2)
		{
			string category1 = "FTUE_Funnel";
			string category2 = "Play2";
			string category3 = "";
			
			// The categories are static fields shared by all senders, so they are set right before
			// each logEvent call.
			if(AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = category1;
				AnalyticsManager.category2 = category2;
				AnalyticsManager.category3 = category3;
				AnalyticsManager.eventValue = eventValue;
				AnalyticsManager.instance.logEvent(eventName);
			}
		}
		ResetState();
	}
	
	private void ResetState()
	{
		queueCount = 0;
	}
	
	private void OnDestroy()
	{
		if(queueCount > 0)
		{
			 StopCoroutine("QueueEventSubmit");
			 SubmitEvent();
		}
	}
}
